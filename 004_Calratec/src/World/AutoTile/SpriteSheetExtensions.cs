/*
 * Draws one frame of a sprite sheet at a pixel position, with the destination sized to the sheet's
 * sprite width and height and the source taken from GetFrame. DrawSingleLayer sends only the
 * colour texture through Batcher.Draw. The DrawNoOffset family also sends the normal and metal
 * maps through DrawMulti, tinted white unless a colour is given, and the HFlip versions mirror the
 * frame horizontally.
 */
using DorleZa.Shared.Graphics;
using Calratec.Graphics.Batcher;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace Calratec.World.AutoTile;

/// <summary>
/// A collection of SpriteSheet extensions for quickly drawing AutoTile frames
/// </summary>
public static class SpriteSheetExtensions
{
    /// <summary>
    /// AggressiveInlining asks the JIT to inline these one-line wrappers at each call site.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DrawSingleLayer(this SpriteSheet sprite, Batcher batch, Point position, int frame)
        => batch.Draw(sprite.Texture, new Rectangle(position.X, position.Y, sprite.SpriteWidth, sprite.SpriteHeight), sprite.GetFrame(frame), Color.White);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DrawNoOffset(this SpriteSheet sprite, Batcher batch, Point position, int frame)
        => batch.DrawMulti(sprite.Texture, sprite.NormalMap, sprite.MetalMap, new Rectangle(position.X, position.Y, sprite.SpriteWidth, sprite.SpriteHeight), sprite.GetFrame(frame), Color.White);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DrawNoOffset(this SpriteSheet sprite, Batcher batch, Point position, int frame, Color color)
        => batch.DrawMulti(sprite.Texture, sprite.NormalMap, sprite.MetalMap, new Rectangle(position.X, position.Y, sprite.SpriteWidth, sprite.SpriteHeight), sprite.GetFrame(frame), color);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DrawNoOffsetHFlip(this SpriteSheet sprite, Batcher batch, Point position, int frame)
        => batch.DrawMulti(sprite.Texture, sprite.NormalMap, sprite.MetalMap, new Rectangle(position.X, position.Y, sprite.SpriteWidth, sprite.SpriteHeight), sprite.GetFrame(frame), Color.White, SpriteEffects.FlipHorizontally);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void DrawNoOffsetHFlip(this SpriteSheet sprite, Batcher batch, Point position, int frame, Color color)
        => batch.DrawMulti(sprite.Texture, sprite.NormalMap, sprite.MetalMap, new Rectangle(position.X, position.Y, sprite.SpriteWidth, sprite.SpriteHeight), sprite.GetFrame(frame), color, SpriteEffects.FlipHorizontally);
}
