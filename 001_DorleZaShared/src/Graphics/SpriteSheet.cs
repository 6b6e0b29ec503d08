/*
 * Slices one texture into a grid of equal-sized frames, numbered row by row from the top left, and
 * draws chosen frames through an XNA-style SpriteBatch or the program's CustomSpriteBatch. The
 * constructors store the colour texture along with the normal and metal textures and derive
 * RowCount and ColumnCount from the sprite size. GetFrame turns a frame number into the pixel
 * source rectangle that each draw taking a frame number relies on, and GetVectorFrame gives the
 * same cell in 0–1 texture coordinates. The draw overloads differ in how they place the sprite: by
 * corner or centre, with or without Offset, scaled, rotated, flipped, stretched, tiled by
 * DrawRepeatedX/Y, or assembled into a nine-frame box by DrawBox.
 */
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Runtime.CompilerServices;

namespace DorleZa.Shared.Graphics
{
    /// <summary>
    /// A sprite sheet containing multiple animation frames.
    /// </summary>
    [DuplicatesOk]
    public sealed class SpriteSheet
    { 
        /// <summary>
        /// The texture.
        /// </summary>
        public Texture2D Texture, NormalMap, MetalMap;

        /// <summary>
        /// The width of each sprite.
        /// </summary>
        public int SpriteWidth;

        /// <summary>
        /// The height of each sprite.
        /// </summary>
        public int SpriteHeight;

        /// <summary>
        /// The row count of the sprite sheet.
        /// </summary>
        public int RowCount;

        /// <summary>
        /// The column count of the sprite sheet.
        /// </summary>
        public int ColumnCount;

        /// <summary>
        /// Pixel shift added to the draw position. DrawRotation and the scaled DrawCentered
        /// multiply it by the scale first, while DrawNoOffset, the centre-origin
        /// DrawCenteredRotation overloads and DrawCentered with a colour and a scale leave it out.
        /// </summary>
        public Vector2 Offset = Vector2.Zero;

        /// <summary>
        /// Creates a new sprite sheet from a texture and sprite width/height.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="spriteWidth">The width of each sprite.</param>
        /// <param name="spriteHeight">The height of each sprite.</param>
        public SpriteSheet(Texture2D texture, Texture2D normal, Texture2D metal, int spriteWidth, int spriteHeight, Vector2 offset = default)
        {
            // Texture and the sprite size must be assigned before CalculateRowCount runs, because
            // that method divides Texture's size by them.
            Texture = texture;
            NormalMap = normal;
            MetalMap = metal;
            SpriteWidth = spriteWidth;
            SpriteHeight = spriteHeight;
            Offset = offset;
            // RowCount and ColumnCount are derived here rather than passed in. For example, a
            // 64x32 texture with 16x16 sprites gives 4 columns and 2 rows.
            CalculateRowCount();
        }

        /// <summary>
        /// Creates a new sprite sheet from a texture and sprite width/height.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="spriteWidth">The width of each sprite.</param>
        /// <param name="spriteHeight">The height of each sprite.</param>
        public SpriteSheet(Texture2D texture, Texture2D normal, Texture2D metal, int spriteWidth, int spriteHeight, float xOffset, float yOffset) : this(texture, normal, metal, spriteWidth, spriteHeight, new(xOffset, yOffset))
        {
        }

        /// <summary>
        /// Creates a new sprite sheet based on one single texture.
        /// </summary>
        /// <param name="texture">The texture.</param>
        public SpriteSheet(Texture2D texture, Texture2D normal, Texture2D metal)
        {
            // The whole texture becomes a single frame, so texture must be non-null because its
            // Width and Height are read. Offset keeps its field default of zero.
            Texture = texture;
            NormalMap = normal;
            MetalMap = metal;
            SpriteWidth = texture.Width;
            SpriteHeight = texture.Height;
            
            RowCount = 1;
            ColumnCount = 1;
        }

