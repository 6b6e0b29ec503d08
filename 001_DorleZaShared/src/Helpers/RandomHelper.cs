/*
 * Extension helpers on System.Random for shuffling, ranged numbers, random directions, points in
 * circles, rings and rectangles, and weighted picks from item-weight lists. Each method draws only
 * from the Random passed in, so a seeded instance repeats its results.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers;

public static class RandomHelper
{
    public static void Shuffle<T>(this T[] array, Random rng)
    {
        var n = array.Length;
        while (n > 1)
        {
            // Fisher–Yates: k is drawn from 0..n-1 before n drops, so the last unsettled slot
            // swaps with itself or an earlier one; for 3 items, slot 2 swaps with 0..2, then slot
            // 1 with 0..1.
            var k = rng.Next(n);
            n--;
            (array[n], array[k]) = (array[k], array[n]);
        }
    }

    /// <summary>
    /// Same shuffle as Shuffle, decrementing first and drawing from 0..n; it works on any IList and
    /// is called as a plain static method.
    /// </summary>
    public static void Shuffle2<T>(IList<T> list, Random rng)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            var k = rng.Next(n + 1);
            (list[n], list[k]) = (list[k], list[n]);
        }
    }

    public static float NextFloat(this Random random)
    {
        return (float)random.NextDouble();
    }

    public static float NextFloat(this Random random, float min, float max)
    {
        var n = (float)random.NextDouble();

        // Linear map of [0,1) onto the range: min 2, max 6 and a draw of 0.25 give 2 + 0.25 * 4 =
        // 3.
        return min + (n * (max - min));
    }

    public static double NextDouble(this Random random, double min, double max)
    {
        var n = random.NextDouble();
        return min + (n * (max - min));
    }

    /// <summary>
    /// Uniform direction on the unit sphere: z is uniform in [-1,1] and 2*sqrt(t(1-t)) = sqrt(1-z²)
    /// is the ring radius. For t=0.5, z=0 and d=1.
    /// </summary>
    public static Vector3 NextVector3(this Random random)
    {
        var theta = (Math.PI * 2f) * (random.NextDouble());
        var t = random.NextDouble();
        var z = 1f - (2f * t);

        // This d equals sqrt(1-z²), so x and y come out on the ring radius.
        var d = 2f * Math.Sqrt(t * (1f - t));
        var x = Math.Cos(theta) * d;
        var y = Math.Sin(theta) * d;

        return new Vector3((float) x, (float) y, (float) z);
    }

    public static Vector2 NextVector2(this Random random)
    {
        var angle = random.NextDouble() * Math.PI * 2;
        var cos = (float) Math.Cos(angle);
        var sin = (float) Math.Sin(angle);

        return new Vector2(cos, sin);
    }

    public static Vector2 NextPointInCircle(this Random random)
    {
        var angle = random.NextDouble() * Math.PI * 2;
        var cos = (float) Math.Cos(angle);
        var sin = (float) Math.Sin(angle);

        // The square root of a uniform draw spreads points evenly by area, so half of them fall
        // within radius √0.5 ≈ 0.71; without it, as in NextPointInCircleBiased, they crowd the
        // centre.
        var uniformRadius = MathF.Sqrt(random.NextFloat());
        return new Vector2(cos, sin) * uniformRadius;
    }

    public static Vector2 NextPointInCircleBiased(this Random random)
    {
        var angle = random.NextDouble() * Math.PI * 2;
        var cos = (float) Math.Cos(angle);
        var sin = (float) Math.Sin(angle);

        // A uniform radius puts as many points within 0.5 of the centre as beyond it, though that
        // inner disc holds a quarter of the area.
        var uniformRadius = random.NextFloat();
        return new Vector2(cos, sin) * uniformRadius;
    }

    public static Vector2 NextPointInHollowCircle(this Random random, float hollowness)
    {
        var angle = random.NextDouble() * Math.PI * 2;
        var cos = (float) Math.Cos(angle);
        var sin = (float) Math.Sin(angle);

        // Drawing the squared radius uniformly from [h², 1] spreads points evenly over the ring
        // between radius h and 1; hollowness 0.5 gives radii from 0.5 to 1.
        var uniformRadius = MathF.Sqrt(random.NextFloat(hollowness * hollowness, 1));
        return new Vector2(cos, sin) * uniformRadius;
    }


    public static float NextAngle(this Random random)
    {
        var theta = random.NextFloat() * MathHelper.TwoPi;
        return theta;
    }

    public static bool NextBool(this Random random)
    {
        // Next(0, 2) yields 0 or 1, so both results are equally likely.
        return random.Next(0, 2) == 0;
    }

    public static Vector2 NextInRectangle(this Random random, RectangleF rectangle)
    {
        // NextSingle lies in [0,1), so points reach from the left and top edges up to, but not
        // including, the right and bottom ones.
        return new Vector2(rectangle.X + random.NextSingle() * rectangle.Width,
            rectangle.Y + random.NextSingle() * rectangle.Height);
    }

    public static Vector2 NextInRectangle(this Random random, float x, float y, float width, float height)
    {
        return new Vector2(x + random.NextSingle() * width,
            y + random.NextSingle() * height);
    }

    public static Vector2 NextOutsideRectangle(this Random random, RectangleF rect, float distance)
    {
        var surface = rect.InflateReturnCopy(distance, distance);
        var top = surface.Width * distance;
        var bot = surface.Width * distance;
        var lef = rect.Height * distance;
        var rig = rect.Height * distance;
        // A strip around rect is picked with odds set by its area; top and bottom strips span
        // surface's full width, while left and right span only rect's height. With rect 10×4,
        // distance 1 and surface 12 wide, weights are 12, 12, 4 and 4, and a draw of 20 passes
        // top, leaving 8, and lands in bottom.
        var rng = random.NextSingle() * (top + bot + lef + rig);

        if (rng < top)
        {
            return random.NextInRectangle(surface.Left, surface.Top, surface.Width, distance);
        }

        rng -= top;
        if (rng < bot)
        {
            return random.NextInRectangle(surface.Left, rect.Bottom, surface.Width, distance);
        }

        rng -= bot;
        if (rng < lef)
        {
            return random.NextInRectangle(surface.Left, rect.Top, distance, rect.Height);
        }

        return random.NextInRectangle(rect.Right, rect.Top, distance, rect.Height);
    }

    public static T RollWeighted<T>(List<(T item, float weight)> weightedList, Random random)
    {
        var sumOfWeights = 0f;
        foreach(var (_, weight) in weightedList)
            sumOfWeights += weight;

        // A draw in [0, total weight) is reduced by each weight in list order until it reaches
        // zero or below; weights 1 and 3 with a draw of 2.5 leave 1.5, then -1.5, picking the
        // second item. An empty list, or a remainder that stays above zero, returns default.
        var rand = random.NextSingle() * sumOfWeights;
        
        foreach (var (item, weight) in weightedList)
        {
            rand -= weight;
            if (rand <= 0)
            {
                return item;
            }
        }

        return default;
    }
    
    /// <summary>
    /// Same roll as above for (weight, item) tuples; the two array overloads below repeat it for
    /// arrays.
    /// </summary>
    public static T RollWeighted<T>(List<(float weight, T item)> weightedList, Random random)
    {
        var sumOfWeights = 0f;
        foreach (var (weight, _) in weightedList) 
            sumOfWeights += weight;

        var rand = random.NextSingle() * sumOfWeights;
        
        
        foreach (var (weight, item) in weightedList)
        {
            rand -= weight;
            if (rand <= 0)
            {
                return item;
            }
        }

        return default;
    }
    
    public static T RollWeighted<T>((T item, float weight)[] weightedList, Random random)
    {
        var sumOfWeights = 0f;
        foreach(var (_, weight) in weightedList)
            sumOfWeights += weight;

        var rand = random.NextSingle() * sumOfWeights;
        
        foreach (var (item, weight) in weightedList)
        {
            rand -= weight;
            if (rand <= 0)
            {
                return item;
            }
        }

        return default;
    }
    
    public static T RollWeighted<T>((float weight, T item)[] weightedList, Random random)
    {
        var sumOfWeights = 0f;
        foreach (var (weight, _) in weightedList) 
            sumOfWeights += weight;

        var rand = random.NextSingle() * sumOfWeights;
        
        
        foreach (var (weight, item) in weightedList)
        {
            rand -= weight;
            if (rand <= 0)
            {
                return item;
            }
        }

        return default;
    }
}
