/*
 * Rasterizes shapes into flat, row-major grids of width arrayWidth, where cell (x, y) sits at
 * index x + arrayWidth * y, and builds noisy roads out of those shapes. Circles, ellipses,
 * rectangles and capsules each clip a bounding box to the grid and then test every integer cell
 * inside it. Most shapes come in variants that write a fixed value, run a Blend<T> on the old
 * value, or hand the cell to a BigBlend callback that does its own storing. DrawPolyline and
 * MakeRoad chain capsules along a path; MakeRoad generates that path with the same noise-offset
 * walk whose points CreateRoadPoints returns. Every method is static and keeps no state between
 * calls.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using DorleZa.Shared.Models;

namespace ObteRa.World.Generation;

public static class WorldGeneratorHelpers
{
    /// <summary>
    /// Blend&lt;T&gt; gets the distance from a covered cell to the shape's centre or axis, along
    /// with the cell's current value, and returns the value to store there.
    /// </summary>
    public delegate T Blend<T>(float distance, T currentValue);
    /// <summary>
    /// BigBlend gets the same distance plus the cell's x, y and flat index, and nothing is written
    /// back for it, so the callback decides what storage to update.
    /// </summary>
    public delegate void BigBlend(float distance, int x, int y, int i);
    
    /// <summary>
    /// Walks from start toward end in steps of stepLength, pushes each step off the straight line
    /// by layered Perlin noise, and returns the visited points with end forced into the last slot.
    /// The array has Ceiling(distance / stepLength) entries: for distance 10 and stepLength 3,
    /// stepCount is 3.33 and four points come back, three from the walk and then end. When
    /// stepCount is below 1, the single entry is overwritten by end, so start is not included.
    /// </summary>
    public static Vector2[] CreateRoadPoints(float sx, float sy, float ex, float ey, float stepLength, Random random)
    {
        var start = new Vector2(sx, sy);
        var end = new Vector2(ex, ey);

        var dir = end - start;
        var distance = Vector2.Distance(start, end);

        // Equal endpoints give no direction to divide by, so the result is just the start point.
        if (distance == 0)
        {
            return [start];
        }
        
        // dir becomes a unit vector; stepCount can be fractional and stays a float because it
        // feeds the progress ratio and the noise scale below.
        dir /= distance;
        var stepCount = distance / stepLength;
        
        var points = new Vector2[(int)MathF.Ceiling(stepCount)];

        var noise16 = new float[points.Length];
        var noise32 = new float[points.Length];
        var noise64 = new float[points.Length];
        var noise8 = new float[points.Length];
        
        var perlinNoise = new PerlinNoiseHelper();
        // Four noise rows are filled, one value per point, and each gets its own random.Next()
        // value so the layers differ. The value passed alongside is divided by stepCount, so it
        // shrinks for longer roads with more steps. These four Next() calls happen before any
        // other draw, which fixes how a seeded Random is consumed.
        perlinNoise.GenUniformGrid2D(noise16, 0, 0, noise16.Length, 1, 16 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise32, 0, 0, noise32.Length, 1, 32 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise64, 0, 0, noise64.Length, 1, 64 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise8, 0, 0, noise8.Length, 1, 8 / stepCount, random.Next());

        var lastPoint = start;
        // lastMove is the running sum of every offset applied so far, which is how far the walk
        // has drifted from the straight line.
        var lastMove = 0f;
        
        // The loop runs while i < stepCount - 1, which leaves the last array slot for end; with
        // stepCount 3.33 it runs for i = 0, 1 and 2.
        for (var i = 0; i < stepCount - 1f; i++)
        {
            points[i] = lastPoint;
            
            // The weights 1, 0.5, 0.25 and 2 sum to 3.75, so dividing by 3.75 gives a weighted
            // average of the four layers, which is then scaled to twice the step length: if every
            // layer read 1, move would be 2 * stepLength.
            var move = (noise16[i] + noise32[i] * 0.5f + noise64[i] * 0.25f + noise8[i] * 2f) / 3.75f * stepLength * 2;
            var progress = i / stepCount;
            
            // Pulls the walk back toward the straight line near its end. The clamp is 0 until
            // progress reaches 0.9 and climbs to 1 at progress 1, and that eased fraction of the
            // accumulated drift is subtracted. At progress 0.95 the clamp gives 0.5 before easing
            // by QuartIn.
            move -= lastMove * InterpolationHelper.QuartIn(MathHelper.Clamp((progress - 0.9f) / 0.1f, 0, 1));

            // Each step advances a fixed stepLength along dir and is then offset by move along
            // dir.ToNormalDirection().
            var currentPoint = lastPoint + dir * stepLength + dir.ToNormalDirection() * move;
            lastMove += move;

            lastPoint = currentPoint;
        }

        // The final slot is always end, whatever drift remains, so the path finishes exactly on
        // its target.
        points[^1] = end;

        return points;
    }
    
    /// <summary>
    /// Draws each consecutive pair of points as a capsule of constant radius; the first point only
    /// primes lastPoint. A segment is drawn only when random.NextFloat() is at least skipChance, so
    /// skipChance 0 draws every segment and larger values leave gaps. A sequence of fewer than two
    /// points draws nothing.
    /// </summary>
    public static void DrawPolyline(IEnumerable<Vector2> points, float radius, float skipChance, Random random, Color color,
        Color[] outColor, int arrayWidth, int arrayHeight)
    {
        // (-100000, -100000) marks that no previous point has been seen yet.
        var lastPoint = new Vector2(-100000, -100000);

        foreach (var currentPoint in points)
        {
            if (lastPoint == new Vector2(-100000, -100000))
            {
                lastPoint = currentPoint;
                continue;
            }

            // One random draw is taken per segment, even when that segment is skipped, so the
            // randomness consumed depends only on the point count.
            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, color, outColor, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }
    }

    /// <summary>
    /// Same walk as the Color overload, but writes a value of any element type into outColor.
    /// </summary>
    public static void DrawPolyline<T>(IEnumerable<Vector2> points, float radius, float skipChance, Random random, T color,
        T[] outColor, int arrayWidth, int arrayHeight)
    {
        var lastPoint = new Vector2(-100000, -100000);

        foreach (var currentPoint in points)
        {
            if (lastPoint == new Vector2(-100000, -100000))
            {
                lastPoint = currentPoint;
                continue;
            }

            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, color, outColor, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }
    }
    
    /// <summary>
    /// Blend overload: cells near a joint are covered by both adjoining capsules, so they have
    /// blend applied twice.
    /// </summary>
    public static void DrawPolyline<T>(IEnumerable<Vector2> points, float radius, float skipChance, Random random, Blend<T> blend,
        T[] outColor, int arrayWidth, int arrayHeight)
    {
        var lastPoint = new Vector2(-100000, -100000);

        foreach (var currentPoint in points)
        {
            if (lastPoint == new Vector2(-100000, -100000))
            {
                lastPoint = currentPoint;
                continue;
            }

            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, blend, outColor, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }
    }
    
    /// <summary>
    /// BigBlend overload: the callback receives each covered cell once per capsule, so cells around
    /// shared joints can be reported twice.
    /// </summary>
    public static void DrawPolyline(IEnumerable<Vector2> points, float radius, float skipChance, Random random, BigBlend blend, 
        int arrayWidth, int arrayHeight)
    {
        var lastPoint = new Vector2(-100000, -100000);

        foreach (var currentPoint in points)
        {
            if (lastPoint == new Vector2(-100000, -100000))
            {
                lastPoint = currentPoint;
                continue;
            }

            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, blend, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }
    }
    
    /// <summary>
    /// Fills every cell within a radius of the segment from (cx, cy) to (cx2, cy2). The radius
    /// changes linearly from radius at the first end to radius2 at the second, which gives a
    /// tapered capsule.
    /// </summary>
    public static void FillCapsule(float cx, float cy, float cx2, float cy2, float radius, float radius2, Color color, Color[] outColor, int arrayWidth, int arrayHeight)
    {
        var c = new Vector2(cx, cy);
        var otherC = new Vector2(cx2, cy2) - c;
        
        // A zero-length segment has no direction, so it is filled as a circle using the larger of
        // the two radii.
        if (otherC == Vector2.Zero)
        {
            FillCircle(cx, cy, Math.Max(radius, radius2), color, outColor, arrayWidth, arrayHeight);
        }
        
        var length = otherC.Length();
        // otherC is normalized so that the dot product below gives the distance along the segment
        // directly.
        var oneOnLength = 1f / length;

        otherC *= oneOnLength;
        
        // The scan box is the union of the two end circles' boxes, with +1 on the far sides
        // because the int casts truncate. It is then clipped to the grid, where ww and hh are
        // exclusive bounds.
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);
        
        var minX2 = (int)(cx2 - radius2);
        var minY2 = (int)(cy2 - radius2);
        var maxX2 = (int)(cx2 + radius2 + 1);
        var maxY2 = (int)(cy2 + radius2 + 1);
        
        var xx = Math.Min(minX, minX2);
        var yy = Math.Min(minY, minY2);
        var ww = Math.Max(maxX, maxX2);
        var hh = Math.Max(maxY, maxY2);

        if (xx < 0) xx = 0;
        if (yy < 0) yy = 0;
        if (ww > arrayWidth) ww = arrayWidth;
        if (hh > arrayHeight) hh = arrayHeight;
        
        for (var y = yy; y < hh; y++)
        {
            for (var x = xx; x < ww; x++)
            {
                var vec = new Vector2(x, y);
                
                // Projecting the cell onto the axis and clamping the result to [0, length] finds
                // the nearest point on the segment, so cells past either end are measured to that
                // end, which rounds the caps.
                var dot = Vector2.Dot(vec - c, otherC);

                dot = MathHelper.Clamp(dot, 0, length);

                var newC = c + dot * otherC;

                // The fraction along the segment picks the local radius. With radius 2 at (0,0)
                // and radius2 4 at (10,0), cell (5,2) projects to (5,0), giving fraction 0.5 and
                // radius 3.
                var lerpAmount = dot * oneOnLength;
                
                var newRadius = MathHelper.Lerp(radius, radius2, lerpAmount);
                
                // The squared comparison avoids a square root, and the 0.01 margin drops cells
                // lying exactly on the rim. In the example above, (5,2) is at 4, which is within
                // 8.99 and filled. Cell (5,3) is at 9 and left alone, even though a plain circle
                // test would include it.
                if (Vector2.DistanceSquared(vec, newC) <= newRadius * newRadius - 0.01f)
                {
                    var index = x + arrayWidth * y;
                    
                    outColor[index] = color;
                }
            }
        }
    }
    
    /// <summary>
    /// Generic copy of the Color capsule fill, with the same scan box, projection and rim margin,
    /// storing value.
    /// </summary>
    public static void FillCapsule<T>(float cx, float cy, float cx2, float cy2, float radius, float radius2, T value, T[] outValue, int arrayWidth, int arrayHeight)
    {
        var c = new Vector2(cx, cy);
        var otherC = new Vector2(cx2, cy2) - c;
        
        if (otherC == Vector2.Zero)
        {
            FillCircle(cx, cy, Math.Max(radius, radius2), value, outValue, arrayWidth, arrayHeight);
        }
        
        var length = otherC.Length();
        var oneOnLength = 1f / length;

        otherC *= oneOnLength;
        
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);
        
        var minX2 = (int)(cx2 - radius2);
        var minY2 = (int)(cy2 - radius2);
        var maxX2 = (int)(cx2 + radius2 + 1);
        var maxY2 = (int)(cy2 + radius2 + 1);
        
        var xx = Math.Min(minX, minX2);
        var yy = Math.Min(minY, minY2);
        var ww = Math.Max(maxX, maxX2);
        var hh = Math.Max(maxY, maxY2);

        if (xx < 0) xx = 0;
        if (yy < 0) yy = 0;
        if (ww > arrayWidth) ww = arrayWidth;
        if (hh > arrayHeight) hh = arrayHeight;
        
        for (var y = yy; y < hh; y++)
        {
            for (var x = xx; x < ww; x++)
            {
                var vec = new Vector2(x, y);
                
                var dot = Vector2.Dot(vec - c, otherC);

                dot = MathHelper.Clamp(dot, 0, length);

                var newC = c + dot * otherC;

                var lerpAmount = dot * oneOnLength;
                
                var newRadius = MathHelper.Lerp(radius, radius2, lerpAmount);
                
                if (Vector2.DistanceSquared(vec, newC) <= newRadius * newRadius - 0.01f)
                {
                    var index = x + arrayWidth * y;
                    
                    outValue[index] = value;
                }
            }
        }
    }
    
    /// <summary>
    /// Like the other capsule fills, but hands blend the true distance from the cell to the nearest
    /// axis point and stores whatever it returns.
    /// </summary>
    public static void FillCapsule<T>(float cx, float cy, float cx2, float cy2, float radius, float radius2, Blend<T> blend, T[] outValue, int arrayWidth, int arrayHeight)
    {
        var c = new Vector2(cx, cy);
        var otherC = new Vector2(cx2, cy2) - c;
        
        if (otherC == Vector2.Zero)
        {
            FillCircle(cx, cy, Math.Max(radius, radius2), blend, outValue, arrayWidth, arrayHeight);
        }
        
        var length = otherC.Length();
        var oneOnLength = 1f / length;

        otherC *= oneOnLength;
        
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);
        
        var minX2 = (int)(cx2 - radius2);
        var minY2 = (int)(cy2 - radius2);
        var maxX2 = (int)(cx2 + radius2 + 1);
        var maxY2 = (int)(cy2 + radius2 + 1);
        
        var xx = Math.Min(minX, minX2);
        var yy = Math.Min(minY, minY2);
        var ww = Math.Max(maxX, maxX2);
        var hh = Math.Max(maxY, maxY2);

        if (xx < 0) xx = 0;
        if (yy < 0) yy = 0;
        if (ww > arrayWidth) ww = arrayWidth;
        if (hh > arrayHeight) hh = arrayHeight;
        
        for (var y = yy; y < hh; y++)
        {
            for (var x = xx; x < ww; x++)
            {
                var vec = new Vector2(x, y);
                
                var dot = Vector2.Dot(vec - c, otherC);

                dot = MathHelper.Clamp(dot, 0, length);

                var newC = c + dot * otherC;

                var lerpAmount = dot * oneOnLength;
                
                var newRadius = MathHelper.Lerp(radius, radius2, lerpAmount);

                // The distance stays squared for the test; the root is taken only for cells that
                // pass.
                var distance = Vector2.DistanceSquared(vec, newC);
                if (distance <= newRadius * newRadius - 0.01f)
                {
                    var index = x + arrayWidth * y;

                    // The old value is read and replaced, so repeated fills over the same cell
                    // compound through blend.
                    outValue[index] = blend(MathF.Sqrt(distance), outValue[index]);
                }
            }
        }
    }
    
    /// <summary>
    /// Callback form of the capsule fill: nothing is written here, and blend gets the distance, the
    /// cell coordinates and the flat index.
    /// </summary>
    public static void FillCapsule(float cx, float cy, float cx2, float cy2, float radius, float radius2, BigBlend blend, int arrayWidth, int arrayHeight)
    {
        var c = new Vector2(cx, cy);
        var otherC = new Vector2(cx2, cy2) - c;
        
        if (otherC == Vector2.Zero)
        {
            FillCircle(cx, cy, Math.Max(radius, radius2), blend, arrayWidth, arrayHeight);
        }
        
        var length = otherC.Length();
        var oneOnLength = 1f / length;

        otherC *= oneOnLength;
        
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);
        
        var minX2 = (int)(cx2 - radius2);
        var minY2 = (int)(cy2 - radius2);
        var maxX2 = (int)(cx2 + radius2 + 1);
        var maxY2 = (int)(cy2 + radius2 + 1);
        
        var xx = Math.Min(minX, minX2);
        var yy = Math.Min(minY, minY2);
        var ww = Math.Max(maxX, maxX2);
        var hh = Math.Max(maxY, maxY2);

        if (xx < 0) xx = 0;
        if (yy < 0) yy = 0;
        if (ww > arrayWidth) ww = arrayWidth;
        if (hh > arrayHeight) hh = arrayHeight;
        
        for (var y = yy; y < hh; y++)
        {
            for (var x = xx; x < ww; x++)
            {
                var vec = new Vector2(x, y);
                
                var dot = Vector2.Dot(vec - c, otherC);

                dot = MathHelper.Clamp(dot, 0, length);

                var newC = c + dot * otherC;

                var lerpAmount = dot * oneOnLength;
                
                var newRadius = MathHelper.Lerp(radius, radius2, lerpAmount);

                var distance = Vector2.DistanceSquared(vec, newC);
                if (distance <= newRadius * newRadius - 0.01f)
                {
                    var index = x + arrayWidth * y;

                    blend(MathF.Sqrt(distance), x, y, index);
                }
            }
        }
    }
    
    /// <summary>
    /// Snaps the rectangle's origin to the nearest whole cell, rounds the far edges up, and fills
    /// every cell in between, clipped to the grid.
    /// </summary>
    public static void FillRectangle<T>(RectangleF bounds, T value, T[] outValues, int arrayWidth, int arrayHeight)
    {
        // Adding 0.5 before the int cast rounds to nearest for non-negative coordinates: X 2.6
        // becomes 3 and 2.4 becomes 2.
        bounds.X = (int)(bounds.X + 0.5f);
        bounds.Y = (int)(bounds.Y + 0.5f);
        
        var minX = (int)(bounds.Left);
        var minY = (int)(bounds.Top);
        // Adding 0.99 before truncation makes a partly covered last column count: Right 5.3 gives
        // an exclusive maxX of 6, while 5.0 stays 5.
        var maxX = (int)(bounds.Right + 0.99f);
        var maxY = (int)(bounds.Bottom + 0.99f);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                var index = j + arrayWidth * i;
                outValues[index] = value;
            }
        }
    }
    
    /// <summary>
    /// Covers the same cell range as the generic rectangle fill, but passes each cell to bigBlend
    /// with distance 0.
    /// </summary>
    public static void FillRectangle(RectangleF bounds, BigBlend bigBlend, int arrayWidth, int arrayHeight)
    {
        bounds.X = (int)(bounds.X + 0.5f);
        bounds.Y = (int)(bounds.Y + 0.5f);
        
        var minX = (int)(bounds.Left);
        var minY = (int)(bounds.Top);
        var maxX = (int)(bounds.Right + 0.99f);
        var maxY = (int)(bounds.Bottom + 0.99f);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                var index = j + arrayWidth * i;
                bigBlend(0, j, i, index);
            }
        }
    }
    
    /// <summary>
    /// Fills every integer cell whose squared distance from (cx, cy) is at most radius squared. The
    /// box uses int casts with +1 on the far side, so for cx 5.5 and radius 2, columns 3 to 7 are
    /// tested and column 3 fails the distance check.
    /// </summary>
    public static void FillCircle(float cx, float cy, float radius, Color color, Color[] outColor, int arrayWidth, int arrayHeight)
    {
        var r2 = radius * radius;
                
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                // This test is inclusive with no margin, unlike the capsule test: with centre
                // (0,0) and radius 2, cell (2,0) is filled here but not by a capsule of the same
                // radius.
                if ((cx - j) * (cx - j) + (cy - i) * (cy - i) > r2)
                    continue;
                
                var index = j + arrayWidth * i;
                outColor[index] = color;
            }
        }
    }
    
    /// <summary>
    /// Generic copy of the Color circle fill.
    /// </summary>
    public static void FillCircle<T>(float cx, float cy, float radius, T value, T[] outValue, int arrayWidth, int arrayHeight)
    {
        var r2 = radius * radius;
                
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                if ((cx - j) * (cx - j) + (cy - i) * (cy - i) > r2)
                    continue;
                
                var index = j + arrayWidth * i;
                outValue[index] = value;
            }
        }
    }
    
    /// <summary>
    /// Blend variant: the squared distance is used for the test, and its root is passed to blend
    /// along with the cell's old value; blend's result replaces that value.
    /// </summary>
    public static void FillCircle<T>(float cx, float cy, float radius, Blend<T> blend, T[] outValue, int arrayWidth, int arrayHeight)
    {
        var r2 = radius * radius;
                
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                var distance = (cx - j) * (cx - j) + (cy - i) * (cy - i);
                
                if (distance > r2)
                    continue;
                
                var index = j + arrayWidth * i;
                outValue[index] = blend(MathF.Sqrt(distance), outValue[index]);
            }
        }
    }
    
    /// <summary>
    /// Callback variant: blend receives the distance, column j, row i and the flat index, and does
    /// any writing itself.
    /// </summary>
    public static void FillCircle(float cx, float cy, float radius, BigBlend blend, int arrayWidth, int arrayHeight)
    {
        var r2 = radius * radius;
                
        var minX = (int)(cx - radius);
        var minY = (int)(cy - radius);
        var maxX = (int)(cx + radius + 1);
        var maxY = (int)(cy + radius + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                var distance = (cx - j) * (cx - j) + (cy - i) * (cy - i);
                
                if (distance > r2)
                    continue;
                
                var index = j + arrayWidth * i;
                blend(MathF.Sqrt(distance), j, i, index);
            }
        }
    }
    
    /// <summary>
    /// Fills cells inside the axis-aligned ellipse around (cx, cy) by summing each squared offset
    /// divided by its squared half-width. With radiusWidth 4 and radiusHeight 2, offset (2,1)
    /// scores 0.25 + 0.25 and is filled, while (4,1) scores 1.25 and is skipped.
    /// </summary>
    public static void FillEllipsoid(float cx, float cy, float radiusWidth, float radiusHeight, Color color, Color[] outColor, int arrayWidth, int arrayHeight)
    {
        var r2W = radiusWidth * radiusWidth;
        var r2H = radiusHeight * radiusHeight;
                
        var minX = (int)(cx - radiusWidth);
        var minY = (int)(cy - radiusHeight);
        var maxX = (int)(cx + radiusWidth + 1);
        var maxY = (int)(cy + radiusHeight + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                if ((cx - j) * (cx - j) / r2W + (cy - i) * (cy - i) / r2H > 1)
                    continue;
                
                var index = j + arrayWidth * i;
                outColor[index] = color;
            }
        }
    }
    
    /// <summary>
    /// Generic copy of the Color ellipse fill, writing value into values.
    /// </summary>
    public static void FillEllipsoid<T>(float cx, float cy, float radiusWidth, float radiusHeight, T value, T[] values, int arrayWidth, int arrayHeight)
    {
        var r2W = radiusWidth * radiusWidth;
        var r2H = radiusHeight * radiusHeight;
                
        var minX = (int)(cx - radiusWidth);
        var minY = (int)(cy - radiusHeight);
        var maxX = (int)(cx + radiusWidth + 1);
        var maxY = (int)(cy + radiusHeight + 1);

        if (minX < 0) minX = 0;
        if (minY < 0) minY = 0;
        if (maxX > arrayWidth) maxX = arrayWidth;
        if (maxY > arrayHeight) maxY = arrayHeight;
        
        for (var i = minY; i < maxY; i++)
        {
            for (var j = minX; j < maxX; j++)
            {
                if ((cx - j) * (cx - j) / r2W + (cy - i) * (cy - i) / r2H > 1)
                    continue;
                
                var index = j + arrayWidth * i;
                values[index] = value;
            }
        }
    }
    
    /// <summary>
    /// Draws a noisy road from start to end in one pass. It uses the same drift-and-return walk as
    /// CreateRoadPoints, but with a step of twice the radius so each capsule ends where the next
    /// begins, and it draws each segment as soon as that segment is produced. For radius 2 and
    /// distance 20, the step is 4 and stepCount is 5. The loop makes four segments (i = 0 to 3),
    /// each subject to skipChance, and a closing capsule joins the last point to end.
    /// </summary>
    public static void MakeRoad(float sx, float sy, float ex, float ey, float radius, float skipChance, Random random, Color color, Color[] outColor, int arrayWidth, int arrayHeight)
    {
        var radius2 = radius * 2;

        var start = new Vector2(sx, sy);
        var end = new Vector2(ex, ey);

        var dir = end - start;
        var distance = Vector2.Distance(start, end);

        // Coincident endpoints give a single circle at start.
        if (distance == 0)
        {
            FillCircle(start.X, start.Y, radius, color, outColor, arrayWidth, arrayHeight);
            return;
        }
        
        dir /= distance;
        var stepCount = distance / radius2;
        
        // The arrays have Ceiling(stepCount) slots while the loop stops below stepCount - 1, so
        // every index it reads stays inside them.
        var noise16 = new float[(int)MathF.Ceiling(stepCount)];
        var noise32 = new float[(int)MathF.Ceiling(stepCount)];
        var noise64 = new float[(int)MathF.Ceiling(stepCount)];
        var noise8 = new float[(int)MathF.Ceiling(stepCount)];
        
        var perlinNoise = new PerlinNoiseHelper();
        perlinNoise.GenUniformGrid2D(noise16, 0, 0, noise16.Length, 1, 16 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise32, 0, 0, noise32.Length, 1, 32 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise64, 0, 0, noise64.Length, 1, 64 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise8, 0, 0, noise8.Length, 1, 8 / stepCount, random.Next());

        var lastPoint = start;
        var lastMove = 0f;
        for (var i = 0; i < stepCount - 1f; i++)
        {
            // Same weighted average as in CreateRoadPoints, scaled by 2 * radius2, which is four
            // times the radius.
            var move = (noise16[i] + noise32[i] * 0.5f + noise64[i] * 0.25f + noise8[i] * 2f) / 3.75f * radius2 * 2;
            var progress = i / stepCount;
            
            move -= lastMove * InterpolationHelper.QuartIn(MathHelper.Clamp((progress - 0.9f) / 0.1f, 0, 1));

            var currentPoint = lastPoint + dir * radius2 + dir.ToNormalDirection() * move;
            lastMove += move;

            // A skipped segment still advances lastPoint, which leaves a gap in the road without
            // bending it.
            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, color, outColor, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }

        // The closing segment ignores skipChance, so the road always reaches end; it also absorbs
        // whatever drift the return easing left.
        FillCapsule(lastPoint.X, lastPoint.Y, end.X, end.Y, radius, radius, color, outColor, arrayWidth, arrayHeight);
    }
    
    /// <summary>
    /// Generic copy of the Color road, filling value into outValue.
    /// </summary>
    public static void MakeRoad<T>(float sx, float sy, float ex, float ey, float radius, float skipChance, Random random, T value, T[] outValue, int arrayWidth, int arrayHeight)
    {
        var radius2 = radius * 2;

        var start = new Vector2(sx, sy);
        var end = new Vector2(ex, ey);

        var dir = end - start;
        var distance = Vector2.Distance(start, end);

        if (distance == 0)
        {
            FillCircle(start.X, start.Y, radius, value, outValue, arrayWidth, arrayHeight);
            return;
        }
        
        dir /= distance;
        var stepCount = distance / radius2;
        
        var noise16 = new float[(int)MathF.Ceiling(stepCount)];
        var noise32 = new float[(int)MathF.Ceiling(stepCount)];
        var noise64 = new float[(int)MathF.Ceiling(stepCount)];
        var noise8 = new float[(int)MathF.Ceiling(stepCount)];
        
        var perlinNoise = new PerlinNoiseHelper();
        perlinNoise.GenUniformGrid2D(noise16, 0, 0, noise16.Length, 1, 16 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise32, 0, 0, noise32.Length, 1, 32 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise64, 0, 0, noise64.Length, 1, 64 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise8, 0, 0, noise8.Length, 1, 8 / stepCount, random.Next());

        var lastPoint = start;
        var lastMove = 0f;
        for (var i = 0; i < stepCount - 1f; i++)
        {
            var move = (noise16[i] + noise32[i] * 0.5f + noise64[i] * 0.25f + noise8[i] * 2f) / 3.75f * radius2 * 2;
            var progress = i / stepCount;
            
            move -= lastMove * InterpolationHelper.QuartIn(MathHelper.Clamp((progress - 0.9f) / 0.1f, 0, 1));

            var currentPoint = lastPoint + dir * radius2 + dir.ToNormalDirection() * move;
            lastMove += move;

            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, value, outValue, arrayWidth, arrayHeight);
            
            lastPoint = currentPoint;
        }

        FillCapsule(lastPoint.X, lastPoint.Y, end.X, end.Y, radius, radius, value, outValue, arrayWidth, arrayHeight);
    }
    
    /// <summary>
    /// Callback variant: every segment, including the closing one, reports its cells to blend
    /// instead of writing to an array. Because segments share endpoints, cells around each joint
    /// can be reported twice.
    /// </summary>
    public static void MakeRoad(float sx, float sy, float ex, float ey, float radius, float skipChance, Random random, BigBlend blend, int arrayWidth, int arrayHeight)
    {
        var radius2 = radius * 2;

        var start = new Vector2(sx, sy);
        var end = new Vector2(ex, ey);

        var dir = end - start;
        var distance = Vector2.Distance(start, end);

        if (distance == 0)
        {
            FillCircle(start.X, start.Y, radius, blend, arrayWidth, arrayHeight);
            return;
        }
        
        dir /= distance;
        var stepCount = distance / radius2;
        
        var noise16 = new float[(int)MathF.Ceiling(stepCount)];
        var noise32 = new float[(int)MathF.Ceiling(stepCount)];
        var noise64 = new float[(int)MathF.Ceiling(stepCount)];
        var noise8 = new float[(int)MathF.Ceiling(stepCount)];
        
        var perlinNoise = new PerlinNoiseHelper();
        perlinNoise.GenUniformGrid2D(noise16, 0, 0, noise16.Length, 1, 16 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise32, 0, 0, noise32.Length, 1, 32 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise64, 0, 0, noise64.Length, 1, 64 / stepCount, random.Next());
        perlinNoise.GenUniformGrid2D(noise8, 0, 0, noise8.Length, 1, 8 / stepCount, random.Next());

        var lastPoint = start;
        var lastMove = 0f;
        for (var i = 0; i < stepCount - 1f; i++)
        {
            var move = (noise16[i] + noise32[i] * 0.5f + noise64[i] * 0.25f + noise8[i] * 2f) / 3.75f * radius2 * 2;
            var progress = i / stepCount;
            
            move -= lastMove * InterpolationHelper.QuartIn(MathHelper.Clamp((progress - 0.9f) / 0.1f, 0, 1));

            var currentPoint = lastPoint + dir * radius2 + dir.ToNormalDirection() * move;
            lastMove += move;

            var skip = random.NextFloat();
            
            if (skip >= skipChance)
                FillCapsule(lastPoint.X, lastPoint.Y, currentPoint.X, currentPoint.Y, radius, radius, blend, arrayWidth, arrayHeight);

            lastPoint = currentPoint;
        }

        FillCapsule(lastPoint.X, lastPoint.Y, end.X, end.Y, radius, radius, blend, arrayWidth, arrayHeight);
    }
}