        /// <summary>
        /// Resets the sheet in place to one whole-texture frame, like the single-texture
        /// constructor. Offset is left as it was, so an existing shift still applies to later
        /// draws.
        /// </summary>
        public void SetSingleFrame(Texture2D texture, Texture2D normal, Texture2D metal)
        {
            Texture = texture;
            NormalMap = normal;
            MetalMap = metal;
            SpriteWidth = texture.Width;
            SpriteHeight = texture.Height;

            RowCount = 1;
            ColumnCount = 1;
        }

        /// <summary>
        /// Calculates the amount of rows in the texture.
        /// </summary>
        public void CalculateRowCount()
        {
            // Integer division drops any partial row or column at the texture edge. Math.Max keeps
            // both counts at least 1, so a sprite larger than the texture still yields one cell,
            // and GetFrame's modulo and division by ColumnCount never divide by zero. SpriteWidth
            // and SpriteHeight themselves must be non-zero.
            RowCount = Math.Max(1, Texture.Height / SpriteHeight);
            ColumnCount = Math.Max(1, Texture.Width / SpriteWidth);
        }

        /// <summary>
        /// Gets a frame by index.
        /// </summary>
        /// <param name="frame">The frame index.</param>
        public Rectangle GetFrame(int frame)
        {
            // Frames run left to right, then wrap to the next row. With ColumnCount 4 and 16x16
            // sprites, frame 5 gives column 5 % 4 = 1 and row 5 / 4 = 1, so the rectangle is (16,
            // 16, 16, 16). Indices past the last row are not clamped.
            return new Rectangle((frame % ColumnCount) * SpriteWidth, (frame / ColumnCount) * SpriteHeight, SpriteWidth, SpriteHeight);
        }

        /// <summary>
        /// Returns the frame as normalised coordinates (u, v, width, height) for shader sampling.
        /// With 16x16 sprites on a 64x32 texture, one cell is 0.25 by 0.5, so frame 5 gives (0.25,
        /// 0.5, 0.25, 0.5).
        /// </summary>
        public Vector4 GetVectorFrame(int frame)
        {
            var x = (float)SpriteWidth / Texture.Width;
            var y = (float)SpriteHeight / Texture.Height;

            return new Vector4((frame % ColumnCount) * x, (frame / ColumnCount) * y, x, y);
        }

        /// <summary>
        /// Same as the single-argument version, except that direction first shifts the frame down
        /// by whole rows through GetRotatedFrame.
        /// </summary>
        public Vector4 GetVectorFrame(int frame, float direction)
        {
            frame = GetRotatedFrame(frame, direction);

            var x = (float)SpriteWidth / Texture.Width;
            var y = (float)SpriteHeight / Texture.Height;

            return new Vector4((frame % ColumnCount) * x, (frame / ColumnCount) * y, x, y);
        }

        /// <summary>
        /// Rounds direction to the nearest whole number by adding 0.5 and truncating, wraps it with
        /// % 4, and adds that many rows of ColumnCount frames. With ColumnCount 4, direction 2.6
        /// gives (int)3.1 = 3, so frame 1 becomes 1 + 12 = 13. Direction 3.7 gives 4 % 4 = 0 and
        /// keeps row 0. C#'s % keeps the sign, so direction -1.7 gives -1 and moves one row back.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int GetRotatedFrame(int frame, float direction) { return frame + ((int)(direction + 0.5f) % 4 * ColumnCount); }


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void Draw(SpriteBatch batch, Vector2 position, int frame)
        {
            // The sprite is drawn at its natural size, with Offset added to the top-left position.
            batch.Draw(
                Texture, // texture
                position + Offset, // position
                GetFrame(frame), // source rectangle
                Color.White);
        }


