/*
 * Converts any enum value to long through the delegate that EnumToIntHelper caches for each enum
 * type.
 */
using System;

namespace DorleZa.Shared.Helpers {
    public static class EnumHelper {
        public static long GenericEnumToInt64<TEnum>(TEnum value) where TEnum : struct, Enum {
            return EnumToIntHelper<TEnum>.EnumToInt64(value);
        }
    }
}
