/*
 * Builds a compiled delegate that converts an enum value to long, once for each closed enum type.
 */
using System;
using System.Linq.Expressions;

namespace DorleZa.Shared.Helpers {
    public static class EnumToIntHelper<T> where T : struct, Enum {
        public static readonly Func<T, long> EnumToInt64 = GenerateConversionFunc<T, long>();

        static Func<TEnum, TNumeric> GenerateConversionFunc<TEnum, TNumeric>()
            where TEnum : struct, Enum
            where TNumeric : struct {
            var parameterExpression = Expression.Parameter(typeof(TEnum));

            // Expression.Convert is unchecked, so a ulong-backed value above long.MaxValue comes
            // out negative instead of throwing.
            var conversion = Expression.Convert(parameterExpression, typeof(TNumeric));
            var fn = Expression.Lambda<Func<TEnum, TNumeric>>(conversion, parameterExpression);
            Func<TEnum, TNumeric> func = fn.Compile();
            return func;
        }
    }
}
