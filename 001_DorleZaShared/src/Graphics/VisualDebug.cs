/*
 * Collects debug shapes from anywhere in the game and draws them each frame until their lifetime
 * runs out. NewUpdate marks the start of an update, NewRender switches later additions to render
 * time, and Draw renders every entry and subtracts the elapsed seconds from its LifeTime. A frame
 * counter lets Draw tell whether an update ran since the previous draw. With it, shapes added
 * during rendering can be dropped when several draws happen within one update. Every access to the
 * list takes a lock on it, so shapes can be added from other threads.
 */
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

public static class VisualDebug
{
    /// <summary>
    /// Guarded by a lock on itself in every method here.
    /// </summary>
    static readonly List<VisualDebugDrawable> DrawableList = new();
    /// <summary>
    /// Compared with _frameCounter in Draw to tell whether NewUpdate ran since the last draw.
    /// </summary>
    static int _previousFrameCounter;
    static int _frameCounter;
    public static bool Rendering;

    /// <summary>
    /// Reset previous rendering state.
    /// </summary>
    public static void NewUpdate()
    {
        _frameCounter++;
        Rendering = false;
        // A shape added during an update with lifeTime 0 is drawn, falls below zero in Draw, and
        // is removed here at the next update.
        lock (DrawableList)
        {
            //remove previous drawables just as a precaution
            DrawableList.RemoveAll(drawable => drawable.LifeTime < 0);
        }
    }

    /// <summary>
    /// Any additions to debug stuff from now on are considered as render space additions. 
    /// </summary>
    public static void NewRender()
    {
        Rendering = true;
    }

    public static void Draw(GameTime gametime, SpriteBatch batch)
    {
        lock (DrawableList)
        {
            foreach (var drawable in DrawableList)
            {
                drawable.Draw(batch);
                // Lifetime counts down by game seconds per draw; at 60 draws per second a shape
                // with lifeTime 1 lasts about 60 draws.
                drawable.LifeTime -= (float)gametime.ElapsedGameTime.TotalSeconds;
            }

            //render can also be called multiple times per update, so we check if update happened.
            bool update = _previousFrameCounter != _frameCounter;
            // On the first draw after an update nothing is removed, so every render-time shape is
            // drawn at least once.
            if (update)
            {
                _previousFrameCounter = _frameCounter;
            }
            else
            {
                //remove previous frame render drawables 
                DrawableList.RemoveAll(drawable => drawable.LifeTime <= 0 && drawable.AddedInRendering);
            }
        }
    }

    public static void Circle(Vector2 position, float radius, float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            // The sprite is scaled so its half-width matches the radius; if SpriteWidth is 16, a
            // radius of 16 gives scale 2.
            DrawableList.Add(new VisualDebugCircle(position, radius / (VisualDebugCircle.CircleSprite.SpriteWidth / 2f),
                lifetime: lifeTime));
        }
    }

    public static void Circle(Vector2 position, float radius, Color color, float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            DrawableList.Add(new VisualDebugCircle(position, radius / (VisualDebugCircle.CircleSprite.SpriteWidth / 2f),
                color, lifeTime));
        }
    }

    public static void CircleOutline(Vector2 position, float radius, float thickness = 1f, Color color = default,
        float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            DrawableList.Add(new VisualDebugCircleOutline(position, radius, thickness, color, lifeTime));
        }
    }

    public static void Line(Vector2 start, Vector2 end, Color color, float thickness = 1f, float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            DrawableList.Add(new VisualDebugLine(start, end, color, thickness, lifeTime));
        }
    }

    public static void Line(Vector3 start, Vector3 end, Color color, float thickness = 1f, float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            // The 3D points are converted to screen space once, when the line is added.
            DrawableList.Add(new VisualDebugLine(start.ToScreenSpace(), end.ToScreenSpace(), color, thickness,
                lifeTime));
        }
    }

    public static void Lines(Vector2 offset, IReadOnlyList<Vector2> points, Color color, float thickness = 1f,
        float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            // Open polyline: false makes the drawable use DrawLines, so the last point is not
            // joined to the first.
            DrawableList.Add(new VisualDebugPolygon(offset, points, color, thickness, false, lifeTime));
        }
    }

    public static void Polygon(Vector2 offset, IReadOnlyList<Vector2> points, Color color, float thickness = 1f,
        float lifeTime = 0f)
    {
        lock (DrawableList)
        {
            // Closed shape: true makes the drawable use DrawPolygon instead of DrawLines.
            DrawableList.Add(new VisualDebugPolygon(offset, points, color, thickness, true, lifeTime));
        }
    }

    public static void Custom(VisualDebugDrawable drawable, float lifeTime)
    {
        // Overwrites any lifetime the drawable already had; the overload without lifeTime keeps
        // it.
        drawable.LifeTime = lifeTime;
        lock (DrawableList)
        {
            DrawableList.Add(drawable);
        }
    }

    public static void Custom(VisualDebugDrawable drawable)
    {
        lock (DrawableList)
        {
            DrawableList.Add(drawable);
        }
    }

    public static void Rectangle(Vector2 start, Vector2 end, Color color, float thickness = 1f, float lifeTime = 0f)
    {
        // start and end are opposite corners; two edges meet at each of them, giving the four
        // sides.
        Line(start, new Vector2(end.X, start.Y), color, thickness, lifeTime);
        Line(start, new Vector2(start.X, end.Y), color, thickness, lifeTime);
        Line(end, new Vector2(end.X, start.Y), color, thickness, lifeTime);
        Line(end, new Vector2(start.X, end.Y), color, thickness, lifeTime);
    }

    public static void Rectangle(RectangleF rect, Color color, float thickness = 1f, float lifeTime = 0f)
    {
        var start = rect.TopLeft;
        var end = rect.BottomRight;
        Line(start, new Vector2(end.X, start.Y), color, thickness, lifeTime);
        Line(start, new Vector2(start.X, end.Y), color, thickness, lifeTime);
        Line(end, new Vector2(end.X, start.Y), color, thickness, lifeTime);
        Line(end, new Vector2(start.X, end.Y), color, thickness, lifeTime);
    }
}
