/*
 * Wraps a SpriteBatch so every draw is shifted by a current integer offset, Origin, which callers
 * push and pop like a transform stack. SetOrigin and MoveOrigin save the old offset on a stack
 * before changing it, and PopOrigin restores it. MoveOriginNoStack shifts the offset without
 * saving it, so it has no matching pop. Reset swaps the wrapped batch and clears the stack but
 * leaves Origin as it is. Each Draw and DrawString overload adds Origin to its position or
 * destination and then forwards to the wrapped batch.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Graphics;

public class CustomSpriteBatch {
    public SpriteBatch Batch = null;
    public Color Color = Color.White;
    public Point Origin;
    /// <summary>
    /// Saved origins, one pushed by each SetOrigin or MoveOrigin and taken by each PopOrigin;
    /// Stack.Pop throws InvalidOperationException if it is empty.
    /// </summary>
    private readonly Stack<Point> _originStack = new();

    /// <summary>
    /// Returns this so calls can be chained; Origin keeps whatever value it had.
    /// </summary>
    public CustomSpriteBatch Reset(SpriteBatch batch) {
        Batch = batch;
        _originStack.Clear();

        return this;
    }

    public void SetOrigin(int ox, int oy) => SetOrigin(new Point(ox, oy));

    public void SetOrigin(Point vector) {
        _originStack.Push(Origin);
        Origin = vector;
    }

    public void PopOrigin() {
        Origin = _originStack.Pop();
    }

    public void MoveOrigin(int x, int y) => MoveOrigin(new Point(x, y));

    public void MoveOriginNoStack(int v1, int v2) => MoveOriginNoStack(new Point(v1, v2));

    /// <summary>
    /// Nothing is pushed here, so the shift is undone by moving by the negated vector rather than
    /// by PopOrigin.
    /// </summary>
    public void MoveOriginNoStack(Point vector) {
        Origin += vector;
    }

    /// <summary>
    /// With Origin (10,5), MoveOrigin(3,2) pushes (10,5) and sets Origin to (13,7); PopOrigin then
    /// restores (10,5).
    /// </summary>
    public void MoveOrigin(Point vector) => SetOrigin(Origin + vector);

    public void DrawString(SpriteFont font, string text, Point position, Color color)
        => Batch.DrawString(font, text, (Origin + position).ToVector2(), color);

    public void Draw(Texture2D texture, Rectangle dest, Rectangle source, Color color) {
        // Rectangle is a struct passed by value, so Offset changes only this local copy and not
        // the caller's rectangle.
        dest.Offset(Origin);
        Batch.Draw(texture, dest, source, color);
    }

    public void Draw(Texture2D texture, Rectangle dest, Color color) {
        dest.Offset(Origin);
        Batch.Draw(texture, dest, color);
    }

    public void Draw(Texture2D texture, Vector2 position, Rectangle source, Color color) {
        // Vector2 and Point are different types, so the components are added one by one.
        position.X += Origin.X;
        position.Y += Origin.Y;
        Batch.Draw(texture, position, source, color);
    }

    public void Draw(Texture2D texture, Vector2 position, Color color) {
        position.X += Origin.X;
        position.Y += Origin.Y;
        Batch.Draw(texture, position, color);
    }

    public void Draw(Texture2D texture, Vector2 position, Rectangle rectangle, Color color, float rotation, Vector2 origin, float scale) {
        position.X += Origin.X;
        position.Y += Origin.Y;
        Batch.Draw(texture, position, rectangle, color, rotation, origin, scale, SpriteEffects.None, 0.0f);
    }

    public void Draw(Texture2D texture, Vector2 position, Rectangle source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) {
        position.X += Origin.X;
        position.Y += Origin.Y;
        Batch.Draw(texture, position, source, color, rotation, origin, scale, effects, layerDepth);
    }
}