        /// <summary>
        /// Draws the same frame from one of three textures, chosen by the effect's Suffix. The
        /// source rectangle still comes from the colour texture's grid, so the normal and metal
        /// maps are sampled at the same pixel cell as Texture.
        /// </summary>
        public void Draw(SpriteBatch batch, Vector2 position, int frame, TileEffectEnum tileEffect)
        {
            // "_n" selects NormalMap, "_m" selects MetalMap, and any other suffix falls back to
            // the colour Texture.
            var texture = tileEffect.Suffix switch
            {
                "_n" => NormalMap,
                "_m" => MetalMap,
                _ => Texture
            };

            batch.Draw(
                texture, // texture
                position + Offset, // position
                GetFrame(frame), // source rectangle
                Color.White);
        }
        


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void DrawNoOffset(SpriteBatch batch, Point position, int frame)
        {
            // A destination rectangle is used instead of a position plus Offset, so Offset is
            // ignored and the sprite covers exactly SpriteWidth by SpriteHeight pixels at the
            // given point.
            batch.Draw(
                Texture, // texture
                new Rectangle(position.X, position.Y, SpriteWidth, SpriteHeight), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }
        
        
        /// <summary>
        /// Combines the suffix-based texture choice with the offset-free destination rectangle.
        /// </summary>
        public void DrawNoOffset(SpriteBatch batch, Point position, int frame, TileEffectEnum tileEffect)
        {
            var texture = tileEffect.Suffix switch
            {
                "_n" => NormalMap,
                "_m" => MetalMap,
                _ => Texture
            };
            
            batch.Draw(
                texture, // texture
                new Rectangle(position.X, position.Y, SpriteWidth, SpriteHeight), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }

        /// <summary>
        /// Mirrors the frame left to right inside its own destination rectangle. Rotation is 0 and
        /// the origin is default, so the rectangle does not move.
        /// </summary>
        public void DrawNoOffsetHFlip(SpriteBatch batch, Point position, int frame)
        {
            batch.Draw(
                Texture, // texture
                new Rectangle(position.X, position.Y, SpriteWidth, SpriteHeight), // destination
                GetFrame(frame), // source rectangle
                Color.White, 0, default, SpriteEffects.FlipHorizontally, 0);
        }
        
        /// <summary>
        /// Flipped draw that also picks the normal, metal or colour texture from the effect's
        /// Suffix.
        /// </summary>
        public void DrawNoOffsetHFlip(SpriteBatch batch, Point position, int frame, TileEffectEnum tileEffect)
        {
            var texture = tileEffect.Suffix switch
            {
                "_n" => NormalMap,
                "_m" => MetalMap,
                _ => Texture
            };
            
            batch.Draw(
                texture, // texture
                new Rectangle(position.X, position.Y, SpriteWidth, SpriteHeight), // destination
                GetFrame(frame), // source rectangle
                Color.White, 0, default, SpriteEffects.FlipHorizontally, 0);
        }


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void Draw(SpriteBatch batch, Vector2 position, int frame, float scale, float xRepeat = 1, float yRepeat = 1)
        {
            // The destination size is SpriteWidth × scale × xRepeat, but the source is still one
            // frame, so SpriteBatch stretches that frame rather than tiling it. For example, a
            // 16-pixel frame with scale 2 and xRepeat 3 is stretched to 96 pixels. The position is
            // truncated after Offset is added.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)(SpriteWidth * scale * xRepeat), (int)(SpriteHeight * scale * yRepeat)), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }


        public void Draw(SpriteBatch batch, Vector2 position, int frame, Color color, Vector2 scale, float xRepeat = 1, float yRepeat = 1)
        {
            // Like the float-scale overload, but each axis has its own scale factor, and the
            // colour tints the sprite.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)(SpriteWidth * scale.X * xRepeat), (int)(SpriteHeight * scale.Y * yRepeat)), // destination
                GetFrame(frame), // source rectangle
                color);
        }


        /// <summary>
        /// An explicit source rectangle replaces the frame lookup. The destination size is still
        /// computed from SpriteWidth and SpriteHeight, not from the rectangle's size.
        /// </summary>
        public void Draw(SpriteBatch batch, Vector2 position, Rectangle sourceRectangle, Color color, Vector2 scale, float xRepeat = 1, float yRepeat = 1)
        {
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), 
                    (int)(SpriteWidth * scale.X * xRepeat), (int)(SpriteHeight * scale.Y * yRepeat)), // destination
                sourceRectangle, // source rectangle
                color);
        }


