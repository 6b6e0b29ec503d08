/*
 * Wraps a MonoGame SpriteBatch with the state a UI draw pass needs (a Transform, an opacity
 * factor, a viewport-relative scissor, a shader and a nearest or linear sampler) and turns
 * UI-space draw requests into SpriteBatch calls. Most sprite methods combine their inputs the same
 * way: scale times CandideUiSystem.Scale times Transform.Scale, offset through Transform.Apply,
 * rotation plus Transform.Rotation, and alpha multiplied by Opacity; text methods skip the
 * CandideUiSystem.Scale factor. Begin opens a deferred batch from the current state. The setters
 * for sampler, shader and scissor call Flush, which ends and reopens the batch so sprites already
 * queued keep the state they were queued under. The box and repeating methods split a target area
 * into corners, edges and tiles, with the last partial tile cropped from its source.
 */
namespace Calratec.CandideUI;

using System;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using SpriteSheet = DorleZa.Shared.Graphics.SpriteSheet;
using Calratec.CalratecUI;

/// <summary>
/// One instance holds one batch's state; callers pair Begin with End, and the draw methods only
/// queue into SpriteBatch, which accepts draws between those two calls.
/// </summary>
public class UiRenderContext
{
    /// <summary>
    /// Selects the sampler Begin passes: Nearest maps to SamplerState.PointClamp and Linear to
    /// LinearClamp. Nearest is the zero value, so a new context starts with point sampling.
    /// </summary>
    public enum TextureFiltering
    {
        Nearest,
        Linear
    }

    /// <summary>
    /// Shared by all contexts. Begin passes it only when ScissorEnabled is set and passes null
    /// otherwise, so SpriteBatch falls back to its default rasterizer without a scissor test.
    /// </summary>
    public static readonly RasterizerState UiRasterizerState = new() { ScissorTestEnable = true };

    public readonly SpriteBatch SpriteBatch;
    /// <summary>
    /// Used by the draw methods: Apply maps offsets to positions, while Scale multiplies into and
    /// Rotation adds onto the per-call values. The constructor resets it to default.
    /// </summary>
    public Transform Transform;
    /// <summary>
    /// Read only when Begin opens a batch. Assigning it directly changes nothing until the next
    /// Begin or Flush, whereas SetShader flushes at once.
    /// </summary>
    public Effect Effect;
    /// <summary>
    /// Kept relative to the viewport. The device's ScissorRectangle holds the same rectangle
    /// shifted by the viewport's X and Y.
    /// </summary>
    private Rectangle _scissor;
    /// <summary>
    /// Read only in Begin, so toggling it mid-batch takes effect only after the next Flush or
    /// Begin.
    /// </summary>
    public bool ScissorEnabled;
    private TextureFiltering _textureFiltering;
    /// <summary>
    /// True while SpriteBatch.Begin is open. Begin uses it to close an open batch before reopening,
    /// and Flush uses it to do nothing outside a batch.
    /// </summary>
    private bool _beginCalled;

    public Rectangle Scissor
    {
        get => _scissor;
        // Flush runs before the device rectangle changes, so sprites already queued are drawn with
        // the old scissor and only later ones are clipped to the new one. Example: with the
        // viewport at (100, 50), assigning (10, 10, 200, 100) stores that value and sets the
        // device scissor to (110, 60, 200, 100).
        set
        {
            _scissor = value;
            Flush();
            var device = Globals.GraphicsDevice;
            value.X += device.Viewport.X;
            value.Y += device.Viewport.Y;
            device.ScissorRectangle = value;
        }
    }

    /// <summary>
    /// Multiplies the alpha of each colour passed through GetOpacityMultipliedAlpha. The
    /// constructor does not assign it, so it holds the float default of zero until set, and draws
    /// made before then get zero alpha.
    /// </summary>
    public float Opacity { get; set; }
    /// <summary>
    /// Mirrors _beginCalled for outside readers; it is set by Begin and cleared by End.
    /// </summary>
    public bool IsDrawing { get; private set; }
    
    /// <summary>
    /// Uses the given SpriteBatch or creates one on Globals.Game.GraphicsDevice. It then seeds
    /// _scissor from the device's current scissor converted to viewport-relative coordinates, the
    /// inverse of the Scissor setter's shift. It sets no device state and does not call Begin.
    /// </summary>
    public UiRenderContext(SpriteBatch? spriteBatch = null)
    {
        SpriteBatch = spriteBatch ?? new SpriteBatch(Globals.Game.GraphicsDevice);
        Transform = default;
        GraphicsDevice device = SpriteBatch.GraphicsDevice;
        var rect = device.ScissorRectangle;
        rect.X -= device.Viewport.X;
        rect.Y -= device.Viewport.Y;
        _scissor = rect;
    }

    /// <summary>
    /// Scales an alpha byte by Opacity and truncates toward zero: 255 at opacity 0.5 gives 127.5,
    /// stored as 127. Opacity values from 0 to 1 keep the product within a byte's range.
    /// </summary>
    private byte GetOpacityMultipliedAlpha(byte alpha)
    {
        return (byte)(alpha * Opacity);
    }

