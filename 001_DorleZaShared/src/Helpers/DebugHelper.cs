/*
 * Logging helpers that write to the console, plus a check for boxed values. The compiler removes
 * calls to methods marked Conditional("DEBUG") unless DEBUG is defined, and their arguments are
 * then not evaluated. PrintAndConsole runs in every build.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DorleZa.Shared.Helpers {
    public static class DebugHelper {

        [Conditional("DEBUG")]
        public static void DebugPrint(string str) {
        }

        [Conditional("DEBUG")]
        public static void DebugPrint(object obj) {
        }

        [Conditional("DEBUG")]
        public static void DebugPrint<T>(IEnumerable<T> list) {
            var str = $"{list.GetType()} {{{string.Join(", ", list)}}}";
        }

        [Conditional("DEBUG")]
        public static void DebugPrintAndConsole(string str) {
            System.Console.WriteLine(str);
        }

        [Conditional("DEBUG")]
        public static void DebugPrintAndConsole(object obj) {
        }

        [Conditional("DEBUG")]
        public static void DebugPrintAndConsole<T>(IEnumerable<T> list) {
            var str = $"{list.GetType()} {{{string.Join(", ", list)}}}";
        }

        public static void PrintAndConsole(string str) {
            System.Console.WriteLine(str);
        }

        public static void PrintAndConsole(object obj) {
            // A null object prints the text null instead of throwing.
            PrintAndConsole(obj?.ToString() ?? "null");
        }

        public static void PrintAndConsole<T>(IEnumerable<T> list) {
            // For a List<int> holding 1 and 2 this gives
            // System.Collections.Generic.List`1[System.Int32] {1, 2}; the doubled braces produce
            // literal braces.
            var str = $"{list.GetType()} {{{string.Join(", ", list)}}}";

            PrintAndConsole(str);
        }

        /// <summary>
        /// Returns true only when T is object or an interface and the runtime value is a value
        /// type. IsBoxed&lt;object&gt;(5) is true, IsBoxed&lt;int&gt;(5) is false, and null gives
        /// false.
        /// </summary>
        public static bool IsBoxed<T>(T value) {
            var type = typeof(T);
            var notherType = value?.GetType();

            if (notherType == null) {
                return false;
            }

            return (type.IsInterface || type == typeof(object))
                   && notherType.IsValueType;
        }
    }
}
