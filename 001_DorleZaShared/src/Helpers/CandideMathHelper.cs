/*
 * Stateless float and vector math built on the Microsoft.Xna.Framework vector types: Fibonacci
 * lists, circle and rectangle tests, direction and angle turning, exponential smoothing, clamping
 * and remapping, segment clipping, Bézier points and integer GCD/LCM. The direction helpers treat
 * a full turn as 4 units, while the angle helpers use radians with 2π per turn. The smoothing
 * helpers compute target + (current − target) × factor^dt, so one long step equals several short
 * ones. The circle–rectangle area runs through a chain of private helpers: move the circle to the
 * origin, split the rectangle at the x axis, subtract strips that are unbounded upwards, and
 * evaluate a closed-form integral.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DorleZa.Shared.Helpers
{
    public static class CandideMathHelper
    {
        /// <summary>
        /// Default tolerance for WithinEpsilon; a value counts as zero only when its magnitude is
        /// strictly below it.
        /// </summary>
        public const float Epsilon = 0.00001f;

        /// <summary>
        /// Returns indices − skipStartingIndices consecutive Fibonacci numbers starting at F(skip),
        /// where F(0)=0 and F(1)=1. Example: indices 5, skip 2 gives [1, 2, 3], that is F(2), F(3),
        /// F(4). Values past F(46) overflow int.
        /// </summary>
        public static int[] GetFibonacci(int indices, int skipStartingIndices = 0)
        {
            int indicesLeft = indices - skipStartingIndices;
            // A count of zero or less, including skip ≥ indices, yields an empty array, so the
            // res[0] write below never runs on a zero-length array.
            if (indicesLeft <= 0)
                return Array.Empty<int>();

            int[] res = new int[indicesLeft];
            res[0] = 0;

            int prevPrev = 0;
            int prev = 1;

            // Walks the pair forward skip times; afterwards prevPrev holds F(skip) and prev holds
            // F(skip+1).
            for (int i = 0; i < skipStartingIndices; i++)
            {
                // Calculate the next Fibonacci number by adding the previous two numbers.
                int next = prev + prevPrev;
                // Update the previous two Fibonacci numbers for the next iteration.
                prevPrev = prev;
                prev = next;
            }

            // With one value requested only res[0] exists, so res[1] must not be written.
            if (indicesLeft == 1)
            {
                res[0] = prevPrev;
                return res;
            }

            res[0] = prevPrev;
            res[1] = prev;

            // The remaining entries follow from the two seeded values by the usual recurrence.
            for (int i = 2; i < res.Length; i++)
            {
                res[i] = res[i - 1] + res[i - 2];
            }

            return res;
        }

        /// <summary>
        /// Tests an axis-aligned rectangle, given by its centre and full size, against a circle.
        /// Absolute offsets fold the circle into one quadrant, so only one corner needs checking.
        /// </summary>
        public static bool RectangleIntersectsCircle(Vector2 rectangleCenterPos, float recWidth, float recHeight, Vector2 circleCenterPos, float circleRadius)
        {
            float circleDistanceX = Math.Abs(circleCenterPos.X - rectangleCenterPos.X);
            float circleDistanceY = Math.Abs(circleCenterPos.Y - rectangleCenterPos.Y);
            float rectangleHalfWidth = recWidth / 2;
            float rectangleHalfHeight = recHeight / 2;

            // A circle centre farther than half-size plus radius on either axis cannot touch the
            // rectangle.
            if (circleDistanceX > rectangleHalfWidth + circleRadius)
            {
                return false;
            }
            if (circleDistanceY > rectangleHalfHeight + circleRadius)
            {
                return false;
            }

            // Past the first checks, a centre within the half-width or half-height means the
            // circle reaches a flat side.
            if (circleDistanceX <= rectangleHalfWidth)
            {
                return true;
            }
            if (circleDistanceY <= rectangleHalfHeight)
            {
                return true;
            }

            // Only the corner region remains: they intersect when the corner lies within the
            // radius. Example: half sizes 1×1, offset (2,2), radius 1.5: corner distance √2 ≈ 1.41
            // ≤ 1.5, so true.
            float cornerDistanceX = circleDistanceX - rectangleHalfWidth;
            float cornerDistanceY = circleDistanceY - rectangleHalfHeight;
            return cornerDistanceX * cornerDistanceX + cornerDistanceY * cornerDistanceY <= circleRadius * circleRadius;
        }

        /// <summary>
        /// Grows baseValue by a sum of shrinking factors, one per item beyond the first; factor i
        /// is initialFactor − decayRate·i, never below minFactor. Example: count 3, base 10,
        /// initial 0.5, decay 0.1, min 0.2 gives 0.5 + 0.4 = 0.9 and 10 × 1.9 = 19. A count of 1 or
        /// less returns baseValue unchanged.
        /// </summary>
        public static float ScaleValueUp(int count, float baseValue, float initialFactor, float decayRate, float minFactor)
        {
            if (count <= 1)
                return baseValue;

            float factors = 0;
            for (int i = 0; i < count - 1; i++)
            {
                factors += MathF.Max(initialFactor - decayRate * i, minFactor);
            }

            float newValue = baseValue * (1 + factors);

            return newValue;
        }

        /// <summary>
        /// Same factor sum as ScaleValueUp but divides by it, so the example values there give 10 /
        /// 1.9 ≈ 5.26.
        /// </summary>
        public static float ScaleValueDown(int count, float baseValue, float initialFactor, float decayRate, float minFactor)
        {
            if (count <= 1)
                return baseValue;

            float factors = 0;
            for (int i = 0; i < count - 1; i++)
            {
                factors += MathF.Max(initialFactor - decayRate * i, minFactor);
            }

            float newValue = baseValue / (1 + factors);

            return newValue;
        }

        /// <summary>
        /// Signed shortest turn between directions where a full turn is 4 units; the result lies in
        /// (−2, 2] when the raw difference is within (−6, 6]. Example: from 3.5 to 0.5 the raw −3
        /// becomes +1.
        /// </summary>
        public static float GetDirectionalDifference(float fromDirection, float toDirection)
        {
            var difference = toDirection - fromDirection;
            if (difference > 2)
                difference -= 4;
            if (difference <= -2)
                difference += 4;
            return difference;
        }

        /// <summary>
        /// Moves currentDirection towards targetDirection the shorter way by at most maxTurn, then
        /// wraps the sum with MathExtension.Mod by 4. Example: current 3.8, target 0.2, max 0.1:
        /// difference −3.6 becomes 0.4, is clamped to 0.1, giving Mod(3.9, 4).
        /// </summary>
        public static float TurnDirection(this float targetDirection, float currentDirection, float maxTurn)
        {
            float difference = targetDirection - currentDirection;
            if (difference > 2)
                difference -= 4;
            if (difference <= -2)
                difference += 4;
            difference = Math.Clamp(difference, -maxTurn, maxTurn);
            return MathExtension.Mod(currentDirection + difference, 4);
        }

        /// <summary>
        /// Adds a fixed turn and wraps it by 4 through MathExtension.Mod; unlike the overload above
        /// there is no clamp.
        /// </summary>
        public static float TurnDirection(float currentDirection, float turnAmount)
        {
            float newDir = currentDirection + turnAmount;
            if (newDir > 2)
                newDir -= 4;
            if (newDir <= -2)
                newDir += 4;

            return MathExtension.Mod(newDir, 4);
        }

        /// <summary>
        /// Signed difference x − y on a circle of circumference 2·pi, wrapped into (−pi, pi] after
        /// reducing both inputs with MathExtension.Mod. Passing pi = 2 gives the 4-unit direction
        /// scale. Example with the default: x 0.1, y 6.2 gives raw −6.1, plus 2π ≈ 0.18.
        /// </summary>
        public static float CircularDifference(float x, float y, float pi = MathF.PI)
        {
            float a = pi * 2;
            float dif = MathExtension.Mod(x, a) - MathExtension.Mod(y, a);
            return dif > pi ? dif - a : (dif <= -pi ? dif + a : dif);
        }

        /// <summary>
        /// Radian form of TurnDirection: take the shorter way round, limit to ±maxTurn, wrap
        /// through MathExtension.Mod by 2π.
        /// </summary>
        public static float TurnAngle(float targetAngle, float currentAngle, float maxTurn)
        {
            float difference = targetAngle - currentAngle;
            if (difference > MathF.PI)
                difference -= 2 * MathF.PI;
            if (difference <= -MathF.PI)
                difference += 2 * MathF.PI;
            difference = Math.Clamp(difference, -maxTurn, maxTurn);
            return MathExtension.Mod(currentAngle + difference, 2 * MathF.PI);
        }

        public static float TurnAngle(float currentAngle, float turnAmount)
        {
            float newAngle = currentAngle + turnAmount;
            // C# % keeps the dividend's sign, so a negative remainder is shifted up by 2π to land
            // in [0, 2π). Example: current 0.2, turn −0.7 gives −0.5, then 2π − 0.5 ≈ 5.78.
            newAngle %= 2 * MathF.PI;
            if (newAngle < 0)
                newAngle += 2 * MathF.PI;
            return newAngle;
        }

        /// <summary>
        /// Rotates currentDir about rotationAxis by speed radians, or by less when the angle to
        /// targetDir is smaller, using Rodrigues' rotation formula. The dot product is used
        /// directly as a cosine, so both directions and the axis are expected to be unit length.
        /// </summary>
        public static Vector3 RotateDirectionTowardsOtherDirection(Vector3 currentDir, Vector3 targetDir, float speed, Vector3 rotationAxis)
        {
            float angle = speed;
            float dot = Vector3.Dot(currentDir, targetDir);

            // Nearly parallel vectors snap to the target, which also keeps Acos away from a dot
            // product rounded just above 1.
            if (dot > 0.999999f)
            {
                return targetDir;
            }

            var radibleness = MathF.Acos(dot);
            // Caps the step at the remaining angle so the turn does not exceed the angle to the
            // target.
            if (radibleness < speed)
            {
                angle = radibleness;
            }

            // Calculate rotation components
            float cos = MathF.Cos(angle);
            float sin = MathF.Sin(angle);
            Vector3 rotatedCurrentDir = cos * currentDir + sin * Vector3.Cross(rotationAxis, currentDir) + (1 - cos) * Vector3.Dot(rotationAxis, currentDir) * rotationAxis;
            // Renormalising removes the length drift that float rounding adds on each call.
            rotatedCurrentDir.Normalize();

            return rotatedCurrentDir;
        }

        /// <summary>
        /// Same Rodrigues rotation by speed radians with no target; rotationAxis must be unit
        /// length for the result to be a pure rotation.
        /// </summary>
        public static Vector3 RotateDirectionAroundAxis(Vector3 currentDir, float speed, Vector3 rotationAxis)
        {
            float angle = speed;

            // Calculate rotation components
            float cos = MathF.Cos(angle);
            float sin = MathF.Sin(angle);
            Vector3 rotatedCurrentDir = cos * currentDir + sin * Vector3.Cross(rotationAxis, currentDir) + (1 - cos) * Vector3.Dot(rotationAxis, currentDir) * rotationAxis;
            rotatedCurrentDir.Normalize();

            return rotatedCurrentDir;
        }

        /// <summary>
        /// Unsigned angle in [0, π] from the normalised dot product.
        /// </summary>
        public static float GetAngleBetweenVectors(Vector2 a, Vector2 b)
        {
            // Calculate the dot product of the two vectors
            float dotProduct = Vector2.Dot(a, b);

            // Calculate the magnitudes of the two vectors
            float magnitudeA = a.Length();
            float magnitudeB = b.Length();

            // Calculate the cosine of the angle between the two vectors
            float cosTheta = ClampSafe(dotProduct / (magnitudeA * magnitudeB), -1f, 1f);

            // Calculate the angle in radians
            float angle = (float)MathF.Acos(cosTheta);

            return angle;
        }

        /// <summary>
        /// Signs the unsigned angle by the 2D cross product: a positive cross gives a negative
        /// angle. Example: from (1,0) to (0,1) the cross is 1 and the result −π/2.
        /// </summary>
        public static float GetRelativeAngleBetweenVectors(Vector2 from, Vector2 to)
        {
            float angle = GetAngleBetweenVectors(from, to);

            // Calculate the cross product to determine the direction of rotation
            float crossProduct = from.X * to.Y - from.Y * to.X;

            if (crossProduct > 0)
            {
                angle = -angle;
            }

            return angle;
        }

        /// <summary>
        /// Standard 2D rotation matrix; positive angles turn +X towards +Y. Example: (1,0) by π/2
        /// gives about (0,1).
        /// </summary>
        public static Vector2 RotateByAngle(this Vector2 currentDir, float angle)
        {
            float cos = MathF.Cos(angle);
            float sin = MathF.Sin(angle);

            return new Vector2(
                currentDir.X * cos - currentDir.Y * sin,
                currentDir.X * sin + currentDir.Y * cos
            );
        }

        /// <summary>
        /// Scales the vector so its larger absolute component becomes ±1, putting the direction on
        /// the edge of the square [−1,1]². Example: (3,−1) becomes (1,−1/3). A zero vector divides
        /// 0 by 0 and yields NaN components.
        /// </summary>
        public static Vector2 SquareDir(Vector2 dir)
        {
            float maxAbs = MathF.Abs(dir.X);
            float maxAbsY = MathF.Abs(dir.Y);
            if (maxAbs >= maxAbsY)
            {
                return new Vector2(
                    dir.X / maxAbs,
                    dir.Y / maxAbs
                );
            }

            return new Vector2(
                    dir.X / maxAbsY,
                    dir.Y / maxAbsY
                );
        }

        /// <summary>
        /// Exponential decay towards zero; splitting dt over several calls gives the same result as
        /// one call with the total.
        /// </summary>
        public static float Decay(float currentValue, float decaySpeed, float dt)
        {
            return currentValue * MathF.Exp(-decaySpeed * dt);
        }

        /// <summary>
        /// Keeps a fraction e^(−decaySpeed·dt) of the gap to targetValue. Example: gap 10,
        /// decaySpeed 2, dt 0.5 leaves 10·e^(−1) ≈ 3.68.
        /// </summary>
        public static float AsymptoticApproach(float currentValue, float targetValue, float decaySpeed, float dt)
        {
            return targetValue + (currentValue - targetValue) * MathF.Exp(-decaySpeed * dt);
        }

        public static float AsymptoticApproachByPercentPerFrameExp(float currentValue, float targetValue, float approachPercentPerFrameAt60Fps, float dt)
        {
            // Turns a per-frame approach fraction p at 60 fps into the continuous rate −60·ln(1 −
            // p), so a 1/60 s step closes exactly p of the gap. Example: p 0.1 leaves 0.9^60 ≈
            // 0.0018 of the gap after one second. p = 1 makes the logarithm −∞.
            var calculatedDecaySpeed = MathF.Log(1 - approachPercentPerFrameAt60Fps) * -60;
            return targetValue + (currentValue - targetValue) * MathF.Exp(-calculatedDecaySpeed * dt);
        }
        /// <summary>
        /// The argument is the fraction of the gap still left after one second; raising it to dt
        /// gives the fraction left after dt. Example: 0.25 with dt 0.5 leaves half the gap.
        /// </summary>
        public static float AsymptoticApproachByPercentPerSecondPow(float currentValue, float targetValue, float remainingPercentAfter1Second, float dt)
        {
            return targetValue + (currentValue - targetValue) * MathF.Pow(remainingPercentAfter1Second, dt);
        }
        public static float AsymptoticApproachByPercentPerFramePow(float currentValue, float targetValue, float approachPercentPerFrameAt60Fps, float dt)
        {
            // (1 − p)^60 is the fraction left after one second of 60 fps frames, so this matches
            // the Exp variant through pow instead of exp and log.
            var calculatedDecaySpeed = (MathF.Pow(1 - approachPercentPerFrameAt60Fps, 60));
            return targetValue + (currentValue - targetValue) * MathF.Pow(calculatedDecaySpeed, dt);
        }

        /// <summary>
        /// Closed form, for t0 = dt·60 frames (which may be fractional), of the per-frame step
        /// velocity = d·(velocity + a), then position += velocity/60, with a = acceleration/60. So
        /// d acts as the fraction of velocity kept each frame, and q = d^t0 is that fraction over
        /// the whole step. Velocity is the geometric series v·q + a·d·(q − 1)/(d − 1); position
        /// adds the sum of the per-frame velocities. Example: t0 = 1 gives velocity d·(v + a) and
        /// position + d·(v + a)/60. d = 1 divides by zero.
        /// </summary>
        public static void FrameIndependentIntegrationOfVelocityWithDecay(
            ref Vector3 position, ref Vector3 velocity, Vector3 acceleration, float decayPercentPerFrameAt60Fps, float dt)
        {
            Vector3 pos = position;
            Vector3 v = velocity;

            Vector3 acc = acceleration * (1f / 60);
            float d = decayPercentPerFrameAt60Fps;
            float t0 = dt * 60;
            float q = MathF.Pow(decayPercentPerFrameAt60Fps, t0);

            position = pos + d * (acc * (d * q - d * (t0 + 1) + t0) + (d - 1) * v * (q - 1)) / ((d - 1) * (d - 1)) * (1f / 60);
            velocity = v * q + acc * (d * (q - 1) / (d - 1));
        }

        /// <summary>
        /// Clamps into [0, 1]; because the lower test is !(value &gt; 0), NaN maps to 0.
        /// </summary>
        public static float Limit0To1(this float value)
        {
            if (value > 1)
            {
                return 1;
            }

            if (!(value > 0))
            {
                return 0;
            }

            return value;
        }

        /// <summary>
        /// Where val lies between min and max as a clamped 0–1 fraction. Example: 15 between 10 and
        /// 20 gives 0.5; 25 gives 1.
        /// </summary>
        public static float From0To1Between(this float val, float min, float max)
        {
            return ((val - min) / (max - min)).Limit0To1();
        }

        /// <summary>
        /// Reverse of From0To1Between: 1 at min, 0 at max. Example: 12 between 10 and 20 gives (12
        /// − 20)/(10 − 20) = 0.8.
        /// </summary>
        public static float From1To0Between(this float val, float min, float max)
        {
            return ((val - max) / (min - max)).Limit0To1();
        }

        /// <summary>
        /// Smoothstep polynomial 3x² − 2x³, flat at 0 and 1; the input is not clamped. Example:
        /// 0.25 gives 0.15625.
        /// </summary>
        public static float Smooth(this float val)
        {
            var valSqr = val * val;
            return 3 * valSqr - 2 * valSqr * val;
        }

        /// <summary>
        /// The receiver is the interpolation weight: 0 returns a, 1 returns b.
        /// </summary>
        public static float InterpolateBetween(this float val, float a, float b)
        {
            return MathHelper.Lerp(a, b, val);
        }

        public static Vector2 InterpolateBetween(this float val, Vector2 a, Vector2 b)
        {
            return Vector2.Lerp(a, b, val);
        }
        public static Vector3 InterpolateBetween(this float val, Vector3 a, Vector3 b)
        {
            return Vector3.Lerp(a, b, val);
        }

        /// <summary>
        /// Because the lower test is !(value &gt; min), NaN comes back as min.
        /// </summary>
        public static float ClampSafe(this float value, float min, float max)
        {
            if (value > max)
            {
                return max;
            }

            if (!(value > min))
            {
                return min;
            }

            return value;
        }

        /// <summary>
        /// Clips the segment from startPosition to endPosition against the rectangle with the slab
        /// method and returns the point where it enters. A start inside the rectangle is itself the
        /// result; a miss returns (false, Vector2.Zero).
        /// </summary>
        public static (bool intersection, Vector2 position) CheckLineSegmentVsRectangleIntersection(
            Vector2 startPosition,
            Vector2 endPosition,
            RectangleF rectangle)
        {
            if (rectangle.Contains(startPosition))
            {
                return (true, startPosition);
            }

            // offset subtracts Position plus the half-size, so Position + half-size maps to the
            // origin and the slab faces sit at ±rectangleSize on each axis. Example: Position
            // (0,0), size (2,2) gives offset (−1,−1) and faces at ±1.
            var rectangleSize = rectangle.Size * .5f;
            var offset = -rectangleSize - rectangle.Position;
            var scaledRectangle = rectangle;
            scaledRectangle.Position += offset;
            var scaledStartPos = startPosition + offset;
            var ray = endPosition - startPosition;
            var rayMul = ray;
            // A zero-length segment has no direction to divide by, so only whether its start is
            // contained is reported.
            if (rayMul == default)
            {
                return (scaledRectangle.Contains(scaledStartPos), startPosition);
            }

            // Reciprocals turn face offsets into segment parameters; a zero component becomes
            // infinity, so that axis never limits the range. The sign flip makes t1 hold each
            // axis's entry parameter and t2 its exit.
            var rayInverse = new Vector2(1f / ray.X, 1f / ray.Y);
            var multiplayerSign = new Vector2(MathF.Sign(rayInverse.X), MathF.Sign(rayInverse.Y));
            var t1 = (-multiplayerSign * rectangleSize - scaledStartPos) * rayInverse;
            var t2 = (multiplayerSign * rectangleSize - scaledStartPos) * rayInverse;

            // If one axis is left before the other is entered, the line misses the rectangle.
            if (t1.X > t2.Y || t1.Y > t2.X)
            {
                return default;
            }

            // The segment is inside between the latest entry and the earliest exit; it must enter
            // before t = 1 and leave after t = 0.
            var smallTime = MathF.Max(t1.X, t1.Y);
            var bigTime = MathF.Min(t2.X, t2.Y);

            if (!(smallTime < 1))
            {
                return default;
            }

            if (!(bigTime > 0))
            {
                return default;
            }

            // Continuing the example, a segment from (−1,1) to (3,1) gets t1 = (0.25, −∞) and t2 =
            // (0.75, ∞), enters at t 0.25 and returns (0,1).
            if (smallTime >= 0)
            {
                return (true, startPosition + ray * smallTime);
            }

            return default;
        }

        /// <summary>
        /// Point at t on the quadratic Bézier curve with control point p1. Example: t 0.5 weights
        /// p0, p1, p2 by 0.25, 0.5, 0.25.
        /// </summary>
        public static Vector3 QuadraticInterpolation(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            Vector3 re = uu * p0 + 2 * u * t * p1 + tt * p2;
            return re;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool WithinEpsilon(float value, float ep = Epsilon)
        {
            return Math.Abs(value) < ep;
        }

        /// <summary>
        /// Fraction of the way v lies from a to b, unclamped; a equal to b divides by zero.
        /// </summary>
        public static float InvLerp(float a, float b, float v)
        {
            return (v - a) / (b - a);
        }

        /// <summary>
        /// Maps v linearly from [iMin, iMax] to [oMin, oMax] without clamping. Example: 5 from [0,
        /// 10] to [100, 200] gives 150.
        /// </summary>
        public static float Remap(float v, float iMin, float iMax, float oMin, float oMax)
        {
            return MathHelper.Lerp(oMin, oMax, InvLerp(iMin, iMax, v));
        }

        /// <summary>
        /// Euclid's algorithm by repeated remainder. Example: (12, 18) → (18, 12) → (12, 6) → (6,
        /// 0), returning 6. Since % keeps the dividend's sign, a negative input can give a negative
        /// result.
        /// </summary>
        public static int Gcd(int a, int b)
        {
            while (b != 0)
            {
                var temp = a;
                a = b;
                b = temp % b;
            }

            return a;
        }

        /// <summary>
        /// Dividing before multiplying keeps the intermediate smaller. Example: (4, 6) gives 4 / 2
        /// · 6 = 12. Gcd(0, 0) is 0, so Lcm(0, 0) throws DivideByZeroException.
        /// </summary>
        public static int Lcm(int a, int b)
        {
            return a / Gcd(a, b) * b;
        }

        /// <summary>
        /// Half-length of the circle's chord at height h; at or above r it is 0, so that strip has
        /// no width.
        /// </summary>
        private static float GetIntersectionRoot(float h, float r = 1f)
        {
            return (h < r) ? MathF.Sqrt(r * r - h * h) : 0;
        }

        // Fungsi untuk menghitung integral
        private static float GetCircleIntegral(float x, float h, float r = 1f)
        {
            // Antiderivative in x of the chord height above h, √(r² − x²) − h, namely ½(x√(r² −
            // x²) + r²·asin(x/r)) − h·x; x must lie in [−r, r], which the caller ensures by
            // clamping.
            return 0.5f * (
                MathF.Sqrt(1 - x * x / (r * r)) * x * r +
                r * r * MathF.Asin(x / r) -
                2 * h * x);
        }

        // Fungsi untuk menghitung area irisan antara persegi panjang tak terbatas dan lingkaran
        private static float GetCircleInfTallRectangleIntersectingArea(float x0, float x1, float h, float r)
        {
            // Area of the circle above height h between x0 and x1, unbounded upwards: the limits
            // are sorted, then clamped to the chord [−root, root], so a height at or above r gives
            // zero.
            if (x0 > x1)
            {
                var t = x1;
                x1 = x0;
                x0 = t;
            }

            var root = GetIntersectionRoot(h, r);
            return GetCircleIntegral(MathF.Max(-root, MathF.Min(root, x1)), h, r) - GetCircleIntegral(MathF.Max(-root, MathF.Min(root, x0)), h, r);
        }

        // Fungsi untuk menghitung area irisan antara persegi panjang dan lingkaran berpusat di titik asal
        private static float GetOriginCircleRectangleIntersectingArea(float x0, float x1, float y0, float y1, float r)
        {
            // Area of rectangle x0..x1 × y0..y1 inside a circle of radius r at the origin. For y0
            // ≥ 0 it is the strip above y0 minus the strip above y1. The circle is symmetric about
            // the x axis, so a rectangle wholly below it is mirrored and one crossing it is split
            // at y = 0.
            if (y0 > y1)
            {
                var t = y1;
                y1 = y0;
                y0 = t;
            }

            if (y0 < 0)
            {
                // Mirrored bounds come in reversed, which the swap at the top of the recursive
                // call reorders.
                if (y1 < 0) return GetOriginCircleRectangleIntersectingArea(x0, x1, -y0, -y1, r);
                return GetOriginCircleRectangleIntersectingArea(x0, x1, 0, -y0, r) + GetOriginCircleRectangleIntersectingArea(x0, x1, 0, y1, r);
            }
            // Example: r 1 with rectangle [−1,1]×[−1,1] splits into two halves with y in [0,1];
            // each is the strip above 0 (π/2) minus the strip above 1 (0), total π.
            return GetCircleInfTallRectangleIntersectingArea(x0, x1, y0, r) - GetCircleInfTallRectangleIntersectingArea(x0, x1, y1, r);
        }

        /// <summary>
        /// Menghitung area irisan antara persegi panjang (dengan 5 parameter) dan sebuah lingkaran
        /// </summary>
        /// <param name="startX">Batas kiri persegi panjang</param>
        /// <param name="endX">Batas kanan persegi panjang</param>
        /// <param name="startY">Batas bawah persegi panjang</param>
        /// <param name="endY">Batas atas persegi panjang</param>
        /// <param name="cx">Koordinat x pusat lingkaran</param>
        /// <param name="cy">Koordinat y pusat lingkaran</param>
        /// <param name="r">Jari-jari lingkaran</param>
        /// <returns>Area irisan antara persegi panjang dan lingkaran</returns>
        public static float GetCircleRectangleIntersectingArea(float startX, float endX, float startY, float endY, float cx, float cy, float r)
        {
            // Shifting the bounds by the centre lets the origin-based helpers do the work; each
            // pair of bounds may come in either order.
            startX -= cx;
            endX -= cx;
            startY -= cy;
            endY -= cy;
            return GetOriginCircleRectangleIntersectingArea(startX, endX, startY, endY, r);
        }
    }
}