    /// <summary>
    /// If a batch is already open, it is ended first, so a second Begin submits the queued sprites
    /// instead of reaching SpriteBatch.Begin while a batch is open, which MonoGame rejects. The
    /// batch is Deferred, so nothing is drawn until End; that is why each state change needs Flush
    /// to take effect at a given point in the draw order.
    /// </summary>
    public void Begin()
    {
        if (_beginCalled)
        {
            End();
        }

        IsDrawing = true;
        SpriteBatch.Begin(SpriteSortMode.Deferred,
            Globals.CorrectBlend,
            _textureFiltering == TextureFiltering.Nearest ? SamplerState.PointClamp : SamplerState.LinearClamp,
            DepthStencilState.Default,
            ScissorEnabled ? UiRasterizerState : null,
            Effect);
        _beginCalled = true;
    }

    /// <summary>
    /// Submits all queued sprites with the state captured at Begin. It calls SpriteBatch.End
    /// unconditionally, so it must follow a Begin.
    /// </summary>
    public void End()
    {
        IsDrawing = false;
        SpriteBatch.End();
        _beginCalled = false;
    }

    /// <summary>
    /// Ends and reopens the batch so Begin rereads _textureFiltering, Effect and ScissorEnabled;
    /// sprites queued earlier are drawn under the old state. Outside a batch it returns at once,
    /// and the new state is picked up by the next Begin.
    /// </summary>
    public void Flush()
    {
        if (!_beginCalled)
            return;
        End();
        Begin();
    }

    public void SetTextureFiltering(TextureFiltering value)
    {
        // Skips the flush when the filter is already in place, so repeated calls with the same
        // value do not split the batch into extra submissions.
        if (_textureFiltering == value)
            return;

        _textureFiltering = value;
        Flush();
    }

    public TextureFiltering GetTextureFiltering()
    {
        return _textureFiltering;
    }

    /// <summary>
    /// Unlike SetTextureFiltering, this flushes even when the same effect is set again.
    /// </summary>
    public void SetShader(Effect effect)
    {
        Effect = effect;
        Flush();
    }

