/*
 * The same easing formulas as InterpolationHelper, written as float extension methods so progress
 * can be eased inline, as in t.QuadOut(). The Expo curves here take no rate and always use 8, and
 * some constants are folded, so changes to a curve need making in both classes to keep them
 * matching.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers {
    public static class InterpolationHelperExtemsion {
        public static float Linear(this float x) {
            return x;
        }

        public static float QuadIn(this float x) {
            return x * x;
        }

        public static float QuadOut(this float x) {
            return x * (2.0f - x);
        }

        public static float QuadInOut(this float x) {
            // At x = 0.5 the second branch gives 0.5 × 3 - 1 = 0.5, which matches 2 × 0.25 from
            // the first branch, so the two halves join without a jump.
            return x < 0.5f
                ? 2.0f * x * x
                : x * (4.0f - 2.0f * x) - 1;
        }

        public static float CubeIn(this float x) {
            return x * x * x;
        }

        public static float CubeOut(this float x) {
            var f = x - 1.0f;
            return 1.0f + f * f * f;
        }

        public static float CubeInOut(this float x) {
            return x < 0.5f
                ? 4.0f * x * x * x
                : 4.0f * (x - 1.0f) * (x - 1.0f) * (x - 1.0f) + 1.0f;
        }

        public static float QuartIn(this float x) {
            var f = x * x;
            return f * f;
        }

        public static float QuartOut(this float x) {
            // Squaring f = x - 1 twice gives (x - 1)^4, so one minus it rises steeply and flattens
            // at x = 1.
            var f = x - 1.0f;
            f *= f;
            return 1.0f - f * f;
        }

        public static float QuartInOut(this float x) {
            if (x < 0.5f) {
                var f = x * x;
                return 8.0f * f * f;
            }

            {
                var f = -2.0f * x + 2.0f;
                f *= f;
                return 1f - f * f / 2.0f;
            }
        }

        public static float QuintIn(this float x) {
            var f = x * x;
            return x * f * f;
        }

        public static float QuintOut(this float x) {
            var f = x - 1.0f;
            var g = f * f;
            return 1.0f + f * g * g;
        }

        public static float QuintInOut(this float x) {
            if (x < 0.5f) {
                var f = x * x;
                return 16.0f * x * f * f;
            }

            {
                var f = x - 1.0f;
                var g = f * f;
                return 1.0f + 16 * f * g * g;
            }
        }

        public static float CircIn(this float x) {
            return 1 - MathF.Sqrt(1.0f - x);
        }

        public static float CircOut(this float x) {
            return MathF.Sqrt(x);
        }

        public static float CircInOut(this float x) {
            return x < 0.5
                ? (1.0f - MathF.Sqrt(1.0f - 2.0f * x)) * 0.5f
                : (1.0f + MathF.Sqrt(2.0f * x - 1.0f)) * 0.5f;
        }


        public static float SineIn(this float x) {
            return 1.0f + MathF.Sin(MathHelper.PiOver2 * (x - 1.0f));
        }

        public static float SineOut(this float x) {
            return MathF.Sin(MathHelper.PiOver2 * x);
        }

        public static float SineInOut(this float x) {
            return 0.5f * (1.0f + MathF.Sin(MathHelper.Pi * (x - 0.5f)));
        }

        public static float ExpoIn(this float x) {
            return (MathF.Pow(2.0f, 8.0f * x) - 1.0f) / 255.0f;
        }

        public static float ExpoOut(this float x) {
            return 1.0f - MathF.Pow(2.0f, -8.0f * x);
        }

        public static float ExpoInOut(this float x) {
            // 510 is 2 × 255, which halves the ExpoIn curve so the first half ends at 0.5. The
            // second half starts at 0.5 and reaches 1 - 1/512 at x = 1.
            return x < 0.5f
                ? (MathF.Pow(2.0f, 16.0f * x) - 1.0f) / 510.0f
                : 1.0f - 0.5f * MathF.Pow(2.0f, -16.0f * (x - 0.5f));
        }

        public static float BackIn(this float x) {
            // 2.70158 is 1.70158 + 1, the same overshoot constant that BackOut uses.
            return x * x * (2.70158f * x - 1.70158f);
        }

        public static float BackOut(this float x) {
            var f = x - 1.0f;
            return 1.0f + f * f * (2.70158f * f + 1.70158f);
        }

        public static float BackInOut(this float x) {
            // Both halves give 0.5 at x = 0.5: 0.25 × 1 × 2, and 1 + 0.25 × 2 × (-1). The first
            // half is negative below x = 2.5 / 7, about 0.357.
            return x < 0.5f
                ? x * x * (7.0f * x - 2.5f) * 2f
                : 1.0f + (x - 1.0f) * (x - 1.0f) * 2.0f * (7.0f * (x - 1.0f) + 2.5f);
        }

        public static float ElasticIn(this float x) {
            var f = x * x;
            return f * f * MathF.Sin(x * MathF.PI * 4.5f);
        }

        public static float ElasticOut(this float x) {
            var f = (x - 1.0f) * (x - 1.0f);
            // (x - 1)^4 damps the cosine. At x = 0 the result is 1 - cos 0 = 0, and at x = 1 the
            // damping term is 0, giving 1.
            return 1.0f - f * f * MathF.Cos(x * MathF.PI * 4.5f);
        }

        public static float ElasticInOut(this float x) {
            if (x < 0.45) {
                var f = x * x;
                return 8.0f * f * f * MathF.Sin(x * (MathF.PI * 9.0f));
            }

            if (x < 0.55) {
                return 0.5f + 0.75f * MathF.Sin(x * (MathF.PI * 4.0f));
            }

            {
                var f = (x - 1.0f) * (x - 1.0f);
                return 1.0f - 8.0f * f * f * MathF.Sin(x * (MathF.PI * 9.0f));
            }
        }

        public static float BounceIn(this float x) {
            return MathF.Pow(2.0f, 6.0f * (x - 1.0f)) * MathF.Abs(MathF.Sin(x * MathF.PI * 3.5f));
        }

        public static float BounceOut(this float x) {
            // At x = 1, cos 3.5π is 0, so the result is exactly 1. At x = 0 it is 1 - 1 = 0.
            return 1.0f - MathF.Pow(2.0f, -6.0f * x) * MathF.Abs(MathF.Cos(x * MathF.PI * 3.5f));
        }

        public static float BounceInOut(this float x) {
            // At x = 0.5 both branches multiply 8 × 2^-4 = 0.5 by |sin 3.5π| = 1, so the two
            // halves meet at 0.5.
            return x < 0.5
                ? 8.0f * MathF.Pow(2.0f, 8.0f * (x - 1.0f)) * MathF.Abs(MathF.Sin(x * MathF.PI * 7.0f))
                : 1.0f - 8.0f * MathF.Pow(2.0f, -8.0f * x) * MathF.Abs(MathF.Sin(x * MathF.PI * 7.0f));
        }
    }
}
