/*
 * Defines the shapes that VisualDebug stores and draws. Each shape fixes its geometry and color at
 * construction and draws itself into a SpriteBatch. The base class holds the remaining lifetime
 * and whether the shape was created during rendering.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

public abstract class VisualDebugDrawable
{
    public float LifeTime;
    /// <summary>
    /// Read once when the object is constructed, so it records whether VisualDebug was in render
    /// mode at that moment.
    /// </summary>
    public bool AddedInRendering = VisualDebug.Rendering;
    public abstract void Draw(SpriteBatch batch);
}

public class VisualDebugCircle : VisualDebugDrawable
{
    /// <summary>
    /// Loaded when the class is first used; VisualDebug also reads its SpriteWidth to turn a radius
    /// into a scale.
    /// </summary>
    public static readonly SpriteSheet CircleSprite = Content.SpriteSheet("media/sprites/tile_circle", 16, 16);

    readonly Vector2 _position;
    readonly float _scale;
    readonly Color _color;

    public VisualDebugCircle(Vector2 position, float scale = 1f, Color color = default, float lifetime = 0f)
    {
        _position = position;
        _scale = scale;
        // The default color, transparent black, is replaced by red at 70% alpha so a shape given
        // no color stays visible.
        _color = color == default ? new Color(Color.Red, 0.7f) : color;
        LifeTime = lifetime;
    }

    public override void Draw(SpriteBatch batch)
    {
        CircleSprite.DrawCentered(batch, _position, default, _color, _scale);
    }
}

public class VisualDebugCircleOutline : VisualDebugDrawable
{
    readonly Vector2 _position;
    readonly float _radius;
    readonly Color _color;
    readonly float _thickness;

    public VisualDebugCircleOutline(Vector2 position, float radius = 1f, float thickness = 1f, Color color = default,
        float lifetime = 0f)
    {
        _position = position;
        _thickness = thickness;
        _radius = radius;
        // Same default color rule as VisualDebugCircle.
        _color = color == default ? new Color(Color.Red, 0.7f) : color;
        LifeTime = lifetime;
    }

    public override void Draw(SpriteBatch batch)
    {
        // Segment count grows with the radius and is clamped: radius 10 gives 31 segments, radius
        // 1 gives 8, radius 100 gives 60.
        batch.DrawCircle(_position, _radius, MathHelper.Clamp((int)(_radius * MathF.PI), 8, 60), _color, _thickness);
    }
}

public class VisualDebugLine : VisualDebugDrawable
{
    readonly Vector2 _start;
    readonly Vector2 _end;
    readonly Color _color;
    readonly float _thickness;

    public VisualDebugLine(Vector2 start, Vector2 end, Color color, float thickness, float lifetime = 0f)
    {
        _start = start;
        _end = end;
        _color = color;
        _thickness = thickness;
        LifeTime = lifetime;
    }

    public override void Draw(SpriteBatch batch)
    {
        PrimitiveRenderer.DrawLine(batch, _start, _end, _color, _thickness);
    }
}

public class VisualDebugPolygon : VisualDebugDrawable
{
    /// <summary>
    /// Holds the caller's list, so later changes to it show up in later draws.
    /// </summary>
    readonly IReadOnlyList<Vector2> _points;
    readonly Vector2 _offset;
    readonly Color _color;
    readonly float _thickness;
    readonly bool _closed;

    public VisualDebugPolygon(Vector2 offset, IReadOnlyList<Vector2> points, Color color, float thickness, bool closed,
        float lifetime = 0f)
    {
        _offset = offset;
        _color = color;
        _thickness = thickness;
        _closed = closed;
        _points = points;
        LifeTime = lifetime;
    }

    public override void Draw(SpriteBatch batch)
    {
        if (_closed)
            batch.DrawPolygon(_offset, _points, _color, _thickness);
        else
            batch.DrawLines(_offset, _points, _color, _thickness);
    }
}
