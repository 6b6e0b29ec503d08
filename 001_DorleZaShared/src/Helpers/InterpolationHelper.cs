/*
 * Easing curves that map progress x, normally from 0 to 1, to a shaped progress value. The file
 * also holds frame-rate-independent smoothing and a three-segment Catmull-Rom curve. Every InOut
 * variant returns 0.5 at x = 0.5. The Back and Elastic curves go outside 0 to 1 between the ends.
 */
using System;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers {
    public static class InterpolationHelper {
        public static float ExponentialSmoothing(float source, float target, float smoothing, float dt) {
            // The lerp factor 1 - smoothing^dt makes smoothing the fraction of the gap left after
            // one time unit. Smoothing 0.01 with dt 1 leaves 0.01 of the gap; two steps of dt 0.5
            // each leave 0.1, which is also 0.01 in total, so frame rate does not change the
            // result.
            return MathHelper.Lerp(source, target, 1.0f - MathF.Pow(smoothing, dt));
        }

        public static float Linear(float x) {
            return x;
        }

        public static float QuadIn(float x) {
            return x * x;
        }

        public static float QuadOut(float x) {
            return x * (2.0f - x);
        }

        public static float QuadInOut(float x) {
            return x < 0.5f
                ? 2.0f * x * x
                : x * (4.0f - 2.0f * x) - 1;
        }

        public static float CubeIn(float x) {
            return x * x * x;
        }

        public static float CubeOut(float x) {
            var f = x - 1.0f;
            return 1.0f + f * f * f;
        }

        public static float CubeInOut(float x) {
            return x < 0.5f
                ? 4.0f * x * x * x
                : 4.0f * (x - 1.0f) * (x - 1.0f) * (x - 1.0f) + 1.0f;
        }

        public static float QuartIn(float x) {
            var f = x * x;
            return f * f;
        }

        public static float QuartOut(float x) {
            var f = x - 1.0f;
            f *= f;
            return 1.0f - f * f;
        }

        public static float QuartInOut(float x) {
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

        public static float QuintIn(float x) {
            var f = x * x;
            return x * f * f;
        }

        public static float QuintOut(float x) {
            var f = x - 1.0f;
            var g = f * f;
            return 1.0f + f * g * g;
        }

        public static float QuintInOut(float x) {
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

        public static float CircIn(float x) {
            // Goes from 0 to 1 as x goes from 0 to 1. An x above 1 gives NaN from the square root,
            // as an x below 0 does in CircOut.
            return 1 - MathF.Sqrt(1.0f - x);
        }

        public static float CircOut(float x) {
            return MathF.Sqrt(x);
        }

        public static float CircInOut(float x) {
            return x < 0.5
                ? (1.0f - MathF.Sqrt(1.0f - 2.0f * x)) * 0.5f
                : (1.0f + MathF.Sqrt(2.0f * x - 1.0f)) * 0.5f;
        }


        public static float SineIn(float x) {
            return 1.0f + MathF.Sin(MathHelper.PiOver2 * (x - 1.0f));
        }

        public static float SineOut(float x) {
            return MathF.Sin(MathHelper.PiOver2 * x);
        }

        public static float SineInOut(float x) {
            return 0.5f * (1.0f + MathF.Sin(MathHelper.Pi * (x - 0.5f)));
        }

        public static float ExpoIn(float x, float rate = 8.0f) {
            // The divisor 255 is 2^8 - 1, which brings x = 1 to exactly 1 only at the default rate
            // of 8. A rate of 4 gives 15/255, about 0.059.
            return (MathF.Pow(2.0f, rate * x) - 1.0f) / 255.0f;
        }

        public static float ExpoOut(float x, float rate = 8.0f) {
            // At x = 1 with rate 8 the result is 1 - 1/256, about 0.996, not exactly 1.
            return 1.0f - MathF.Pow(2.0f, -rate * x);
        }

        public static float ExpoInOut(float x) {
            return x < 0.5f
                ? (MathF.Pow(2.0f, 16.0f * x) - 1.0f) / (2.0f * (MathF.Pow(2.0f, 8.0f) - 1.0f))
                : 1.0f - 0.5f * MathF.Pow(2.0f, -16.0f * (x - 0.5f));
        }

        public static float BackIn(float x) {
            // 1.70158 sets the overshoot. The result is negative for x below 1.70158 / 2.70158,
            // about 0.63, and then rises to 1.
            return x * x * ((1.70158f + 1.0f) * x - 1.70158f);
        }

        public static float BackOut(float x) {
            var f = x - 1.0f;
            return 1.0f + f * f * ((1.70158f + 1.0f) * f + 1.70158f);
        }

        public static float BackInOut(float x) {
            if (x < 0.5f) {
                return x * x * (7.0f * x - 2.5f) * 2;
            }

            {
                var f = x - 1;
                return 1 + f * f * 2 * (7.0f * f + 2.5f);
            }
        }

        public static float ElasticIn(float x) {
            var f = x * x;
            return f * f * MathF.Sin(x * MathF.PI * 4.5f);
        }

        public static float ElasticOut(float x) {
            var f = (x - 1) * (x - 1);
            return 1.0f - f * f * MathF.Cos(x * MathF.PI * 4.5f);
        }

        public static float ElasticInOut(float x) {
            // Three pieces: an oscillation growing with x^4 up to 0.45, a wide sine through 0.5
            // between 0.45 and 0.55 (about 0.06 to 0.94), and a mirrored oscillation that decays
            // after 0.55.
            if (x < 0.45) {
                var f = x * x;
                return 8.0f * f * f * MathF.Sin(x * (MathF.PI * 9.0f));
            }

            if (x < 0.55) {
                return 0.5f + 0.75f * MathF.Sin(x * (MathF.PI * 4.0f));
            }

            {
                var f = (x - 1) * (x - 1);
                return 1.0f - 8 * f * f * MathF.Sin(x * (MathF.PI * 9.0f));
            }
        }

        public static float BounceIn(float x) {
            // 2^(6(x-1)) shrinks the bounces toward x = 0, and the absolute value makes them
            // rebound. At x = 1 the sine term is |sin 3.5π| = 1.
            return MathF.Pow(2.0f, 6.0f * (x - 1.0f)) * MathF.Abs(MathF.Sin(x * MathF.PI * 3.5f));
        }

        public static float BounceOut(float x) {
            return 1.0f - MathF.Pow(2.0f, -6.0f * x) * MathF.Abs(MathF.Cos(x * MathF.PI * 3.5f));
        }

        public static float BounceInOut(float x) {
            return x < 0.5
                ? 8.0f * MathF.Pow(2f, 8.0f * (x - 1.0f)) * MathF.Abs(MathF.Sin(x * MathF.PI * 7.0f))
                : 1.0f - 8.0f * MathF.Pow(2.0f, -8.0f * x) * MathF.Abs(MathF.Sin(x * MathF.PI * 7.0f));
        }

        public static float CatmullRom3(float v1, float v2, float v3, float v4, float t) {
            // Each third of t drives one Catmull-Rom segment with an amount from 0 to 1, and the
            // end points are repeated as the outer control points. The curve therefore passes v1,
            // v2, v3 and v4 at t = 0, 1/3, 2/3 and 1. For example, t = 0.5 lands halfway along the
            // v2 to v3 segment.
            if (t <= 0.33333334f) {
                return MathHelper.CatmullRom(v1, v1, v2, v3, t * 3f);
            }

            if (t <= 0.6666667f) {
                return MathHelper.CatmullRom(v1, v2, v3, v4, t * 3f - 1f);
            }

            return MathHelper.CatmullRom(v2, v3, v4, v4, t * 3f - 2f);
        }
    }
}