        /// <summary>
        /// Looks up the frame rectangle and delegates to the rectangle-based vertical tiler.
        /// </summary>
        public void DrawRepeatedY(SpriteBatch batch, Vector2 position, int frame, Color color, Vector2 scale, float yRepeat = 1)
        {
            DrawRepeatedY(batch, position, GetFrame(frame), color, scale, yRepeat);
        }


        public void DrawRepeatedY(SpriteBatch batch, Vector2 position, Rectangle r, Color color, Vector2 scale, float yRepeat = 1)
        {
            // Each tile is one sprite scaled by scale. The width on the non-repeated axis is
            // rounded, while the height is truncated.
            Rectangle rectangle = new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)MathF.Round(SpriteWidth * scale.X), (int)(SpriteHeight * scale.Y)); // destination

            int i;
            // Draws every whole tile except the last one. Tiles are stepped by r.Height × scale.Y,
            // while each tile's height comes from SpriteHeight, so tiles meet edge to edge when r
            // is one full sprite tall.
            for (i = 0; i + 1 < yRepeat; i++)
            {
                rectangle.Y = (int)(position.Y + Offset.Y + r.Height * i * scale.Y);
                batch.Draw(
                    Texture, // texture
                    rectangle, // destination
                    r, // source rectangle
                    color);
            }

            // Draws the final tile, cropped to whatever fraction remains. For yRepeat 2.5, the
            // loop draws tiles 0 and 1 and leaves 0.5, so this tile is half height and samples
            // ceil(r.Height × 0.5) source rows. A whole yRepeat such as 2 also ends here, with a
            // factor of 1. A yRepeat of 0 or less draws nothing.
            if (yRepeat - i > 0)
            {
                rectangle.Y = (int)(position.Y + Offset.Y + r.Height * i * scale.Y);
                rectangle.Height = (int)(rectangle.Height * (yRepeat - i));
                // r is a struct passed by value, so shrinking its Height here does not change the
                // caller's rectangle.
                r.Height = (int)MathF.Ceiling(r.Height * (yRepeat - i));

                batch.Draw(
                    Texture, // texture
                    rectangle, // destination
                    r, // source rectangle
                    color);
            }
        }


        /// <summary>
        /// Looks up the frame rectangle and delegates to the rectangle-based horizontal tiler.
        /// </summary>
        public void DrawRepeatedX(SpriteBatch batch, Vector2 position, int frame, Color color, Vector2 scale, float xRepeat = 1)
        {
            DrawRepeatedX(batch, position, GetFrame(frame), color, scale, xRepeat);
        }


        public void DrawRepeatedX(SpriteBatch batch, Vector2 position, Rectangle r, Color color, Vector2 scale, float xRepeat = 1)
        {
            // Mirror of the vertical tiler. Here the height on the non-repeated axis is rounded
            // and the width is truncated.
            Rectangle rectangle = new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)(SpriteWidth * scale.X), (int)MathF.Round(SpriteHeight * scale.Y)); // destination

            int i;
            // Full-width tiles are stepped by r.Width × scale.X. The last tile is always left to
            // the cropping branch below.
            for (i = 0; i + 1 < xRepeat; i++)
            {
                rectangle.X = (int)(position.X + Offset.X + r.Width * i * scale.X);
                batch.Draw(
                    Texture, // texture
                    rectangle, // destination
                    r, // source rectangle
                    color);
            }

            // Crops the last tile to the remaining fraction. For xRepeat 3.25, three full tiles
            // are drawn, then one quarter-width tile sampling ceil(r.Width × 0.25) source columns.
            if (xRepeat - i > 0)
            {
                rectangle.X = (int)(position.X + Offset.X + r.Width * i * scale.X);

                rectangle.Width = (int)(rectangle.Width * (xRepeat - i));
                r.Width = (int)MathF.Ceiling(r.Width * (xRepeat - i));

                batch.Draw(
                    Texture, // texture
                    rectangle, // destination
                    r, // source rectangle
                    color);
            }
        }


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void DrawRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, Vector2 origin, float scale = 1)
        {
            // Offset is multiplied by scale, so the shift grows with the sprite. The origin is in
            // source-frame pixels and acts as the pivot for rotation and scaling.
            batch.Draw(
                Texture, // texture
                position + Offset * scale, // position
                GetFrame(frame), // source rectangle
                Color.White, rotation, origin, scale, default, 0);
        }


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void DrawRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, Vector2 origin, Vector2 scale, Color color)
        {
            // Same as above with a per-axis scale and a tint. Offset is multiplied component-wise
            // by the scale vector.
            batch.Draw(
                Texture, // texture
                position + Offset * scale, // position
                GetFrame(frame), // source rectangle
                color, rotation, origin, scale, default, 0);
        }


        public void Draw(SpriteBatch batch, Vector2 position, int frame, Color color, float scale = 1f, float xRepeat = 1, float yRepeat = 1)
        {
            // Tinted version of the stretching Draw. The frame is stretched over SpriteWidth ×
            // scale × xRepeat by SpriteHeight × scale × yRepeat pixels.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)(SpriteWidth * scale * xRepeat), (int)(SpriteHeight * scale * yRepeat)), // destination
                GetFrame(frame), // source rectangle
                color);
        }
        

        public void Draw(CustomSpriteBatch batch, Vector2 position, int frame, float scale = 1f, float xRepeat = 1, float yRepeat = 1)
        {
            // The extra 0.001 pushes a product that float rounding leaves just below a whole
            // number, such as 47.9999, up to 48 before the int cast truncates it.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X + Offset.X), (int)(position.Y + Offset.Y), (int)(SpriteWidth * scale * xRepeat + 0.001), (int)(SpriteHeight * scale * yRepeat + 0.001)), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }
        
        public void Draw(CustomSpriteBatch batch, Point position, int frame, float scale = 1f, float xRepeat = 1, float yRepeat = 1)
        {
            // Point overload: only Offset is truncated, then added to the integer position.
            batch.Draw(
                Texture, // texture
                new Rectangle(position.X + (int)Offset.X, position.Y + (int)Offset.Y, (int)(SpriteWidth * scale * xRepeat + 0.001), (int)(SpriteHeight * scale * yRepeat + 0.001)), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }


        /// <summary>
        /// Draws a nine-frame box from (0, 0). Frames 0, 2, 6 and 8 are fixed-size corners, frames
        /// 1 and 7 are the top and bottom edges stretched across, frames 3 and 5 are the side edges
        /// stretched down, and frame 4 is the centre stretched in both directions.
        /// </summary>
        public void DrawBox(SpriteBatch batch, float width, float height, float scale = 1f)
        {
            float fullspriteWidth = SpriteWidth * scale;
            float fullspriteHeight = SpriteHeight * scale;

            // The box width measured in scaled sprites. For SpriteWidth 8, scale 2 and width 100,
            // this gives 100 / 16 = 6.25.
            float xRepeat = width / fullspriteWidth;
            float yRepeat = height / fullspriteHeight;

            Draw(batch, new Vector2(0, 0), 0, scale, 1, 1);
            // Subtracting 2 leaves room for the two corners. In the example above, the top edge
            // starts at 16 and spans 8 × 2 × 4.25 = 68 pixels, ending at 84, where the right
            // corner (width − 16) begins.
            Draw(batch, new Vector2(fullspriteWidth, 0), 1, scale, xRepeat - 2, 1);
            Draw(batch, new Vector2(width - fullspriteWidth, 0), 2, scale);

            Draw(batch, new Vector2(0, fullspriteHeight), 3, scale, 1, yRepeat - 2);
            Draw(batch, new Vector2(fullspriteWidth, fullspriteHeight), 4, scale, xRepeat - 2, yRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, fullspriteHeight), 5, scale, 1, yRepeat - 2);

            Draw(batch, new Vector2(0, height - fullspriteHeight), 6, scale);
            Draw(batch, new Vector2(fullspriteWidth, height - fullspriteHeight), 7, scale, xRepeat - 2, 1);
            Draw(batch, new Vector2(width - fullspriteWidth, height - fullspriteHeight), 8, scale);
        }
        
        /// <summary>
        /// CustomSpriteBatch version of the nine-frame box. Each piece goes through the overload
        /// that adds 0.001 before truncating its size.
        /// </summary>
        public void DrawBox(CustomSpriteBatch batch, int width, int height, float scale = 1f)
        {
            float fullspriteWidth = SpriteWidth * scale;
            float fullspriteHeight = SpriteHeight * scale;

            float xRepeat = width / fullspriteWidth;
            float yRepeat = height / fullspriteHeight;

            Draw(batch, new Vector2(0, 0), 0, scale);
            Draw(batch, new Vector2(fullspriteWidth, 0), 1, scale, xRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, 0), 2, scale);

            Draw(batch, new Vector2(0, fullspriteHeight), 3, scale, 1, yRepeat - 2);
            Draw(batch, new Vector2(fullspriteWidth, fullspriteHeight), 4, scale, xRepeat - 2, yRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, fullspriteHeight), 5, scale, 1, yRepeat - 2);

            Draw(batch, new Vector2(0, height - fullspriteHeight), 6, scale);
            Draw(batch, new Vector2(fullspriteWidth, height - fullspriteHeight), 7, scale, xRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, height - fullspriteHeight), 8, scale);
        }
        
        /// <summary>
        /// Tinted nine-frame box. The colour is passed to every piece, through the Color-taking
        /// CustomSpriteBatch overload that truncates position and Offset separately.
        /// </summary>
        public void DrawBox(CustomSpriteBatch batch, int width, int height, Color color, float scale = 1f)
        {
            float fullspriteWidth = SpriteWidth * scale;
            float fullspriteHeight = SpriteHeight * scale;

            float xRepeat = width / fullspriteWidth;
            float yRepeat = height / fullspriteHeight;

            Draw(batch, new Vector2(0, 0), 0, color, scale);
            Draw(batch, new Vector2(fullspriteWidth, 0), 1, color,  scale, xRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, 0), 2, color, scale);

            Draw(batch, new Vector2(0, fullspriteHeight), 3, color, scale, 1, yRepeat - 2);
            Draw(batch, new Vector2(fullspriteWidth, fullspriteHeight), 4, color, scale, xRepeat - 2, yRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, fullspriteHeight), 5, color, scale, 1, yRepeat - 2);

            Draw(batch, new Vector2(0, height - fullspriteHeight), 6, color, scale);
            Draw(batch, new Vector2(fullspriteWidth, height - fullspriteHeight), 7, color, scale, xRepeat - 2);
            Draw(batch, new Vector2(width - fullspriteWidth, height - fullspriteHeight), 8, color, scale);
        }
        
        /// <summary>
        /// The integer scale converts to float, and the call goes to the width/height DrawBox.
        /// </summary>
        public void DrawBox(CustomSpriteBatch batch, Point size, int scale = 1)
        {
            DrawBox(batch, size.X, size.Y, scale);
        }
        
        /// <summary>
        /// The box is always drawn from (0, 0), so it is placed by calling MoveOrigin with the
        /// offset before drawing and with the negated offset after, bracketing the nested DrawBox.
        /// </summary>
        public void DrawBox(CustomSpriteBatch batch, int xOffset, int yOffset, int width, int height, int scale = 1)
        {
            batch.MoveOrigin(xOffset, yOffset);
            DrawBox(batch, width, height, scale);
            batch.MoveOrigin(-xOffset, -yOffset);
        }
        
        /// <summary>
        /// Same bracketing as above, with the position and size truncated to integers first.
        /// </summary>
        public void DrawBox(CustomSpriteBatch batch, Vector2 pos, Vector2 size, float scale = 1)
        {
            batch.MoveOrigin((int)pos.X, (int)pos.Y);
            DrawBox(batch, (int)size.X, (int)size.Y, scale);
            batch.MoveOrigin(-(int)pos.X, -(int)pos.Y);
        }


        public void DrawCenteredRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, Vector2 origin, Vector2 offset)
        {
            // Subtracts half the sprite size so that position, plus Offset and the extra offset,
            // marks the sprite's centre. For a 32x16 sprite at (100, 50) with both offsets zero,
            // the corner lands at (84, 42). Rotation then pivots around the given origin.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X + offset.X, position.Y - SpriteHeight / 2f + Offset.Y + offset.Y), // position
                GetFrame(frame), // source rectangle
                Color.White, rotation, origin, 1, default, 0);
        }


        /// <summary>
        /// Draws a sprite.
        /// </summary>
        /// <param name="batch">The sprite batch.</param>
        /// <param name="position">The position.</param>
        /// <param name="frame">The frame.</param>
        public void DrawCenteredRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, Vector2 origin, Vector2 offset, Vector2 scale)
        {
            // Same centring as the overload above, with a per-axis scale applied around the
            // origin.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X + offset.X, position.Y - SpriteHeight / 2f + Offset.Y + offset.Y), // position
                GetFrame(frame), // source rectangle
                Color.White, rotation, origin, scale, default, 0);
        }


        public void DrawCentered(CustomSpriteBatch batch, Vector2 position, int frame, float scale = 1f, float xRepeat = 1, float yRepeat = 1)
        {
            // Offset is multiplied by scale along with the half size. For SpriteWidth 16, Offset.X
            // 2 and scale 2, the left edge is position.X − (8 − 2) × 2 = position.X − 12. Centring
            // uses one sprite's size, so extra width from xRepeat extends only to the right.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X - (SpriteWidth / 2f - Offset.X) * scale), (int)(position.Y - (SpriteHeight / 2f - Offset.Y) * scale), (int)(SpriteWidth * scale * xRepeat), (int)(SpriteHeight * scale * yRepeat)), // destination
                GetFrame(frame), // source rectangle
                Color.White);
        }


        public void DrawCenteredRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, Color color)
        {
            // The origin is set to the frame's centre, so position is where the centre lands and
            // the sprite rotates about it. Offset is not applied.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X, position.Y), // position
                GetFrame(frame), // source rectangle
                color, rotation, new(SpriteWidth / 2f, SpriteHeight / 2f), 1, default, 0);
        }
        
        
        public void DrawCenteredRotation(SpriteBatch batch, Vector2 position, int frame, float rotation, float scale, Color color, SpriteEffects spriteEffects = default)
        {
            // Centre-origin draw that also scales about the centre and can flip the sprite through
            // spriteEffects.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X, position.Y), // position
                GetFrame(frame), // source rectangle
                color, rotation, new(SpriteWidth / 2f, SpriteHeight / 2f), scale, spriteEffects, 0);
        }


        /// <summary>
        /// Untinted shortcut that passes Color.White to the tinted centred draw.
        /// </summary>
        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame)
        {
            DrawCentered(batch, position, frame, Color.White);
        }


        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, Color color)
        {
            // Moves the top-left corner back by half the sprite size, then adds Offset, at natural
            // size.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X, position.Y - SpriteHeight / 2f + Offset.Y), // position
                GetFrame(frame), // source rectangle
                color);
        }
        
        /// <summary>
        /// Untinted shortcut for the height-lifted centred draw.
        /// </summary>
        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, float z)
        {
            DrawCentered(batch, position, frame, z, Color.White);
        }


        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, float z, Color color)
        {
            // Subtracting z raises the sprite on screen, since screen Y grows downward. For
            // example, z 10 draws the sprite 10 pixels higher.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X, position.Y - SpriteHeight / 2f + Offset.Y - z), // position
                GetFrame(frame), // source rectangle
                color);
        }
        
        
        public void DrawCentered(CustomSpriteBatch batch, Vector2 position, int frame, float z, Color color)
        {
            // Same height-lifted centring as the SpriteBatch overload, but drawn through
            // CustomSpriteBatch.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X, position.Y - SpriteHeight / 2f + Offset.Y - z), // position
                GetFrame(frame), // source rectangle
                color);
        }
        
        public void Draw(CustomSpriteBatch batch, Vector2 position, int frame, float z, Color color)
        {
            // Corner-placed version of the height-lifted draw: Offset is added and z is subtracted
            // from Y, without centring.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X + Offset.X, position.Y + Offset.Y - z), // position
                GetFrame(frame), // source rectangle
                color);
        }


        public void DrawCentered(CustomSpriteBatch batch, Vector2 position)
        {
            // No source rectangle is given, so the whole texture is drawn. Centring uses one
            // sprite's size, which equals the texture size only for a sheet built by the
            // single-texture constructor or SetSingleFrame.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X - SpriteWidth / 2f + Offset.X, position.Y - SpriteHeight / 2f + Offset.Y), // position
                Color.White);
        }


        /// <summary>
        /// Untinted shortcut for the stretched centred draw.
        /// </summary>
        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, float scale, float xRepeat, float yRepeat = 1)
        {
            DrawCentered(batch, position, frame, Color.White, scale, xRepeat, yRepeat);
        }


        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, Color color, float scale, float xRepeat, float yRepeat)
        {
            // Same centring maths as the CustomSpriteBatch DrawCentered, with a tint. The frame is
            // stretched over the scaled, repeated destination rectangle.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)(position.X - (SpriteWidth / 2f - Offset.X) * scale), (int)(position.Y - (SpriteHeight / 2f - Offset.Y) * scale), (int)(SpriteWidth * scale * xRepeat), (int)(SpriteHeight * scale * yRepeat)), // destination
                GetFrame(frame), // source rectangle
                color);
        }


        public void DrawCentered(SpriteBatch batch, Vector2 position, int frame, Color color, float scale)
        {
            // Scales about the frame's centre, using it as the origin, so the centre stays at
            // position whatever the scale. Offset is not applied.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X, position.Y), // position
                GetFrame(frame), // source rectangle
                color, 0, new Vector2(SpriteWidth / 2f, SpriteHeight / 2f), scale, default, 0);
        }


        public void DrawCenteredRotation(CustomSpriteBatch batch, Vector2 position, int frame, float rotation, Color color)
        {
            // CustomSpriteBatch version of the centre-origin rotated draw, at scale 1.
            batch.Draw(
                Texture, // texture
                new Vector2(position.X, position.Y), // position
                GetFrame(frame), // source rectangle
                color, rotation, new(SpriteWidth / 2f, SpriteHeight / 2f), 1);
        }


        /// <summary>
        /// Point position plus truncated Offset. The size uses the same 0.001 nudge before
        /// truncation.
        /// </summary>
        public void Draw(CustomSpriteBatch batch, Point position, int frame, Color color, float scale = 1, float xRepeat = 1, float yRepeat = 1)
        {
            batch.Draw(
                Texture, // texture
                new Rectangle(position.X + (int)Offset.X, position.Y + (int)Offset.Y, (int)(SpriteWidth * scale * xRepeat + 0.001), (int)(SpriteHeight * scale * yRepeat + 0.001)), // destination
                GetFrame(frame), // source rectangle
                color);
        }


        public void Draw(CustomSpriteBatch batch, Vector2 position, int frame, Color color, float scale = 1, float xRepeat = 1, float yRepeat = 1)
        {
            // Position and Offset are truncated separately before adding. So X 1.6 with Offset.X
            // 1.6 gives 1 + 1 = 2, whereas the untinted Vector2 overload truncates the sum, 3.2,
            // to 3.
            batch.Draw(
                Texture, // texture
                new Rectangle((int)position.X + (int)Offset.X, (int)position.Y + (int)Offset.Y, (int)(SpriteWidth * scale * xRepeat + 0.001), (int)(SpriteHeight * scale * yRepeat + 0.001)), // destination
                GetFrame(frame), // source rectangle
                color);
        }
    }
}
