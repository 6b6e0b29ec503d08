/*
 * The comparisons are strict, so ranges that only touch, such as 0 to 1 and 1 to 2, do not count
 * as overlapping.
 */
using System.Runtime.CompilerServices;

namespace DorleZa.Shared.Helpers {
    public class IntervalHelper {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IntervalOverlap(float x1, float x2, float y1, float y2) {
            return (x2 > y1) && (x1 < y2);
        }
    }
}