    /// <summary>
    /// Draws a nine-part box whose pieces GetFrame picks from a sheet laid out in rows of
    /// framesAmount * 3 frames. Piece k sits at column k % 3 and row k / 3, and framesAmount *
    /// frame is added to the index. For framesAmount 2, frame 1 and the centre piece k = 4, the
    /// index is 1 + 1 * 6 + 2 = 9.
    /// </summary>
    public void DrawSpriteBoxOfManySprites(float actualWidth, float actualHeight, int frame, int framesAmount,
        SpriteSheet spriteSheet, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        // These are tile counts across the whole box, corners included. The small epsilon keeps an
        // exact multiple from landing just below its whole number after float division. Example: a
        // 16-pixel sprite at actualScale 2 is 32 wide, so actualWidth 100 gives repeatX of about
        // 3.125.
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        
        int GetFrame(int k)
        {
            int offX = k % 3;
            int offY = k / 3;
            return offX + offY * framesAmount * 3 + framesAmount * frame;
        }

        // Corners get a repeat of 1. The top and bottom edges get repeatX - 2 and the sides get
        // repeatY - 2, the number of tile widths left between the corners. With the numbers above
        // this is 1.125 tiles, or 36 pixels: the gap from x 32 to the right corner at actualWidth
        // - width = 68.
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, 0f) + actualPosition, GetFrame(0), color, actualScale, 1f, 1f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, 0f) + actualPosition, GetFrame(1), color, actualScale,
            repeatX - 2f, 1f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, 0f) + actualPosition, GetFrame(2), color,
            actualScale, 1f, 1f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, height) + actualPosition, GetFrame(3), color, actualScale, 1f,
            repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, height) + actualPosition, GetFrame(4), color, actualScale,
            repeatX - 2f, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, height) + actualPosition, GetFrame(5), color,
            actualScale, 1f, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, actualHeight - height) + actualPosition, GetFrame(6), color,
            actualScale, 1f, 1f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, actualHeight - height) + actualPosition, GetFrame(7), color,
            actualScale, repeatX - 2f, 1f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, actualHeight - height) + actualPosition,
            GetFrame(8), color, actualScale, 1f, 1f);
    }

    /// <summary>
    /// Shortcut with a unit scale.
    /// </summary>
    public void DrawSprite9Box(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset) =>
        DrawSprite9Box(actualWidth, actualHeight, spriteSheet, offset, Vector2.One);

    /// <summary>
    /// Uses the same nine-part layout with the pieces fixed to frames 0 to 8 in row order (0 to 2
    /// top, 3 to 5 middle, 6 to 8 bottom). Edges go through the sheet's DrawRepeatedX and
    /// DrawRepeatedY with one count each, and the centre goes through Draw with both. When
    /// actualWidth is under two sprite widths, repeatX - 2 turns negative and the left and right
    /// corners overlap.
    /// </summary>
    public void DrawSprite9Box(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset,
        Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, 0f) + actualPosition, 0, color, actualScale, 1f, 1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, 0f) + actualPosition, 1, color, actualScale,
            repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, 0f) + actualPosition, 2, color, actualScale, 1f,
            1f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(0f, height) + actualPosition, 3, color, actualScale,
            repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, height) + actualPosition, 4, color, actualScale,
            repeatX - 2f, repeatY - 2f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(actualWidth - width, height) + actualPosition, 5, color,
            actualScale, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, actualHeight - height) + actualPosition, 6, color, actualScale, 1f,
            1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, actualHeight - height) + actualPosition, 7, color,
            actualScale, repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, actualHeight - height) + actualPosition, 8,
            color, actualScale, 1f, 1f);
    }

    /// <summary>
    /// Slices an arbitrary source rectangle instead of sheet frames. The rectangle is split into
    /// thirds with integer division, so a 50 by 50 source gives 16-pixel parts and its last 2 pixel
    /// columns and rows are never drawn. Placement still steps by the sheet's SpriteWidth and
    /// SpriteHeight after scaling, so those sizes decide where the pieces meet on screen.
    /// </summary>
    public void DrawSprite9Box(float actualWidth, float actualHeight, SpriteSheet spriteSheet,
        Rectangle sourceRectangle, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);

        int sourcePixelWidth = sourceRectangle.Width / 3;
        int sourcePixelHeight = sourceRectangle.Height / 3;

        // Part n lies at column n % 3 and row n / 3 of the source. For example, part 5 of a
        // 48-pixel-square rectangle at (64, 0) is (96, 16, 16, 16).
        Rectangle GetPartRectangle(int frame)
        {
            return new Rectangle(sourceRectangle.X + frame % 3 * sourcePixelWidth,
                sourceRectangle.Y + frame / 3 * sourcePixelHeight,
                sourcePixelWidth, sourcePixelHeight);
        }

        spriteSheet.Draw(SpriteBatch, new Vector2(0f, 0f) + actualPosition, GetPartRectangle(0), color, actualScale, 1f,
            1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, 0f) + actualPosition, GetPartRectangle(1), color,
            actualScale, repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, 0f) + actualPosition, GetPartRectangle(2), color,
            actualScale, 1f, 1f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(0f, height) + actualPosition, GetPartRectangle(3), color,
            actualScale, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, height) + actualPosition, GetPartRectangle(4), color,
            actualScale, repeatX - 2f, repeatY - 2f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(actualWidth - width, height) + actualPosition,
            GetPartRectangle(5), color, actualScale, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, actualHeight - height) + actualPosition, GetPartRectangle(6),
            color, actualScale, 1f, 1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, actualHeight - height) + actualPosition,
            GetPartRectangle(7), color, actualScale, repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, actualHeight - height) + actualPosition,
            GetPartRectangle(8), color, actualScale, 1f, 1f);
    }

    /// <summary>
    /// Draws a three-part column: frame 0 on top, frame 1 repeated repeatY - 2 times below it, and
    /// frame 2 at actualHeight - height. The width is one scaled sprite. Example: a sprite 16 high
    /// at scale 2 with actualHeight 80 gives repeatY 2.5 and a middle count of 0.5, filling the 16
    /// pixels between y 32 and 48.
    /// </summary>
    public void DrawSpriteVerticalBox(float actualHeight, SpriteSheet spriteSheet, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, 0f) + actualPosition, 0, color, actualScale, 1f, 1f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(0f, height) + actualPosition, 1, color, actualScale,
            repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, actualHeight - height) + actualPosition, 2, color, actualScale, 1f,
            1f);
    }
    
    /// <summary>
    /// Unlike DrawSpriteVerticalBox, this draws only frame 0. The private DrawRepeatedY stacks it
    /// down to actualHeight, and repeatX stretches each copy to about actualWidth.
    /// </summary>
    public void DrawSpriteVerticalBox2(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        DrawRepeatedY(SpriteBatch, new Vector2(0f, 0f) + actualPosition, 0, spriteSheet, actualScale, color, actualHeight, repeatX, repeatY);
    }

    /// <summary>
    /// Stacks whole copies of a frame while i + 1 &lt; yRepeat, then draws one cropped copy for
    /// what is left of actualHeight. Each copy's width is SpriteWidth * actualScale.X * xRepeat,
    /// rounded, so xRepeat stretches the copies rather than tiling them.
    /// </summary>
    private void DrawRepeatedY(SpriteBatch batch, Vector2 position, int frame, SpriteSheet spriteSheet,
        Vector2 actualScale, in Color color, float actualHeight, float xRepeat = 1f, float yRepeat = 1f)
    {
        Rectangle source = spriteSheet.GetFrame(frame);
        Rectangle destination = new(
            (int)(position.X + spriteSheet.Offset.X),
            (int)(position.Y + spriteSheet.Offset.Y),
            (int)MathF.Round(spriteSheet.SpriteWidth * actualScale.X * xRepeat),
            (int)(spriteSheet.SpriteHeight * actualScale.Y)
        );

        int i;
        // After the loop, i is the count of whole copies. yRepeat 3.125 draws three, because 4 <
        // 3.125 fails. An exact 3.0 would draw only two here and leave a full copy to the
        // remainder; DrawSpriteVerticalBox2 adds 1e-05, so the third copy is drawn in the loop.
        for (i = 0; i + 1 < yRepeat; ++i)
        {
            destination.Y = (int)(position.Y + spriteSheet.Offset.Y + source.Height * i * actualScale.Y);
            batch.Draw(spriteSheet.Texture,
                destination,
                source,
                color
            );
        }


        // This is the pixel height still to cover. Example: actualHeight 100 and a sprite 16 high
        // at scale 2 leave 4 pixels after three copies, which become Ceiling(4 / 2) = 2 source
        // rows drawn 4 pixels tall. At an exact multiple the remainder is 0 and the last draw has
        // zero height. The remainder's source starts at x = frame * SpriteWidth in texture row 0,
        // not at the rectangle GetFrame returned.
        float remainderWidth = actualHeight - (spriteSheet.SpriteHeight * actualScale.Y * i);
        Rectangle remainderSource = new(frame * spriteSheet.SpriteWidth, 0, spriteSheet.SpriteWidth,
            (int)MathF.Ceiling(remainderWidth / actualScale.Y));
        destination = new Rectangle(
            (int)(position.X + spriteSheet.Offset.X),
            (int)(position.Y + spriteSheet.Offset.Y + (source.Height * i * actualScale.Y)),
            (int)MathF.Round(spriteSheet.SpriteWidth * actualScale.X * xRepeat),
            (int)(remainderSource.Height * actualScale.Y)
        );
        batch.Draw(spriteSheet.Texture,
            destination,
            remainderSource,
            color
        );
    }

    /// <summary>
    /// Shortcut with a unit scale.
    /// </summary>
    public void DrawSpriteHorizontalBox(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset) =>
        DrawSpriteHorizontalBox(actualWidth, actualHeight, spriteSheet, offset, Vector2.One);

    /// <summary>
    /// The horizontal counterpart of DrawSpriteVerticalBox2: the private DrawRepeatedX lays frame 0
    /// along x out to actualWidth, and repeatY stretches each copy's height to about actualHeight.
    /// </summary>
    public void DrawSpriteHorizontalBox(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        DrawRepeatedX(SpriteBatch, new Vector2(0f, 0f) + actualPosition, 0, spriteSheet, actualScale, color, actualWidth, repeatX, repeatY);
    }
    
    /// <summary>
    /// Tiles source over an area column by column: each whole column width gets a
    /// DrawSpriteVerticalRepeating call, and the last, narrower column gets a cropped source. The
    /// offset and scale are passed on unapplied, because the callee runs them through Transform and
    /// CandideUiSystem.Scale itself; only the column step here uses the fully scaled width.
    /// </summary>
    public void DrawSpriteAllRepeating(SpriteSheet spriteSheet, Rectangle source, Vector2 offset, Vector2 scale, float actualWidth, float actualHeight)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float xAmount = actualWidth / (source.Width * actualScale.X);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);


        int i;
        // The loop ends with i whole columns: xAmount 2.5 gives two columns plus a half-width
        // remainder column. With an exact 2.0, only one column is drawn here and the remainder is
        // a full column.
        for (i = 0; i + 1 < xAmount; ++i)
        {
            DrawSpriteVerticalRepeating(spriteSheet, source, offset + new Vector2(source.Width * i * actualScale.X,0f), scale, actualHeight);
        }

        float remainderWidth = actualWidth - (source.Width * actualScale.X * i);

        // Rounding up makes the last strip include a partial source pixel. For example, 10 px left
        // at scale 4 is 2.5, which becomes 3 source pixels and 12 screen pixels.
        Rectangle remainderSource =
            new Rectangle(source.X, source.Y, (int)MathF.Ceiling(remainderWidth / actualScale.X), source.Height);
        DrawSpriteVerticalRepeating(spriteSheet, remainderSource,
            offset + new Vector2(source.Width * i * actualScale.X, 0f), scale, actualHeight);
    }

    /// <summary>
    /// Repeats source left to right across actualWidth at its scaled size. There is no epsilon, so
    /// an exact multiple ends in a full-size remainder draw. Example: a source 16 wide at scale 2
    /// over 100 pixels gives xAmount 3.125, three whole tiles at relative x 0, 32 and 64, and a
    /// last tile built from Ceiling(4 / 2) = 2 source columns.
    /// </summary>
    public void DrawSpriteHorizontalRepeating(SpriteSheet spriteSheet, Rectangle source, Vector2 offset, Vector2 scale, float actualWidth)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);

        float xAmount = actualWidth / (source.Width * actualScale.X);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);

        Rectangle destination = new(
            (int)(actualPosition.X + spriteSheet.Offset.X),
            (int)(actualPosition.Y + spriteSheet.Offset.Y),
            (int)(source.Width * actualScale.X),
            (int)(source.Height * actualScale.Y)
        );
        
        int i;
        for (i = 0; i + 1 < xAmount; ++i)
        {
            destination.X = (int)(actualPosition.X + spriteSheet.Offset.X + source.Width * i * actualScale.X);
            SpriteBatch.Draw(spriteSheet.Texture,
                destination,
                source,
                color);
        }

        // The remainder keeps the left edge of source, so the last tile shows the start of the
        // image cut off on its right rather than a squeezed full copy.
        float remainderHeight = actualWidth - (source.Width * actualScale.X * i);
        Rectangle remainderSource =
            new Rectangle(source.X, source.Y, (int)MathF.Ceiling(remainderHeight / actualScale.X), source.Height);
        destination = new Rectangle(
            (int)(actualPosition.X + spriteSheet.Offset.X + source.Width * i * actualScale.X),
            (int)(actualPosition.Y + spriteSheet.Offset.Y),
            (int)(remainderSource.Width * actualScale.X),
            (int)MathF.Round(source.Height * actualScale.Y)
        );
        SpriteBatch.Draw(spriteSheet.Texture,
            destination,
            remainderSource,
            color);
    }

    /// <summary>
    /// The Y-axis counterpart of DrawSpriteHorizontalRepeating. The same whole-then-remainder rule
    /// and rounding up of a partial pixel apply.
    /// </summary>
    public void DrawSpriteVerticalRepeating(SpriteSheet spriteSheet, Rectangle source, Vector2 offset, Vector2 scale, float actualHeight)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float yAmount = actualHeight / (source.Height * actualScale.Y);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);

        Rectangle destination = new(
            (int)(actualPosition.X + spriteSheet.Offset.X),
            (int)(actualPosition.Y + spriteSheet.Offset.Y),
            (int)(source.Width * actualScale.X),
            (int)(source.Height * actualScale.Y)
        );

        int i;
        for (i = 0; i + 1 < yAmount; ++i)
        {
            destination.Y = (int)(actualPosition.Y + spriteSheet.Offset.Y + source.Height * i * actualScale.Y);
            SpriteBatch.Draw(spriteSheet.Texture,
                destination,
                source,
                color
            );
        }


        float remainderHeight = actualHeight - (source.Height * actualScale.Y * i);
        // Cropping keeps the top of source, so the last tile is cut at its bottom edge. With
        // actualHeight 0, yAmount is 0, the loop draws nothing, and only a zero-height remainder
        // is queued.
        Rectangle remainderSource =
            new Rectangle(source.X, source.Y, source.Width, (int)MathF.Ceiling(remainderHeight / actualScale.Y));
        destination = new Rectangle(
            (int)(actualPosition.X + spriteSheet.Offset.X),
            (int)(actualPosition.Y + spriteSheet.Offset.Y + source.Height * i * actualScale.Y),
            (int)MathF.Round(source.Width * actualScale.X),
            (int)(remainderSource.Height * actualScale.Y)
        );
        SpriteBatch.Draw(spriteSheet.Texture,
            destination,
            remainderSource,
            color
        );
    }

    /// <summary>
    /// Lays copies of sourceRectangle along x while i + 1 &lt; xRepeat, then one cropped copy for
    /// the width left over. Copy height is SpriteHeight * actualScale.Y * yRepeat, rounded, so
    /// yRepeat stretches the copies. Copies are placed every sourceRectangle.Width scaled pixels,
    /// while the leftover is measured in SpriteWidth steps.
    /// </summary>
    private void DrawRepeatedX(SpriteBatch batch, Vector2 position, Rectangle sourceRectangle, SpriteSheet spriteSheet,
        Vector2 actualScale, in Color color, float actualWidth, float xRepeat = 1f, float yRepeat = 1f)
    {
        Rectangle source = sourceRectangle;
        Rectangle destination = new(
            (int)(position.X + spriteSheet.Offset.X),
            (int)(position.Y + spriteSheet.Offset.Y),
            (int)(spriteSheet.SpriteWidth * actualScale.X),
            (int)MathF.Round(spriteSheet.SpriteHeight * actualScale.Y * yRepeat)
        );

        int i;
        for (i = 0; i + 1 < xRepeat; ++i)
        {
            destination.X = (int)(position.X + spriteSheet.Offset.X + source.Width * i * actualScale.X);
            batch.Draw(spriteSheet.Texture,
                destination,
                source,
                color
            );
        }


        float remainderWidth = actualWidth - (spriteSheet.SpriteWidth * actualScale.X * i);
        // The remainder's source starts at texture x 0 on sourceRectangle's row and keeps the
        // sheet's full SpriteHeight. Its width is the leftover pixels divided by the scale,
        // rounded up.
        Rectangle remainderSource = new(0, sourceRectangle.Y, (int)MathF.Ceiling(remainderWidth / actualScale.X),
            spriteSheet.SpriteHeight);
        destination = new Rectangle(
            (int)(position.X + spriteSheet.Offset.X + source.Width * i * actualScale.X),
            (int)(position.Y + spriteSheet.Offset.Y),
            (int)(remainderSource.Width * actualScale.X),
            (int)MathF.Round(spriteSheet.SpriteHeight * actualScale.Y * yRepeat)
        );
        batch.Draw(spriteSheet.Texture,
            destination,
            remainderSource,
            color
        );
    }

    /// <summary>
    /// Resolves the frame index to its rectangle with GetFrame and forwards the call.
    /// </summary>
    private void DrawRepeatedX(SpriteBatch batch, Vector2 position, int frame, SpriteSheet spriteSheet,
        Vector2 actualScale, in Color color, float actualWidth, float xRepeat = 1f, float yRepeat = 1f)
    {
        DrawRepeatedX(batch, position, spriteSheet.GetFrame(frame), spriteSheet, actualScale, color, actualWidth,
            xRepeat, yRepeat);
    }

    /// <summary>
    /// Draws frame 0 once, stretched into an actualWidth by actualHeight rectangle at the
    /// transformed offset. With the clamp samplers Begin selects, the image is scaled to fit rather
    /// than tiled. Both sizes are truncated to whole pixels and are not multiplied by any scale.
    /// </summary>
    public void DrawRepeating(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset,
        Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;

        float repeatX = actualWidth / width;
        float repeatY = actualHeight / height;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        Rectangle destination = new(
            (int)actualPosition.X,
            (int)actualPosition.Y,
            (int)actualWidth,
            (int)actualHeight
        );
        SpriteBatch.Draw(spriteSheet.Texture, destination, spriteSheet.GetFrame(0), color);
    }

    /// <summary>
    /// Draws one frame of the icon's sheet with Vector2.Zero as the rotation origin and the
    /// caller's colour, whose alpha is scaled by Opacity: alpha 255 at opacity 0.5 ends at 127.
    /// </summary>
    public void DrawIcon(Icon icon, Vector2 offset, Vector2 scale, float rotation, Color color)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(offset);
        color.A = GetOpacityMultipliedAlpha(color.A);
        icon.SpriteSheet.DrawRotation(SpriteBatch, actualPosition, icon.Frame, actualRotation, Vector2.Zero,
            actualScale, color);
    }

    /// <summary>
    /// Shortcut that draws the icon untinted, in white.
    /// </summary>
    public void DrawIcon(Icon icon, Vector2 offset, Vector2 scale, float rotation = 0f)
    {
        DrawIcon(icon, offset, scale, rotation, Color.White);
    }

    /// <summary>
    /// Shortcut with a unit scale and no rotation.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, Rectangle? sourceRectangle, Vector2 offset) =>
        DrawSprite(spriteSheet, sourceRectangle, offset, Vector2.One);

    /// <summary>
    /// Shortcut with a unit scale, no rotation and nearest filtering.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, int frame, Vector2 offset) =>
        DrawSprite(spriteSheet, frame, offset, Vector2.One, 0f);

    /// <summary>
    /// Forwards the sheet's texture to the Texture2D overload.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, Rectangle? sourceRectangle, Vector2 offset, Vector2 scale,
        float rotation = 0f)
    {
        DrawSprite(spriteSheet.Texture, sourceRectangle, offset, scale, rotation);
    }

    /// <summary>
    /// Draws a texture region at the transformed position, rotated about its top-left corner
    /// because the origin is zero. A null sourceRectangle makes SpriteBatch use the whole texture.
    /// </summary>
    public void DrawSprite(Texture2D sourceTexture, Rectangle? sourceRectangle, Vector2 offset, Vector2 scale,
        float rotation)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(offset);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        SpriteBatch.Draw(sourceTexture, actualPosition, sourceRectangle, color, actualRotation, Vector2.Zero,
            actualScale, SpriteEffects.None, 0f);
    }

    /// <summary>
    /// Full-control variant: the caller's colour, origin and flip effects pass through, and only
    /// the colour's alpha is scaled by Opacity. rotationOrigin goes to SpriteBatch unchanged, so it
    /// is measured in source-texture pixels, before scaling.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, Rectangle? sourceRectangle, Vector2 offset, Vector2 scale,
        float rotation,
        Vector2 rotationOrigin, Color color, SpriteEffects effects = SpriteEffects.None)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(offset);
        color.A = GetOpacityMultipliedAlpha(color.A);
        SpriteBatch.Draw(spriteSheet.Texture, actualPosition, sourceRectangle, color, actualRotation, rotationOrigin,
            actualScale, effects, 0f);
    }

    /// <summary>
    /// Draws sourceRectangle once into a destination of its scaled size times xRepeat and yRepeat,
    /// truncated to whole pixels, stretching the region to fill it. Example: a 16 by 8 region at
    /// scale 2 with xRepeat 3 fills 96 by 16 pixels.
    /// </summary>
    public void DrawSpriteRepeating(SpriteSheet spriteSheet, Rectangle sourceRectangle, Vector2 offset, Vector2 scale,
        float xRepeat = 1f,
        float yRepeat = 1f)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        Rectangle dest = new((int)actualPosition.X, (int)actualPosition.Y, (int)(sourceRectangle.Width * actualScale.X * xRepeat), (int)(sourceRectangle.Height * actualScale.Y * yRepeat));
        SpriteBatch.Draw(spriteSheet.Texture, dest, sourceRectangle, color);
    }

    /// <summary>
    /// Switches the sampler for this one sprite and switches back. Because the batch is deferred,
    /// the sprite is drawn when the restoring Flush ends the batch, under the temporary sampler. If
    /// the context already uses the requested filter, both calls return early; otherwise each call
    /// splits the batch. drawSmooth false forces Nearest even when the context is Linear.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, int frame, Vector2 offset, Vector2 scale, float rotation = 0f, bool drawSmooth = false)
    {
        TextureFiltering old = _textureFiltering;
        SetTextureFiltering(drawSmooth ? TextureFiltering.Linear : TextureFiltering.Nearest);
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(offset);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        spriteSheet.DrawRotation(SpriteBatch, actualPosition, frame, actualRotation, Vector2.Zero, actualScale, color);
        SetTextureFiltering(old);
    }

    /// <summary>
    /// Like the overload above but with a caller-chosen rotation origin and no sampler switch, so
    /// it draws with whatever filtering is current.
    /// </summary>
    public void DrawSprite(SpriteSheet spriteSheet, int frame, Vector2 offset, Vector2 scale, float rotation,
        Vector2 rotationOrigin)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(offset);
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        spriteSheet.DrawRotation(SpriteBatch, actualPosition, frame, actualRotation, rotationOrigin, actualScale, color);
    }

    /// <summary>
    /// Text scale is multiplied by Transform.Scale only, not by CandideUiSystem.Scale as sprites
    /// are. maxChars cuts the string before drawing: "Hello" with maxChars 3 draws "Hel", a
    /// negative value draws an empty string, and values at or above the length leave the string
    /// whole. The sampler switch and restore work as in the drawSmooth DrawSprite.
    /// </summary>
    public void DrawString(SpriteFontBase font, string text, Vector2 position, Color color, Vector2 scale,
        float rotation = 0f, bool smoothText = false, float layerDepth = 0f, int maxChars = Int32.MaxValue)
    {
        TextureFiltering old = _textureFiltering;
        SetTextureFiltering(smoothText ? TextureFiltering.Linear : TextureFiltering.Nearest);
        color.A = GetOpacityMultipliedAlpha(color.A);
        position = Transform.Apply(position);
        scale *= Transform.Scale;
        rotation += Transform.Rotation;
        font.DrawText(SpriteBatch, maxChars < text.Length ? text.Substring(0, Math.Max(maxChars, 0)) : text, position, color, rotation, Vector2.Zero, scale, layerDepth);
        SetTextureFiltering(old);
    }

    /// <summary>
    /// Shortcut with a unit scale, no rotation and linear filtering.
    /// </summary>
    public void DrawRichText(RichTextLayout richText, Vector2 position, Color color, Color shadowColor,
        TextHorizontalAlignment horizontalAlignment = TextHorizontalAlignment.Left, int maxChars = Int32.MaxValue) =>
        DrawRichText(richText, position, color, shadowColor, Vector2.One, 0f, true, 0f, horizontalAlignment, maxChars);

    /// <summary>
    /// Draws an optional drop shadow first and the text last, so the text lies on top of its
    /// shadow.
    /// </summary>
    public void DrawRichText(RichTextLayout richText, Vector2 position, Color color, Color shadowColor,
        Vector2 scale,
        float rotation, bool smoothText, float layerDepth = 0f, TextHorizontalAlignment horizontalAlignment = TextHorizontalAlignment.Left,int maxChars = Int32.MaxValue)
    {
        TextureFiltering old = _textureFiltering;
        SetTextureFiltering(smoothText ? TextureFiltering.Linear : TextureFiltering.Nearest);
        color.A = GetOpacityMultipliedAlpha(color.A);
        position = Transform.Apply(position);
        scale *= Transform.Scale;
        rotation += Transform.Rotation;
        // A fully transparent shadow colour skips the shadow passes. IgnoreColorCommand is set
        // during the shadow so colour commands inside the text cannot recolour it, and it is put
        // back to the caller's value before the main pass.
        if (shadowColor.A > 0)
        {
            bool previous = richText.IgnoreColorCommand;
            richText.IgnoreColorCommand = true;
            // Draws one shadow copy per step below CandideUiSystem.Scale, each shifted one more
            // pixel down and right. The offsets are added after Transform.Apply, so they are not
            // scaled: at UI scale 3 the copies sit at +1, +2 and +3.
            for (int i = 0; i < CandideUiSystem.Scale; i++)
            {
                DrawLayout(richText, position + new Vector2(i + 1), shadowColor, rotation, scale, layerDepth,
                    horizontalAlignment, maxChars);
            }

            richText.IgnoreColorCommand = previous;
        }

        DrawLayout(richText, position, color, rotation, scale, layerDepth, horizontalAlignment, maxChars);
        SetTextureFiltering(old);
    }

    /// <summary>
    /// Draws a rich text layout showing only its first maxChars visible characters; the layout's
    /// commands (a '/' and a letter, with an optional [argument]) count for none, and "//" is one
    /// slash. The layout's text is put back afterwards.
    /// </summary>
    private void DrawLayout(RichTextLayout layout, Vector2 position, Color color, float rotation, Vector2 scale,
        float layerDepth, TextHorizontalAlignment horizontalAlignment, int maxChars)
    {
        // A null Text is treated as empty, so the loop stops at once and the layout is drawn
        // unchanged.
        string text = layout.Text ?? string.Empty;
        int end = 0;
        // end walks the raw text while visible counts shown characters. Trace for "/c[red]Hi" with
        // maxChars 1: the command moves end to 7, and visible-- cancels the loop's increment. "H"
        // then moves end to 8 with visible at 1, so the layout is drawn as "/c[red]H".
        for (int visible = 0; end < text.Length && visible < maxChars; visible++)
        {
            if (text[end] == '/' && end + 1 < text.Length && char.IsLetter(text[end + 1]))
            {
                end++;
                while (end < text.Length && char.IsLetter(text[end]))
                    end++;
                // An unmatched '[' makes IndexOf return -1, and Math.Max then skips only the
                // bracket itself instead of moving end back to 0.
                if (end < text.Length && text[end] == '[')
                    end = Math.Max(text.IndexOf(']', end) + 1, end + 1);
                visible--;
                continue;
            }
            // A '/' not followed by a letter counts as one character. If the next character is
            // also '/', both are consumed as that one character.
            end += text[end] == '/' && end + 1 < text.Length && text[end + 1] == '/' ? 2 : 1;
        }

        // The layout text is changed only when something is cut. Commands after the last counted
        // character are dropped with the rest: "Hi/n" at maxChars 2 is drawn as "Hi".
        if (end < text.Length)
            layout.Text = text.Substring(0, end);
        layout.Draw(SpriteBatch, position, color, rotation, Vector2.Zero, scale, layerDepth, horizontalAlignment);
        // Restoring the full text means later calls see the text the caller set.
        if (end < text.Length)
            layout.Text = text;
    }

    /// <summary>
    /// Draws rich text with no shadow and left alignment; otherwise it is handled as in
    /// DrawRichText.
    /// </summary>
    public void DrawString(RichTextLayout layout, Vector2 position, Color color, Vector2 scale,
        float rotation, bool smoothText, float layerDepth = 0f, int maxChars = Int32.MaxValue)
    {
        TextureFiltering old = _textureFiltering;
        SetTextureFiltering(smoothText ? TextureFiltering.Linear : TextureFiltering.Nearest);
        color.A = GetOpacityMultipliedAlpha(color.A);
        position = Transform.Apply(position);
        scale *= Transform.Scale;
        rotation += Transform.Rotation;
        DrawLayout(layout, position, color, rotation, scale, layerDepth, TextHorizontalAlignment.Left, maxChars);
        SetTextureFiltering(old);
    }

    /// <summary>
    /// Forwards the rectangle's location and size.
    /// </summary>
    public void DrawRectangle(Rectangle actualBounds, Color color, float layerDepth = 0f)
    {
        DrawRectangle(actualBounds.Location.ToVector2(), actualBounds.Width, actualBounds.Height, color, layerDepth);
    }

    /// <summary>
    /// Only the position goes through Transform. Width and height reach PrimitiveRenderer as given,
    /// unscaled.
    /// </summary>
    public void DrawRectangle(Vector2 position, float actualWidth, float actualHeight, Color color,
        float layerDepth = 0f)
    {
        position = Transform.Apply(position);
        color.A = GetOpacityMultipliedAlpha(color.A);
        PrimitiveRenderer.DrawRect(SpriteBatch, position, actualWidth, actualHeight, color);
    }

    /// <summary>
    /// Multiplies rather than replaces, so nested calls compound: 0.5 applied twice leaves 0.25.
    /// Nothing here undoes it; going back to an earlier level means assigning Opacity directly.
    /// </summary>
    public void AddOpacity(float opacity)
    {
        Opacity *= opacity;
    }

    public void DrawLine(Vector2 actualPosition1, Vector2 actualPosition2, float thickness, Color color) =>
        DrawLine(actualPosition1, actualPosition2, thickness, color, Vector2.One);

    /// <summary>
    /// Only the start point goes through Transform.Apply. The end is that result plus the raw
    /// difference between the two inputs, so the segment keeps its input direction and length.
    /// Thickness is multiplied by actualScale.X: thickness 1 at UI scale 2 with a unit Transform
    /// scale draws 2 pixels.
    /// </summary>
    public void DrawLine(Vector2 actualPosition1, Vector2 actualPosition2, float thickness, Color color,
        Vector2 scale, float rotation = 0f, float layerDepth = 0f)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        float actualRotation = rotation + Transform.Rotation;
        Vector2 actualPosition = Transform.Apply(actualPosition1);
        Vector2 actualDifference = actualPosition2 - actualPosition1;
        color.A = GetOpacityMultipliedAlpha(color.A);
        SpriteBatch.DrawLine(actualPosition, actualPosition + actualDifference, color, thickness * actualScale.X);
    }
    
    /// <summary>
    /// angle is in radians from +x, as MathF.Cos and Sin take it. Angle 0 with length 10 ends at
    /// start + (10, 0), and pi/2 ends at start + (0, 10).
    /// </summary>
    public void DrawLine(Vector2 actualStartPosition, float length, float angle, Color color, float thickness = 1f)
    {
        Vector2 actualEndPosition =
            new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * length + actualStartPosition;
        DrawLine(actualStartPosition, actualEndPosition, thickness, color, Vector2.One);
    }

    /// <summary>
    /// Issues the same nine draws as the frame-based DrawSprite9Box with a scale: frames 0 to 8 in
    /// row order, edges through DrawRepeatedX and DrawRepeatedY, and the centre through Draw.
    /// </summary>
    public void DrawWindowBox(float actualWidth, float actualHeight, SpriteSheet spriteSheet, Vector2 offset, Vector2 scale)
    {
        Vector2 actualScale = scale * CandideUiSystem.Scale * Transform.Scale;
        Vector2 actualPosition = Transform.Apply(offset);
        float width = spriteSheet.SpriteWidth * actualScale.X;
        float height = spriteSheet.SpriteHeight * actualScale.Y;
        float repeatX = actualWidth / width + 1e-05f;
        float repeatY = actualHeight / height + 1e-05f;
        Color color = Color.White;
        color.A = GetOpacityMultipliedAlpha(color.A);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, 0f) + actualPosition, 0, color, actualScale, 1f, 1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, 0f) + actualPosition, 1, color, actualScale,
            repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, 0f) + actualPosition, 2, color, actualScale, 1f,
            1f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(0f, height) + actualPosition, 3, color, actualScale,
            repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(width, height) + actualPosition, 4, color, actualScale,
            repeatX - 2f, repeatY - 2f);
        spriteSheet.DrawRepeatedY(SpriteBatch, new Vector2(actualWidth - width, height) + actualPosition, 5, color,
            actualScale, repeatY - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(0f, actualHeight - height) + actualPosition, 6, color, actualScale, 1f,
            1f);
        spriteSheet.DrawRepeatedX(SpriteBatch, new Vector2(width, actualHeight - height) + actualPosition, 7, color,
            actualScale, repeatX - 2f);
        spriteSheet.Draw(SpriteBatch, new Vector2(actualWidth - width, actualHeight - height) + actualPosition, 8,
            color, actualScale, 1f, 1f);
    }
}
