/*
 * Throw helpers marked DoesNotReturn, so nullable flow analysis treats the code after a call as
 * unreachable.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace DorleZa.Shared.Helpers {
    public class ExceptionHelper
    {
        [DoesNotReturn]
        public static void ThrowInvalidOperationException(string message) {
            throw new InvalidOperationException(message);
        }

        [DoesNotReturn]
        public static void ThrowException(string message) {
            throw new Exception(message);
        }
    }
}
