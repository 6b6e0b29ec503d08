/*
 * Drives an opening bar that fills on its own instead of through key presses. Each Update feeds
 * time-based progress into DoProgress, which multiplies it by 10 when the entity controller's
 * "object-unlocked" parameter is set. Draw recomputes the bar position, draws the frame and a fill
 * proportional to CurrentProgress / RequiredProgress, and writes the localized label over it. The
 * action does not repeat, and Verify always returns true.
 */
using System.Text;
using Calratec.CandideUI;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Text;

namespace Calratec.ActionInProgress;

public class OpenObjectActionInProgress : ClientActionInProgress
{
    private const int TileSize = 6;
    private static readonly SpriteSheet Sheet = Content.SpriteSheet("media/interface/ui_parts/progress_bar", TileSize, TileSize);
    private static readonly SpriteSheet FillSheet = Content.SpriteSheet("media/interface/ui_parts/progress_bar_fill", 2, 2);
    private static readonly SpriteSheet FillSheet2 = Content.SpriteSheet("media/interface/ui_parts/progress_bar_fill_2", 2, 2);

    private readonly AbstractController _entityController;

    private float _hitX;
    private float _playAreaWidth;
    private float _playAreaSecondsInterval = 1;
    private Vector2 _progressBarSize = new Vector2(150, 20);
    private Vector2 _progressBarPos = Vector2.Zero;
    private Vector2 _progressBarOffset = Vector2.Zero;

    public OpenObjectActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, AbstractController entityController, ActionInProgressAnimation animationType, IActionInProgressController controller, float requiredProgress, float length = 1) : base(hitAreas, entity, animationType, controller, requiredProgress, length, false)
    {
        // The entity controller is kept only so DoProgress can read its parameters.
        _entityController = entityController;
    }

    public override bool Verify()
    {
        return true;
    }

    public override void OnFail(bool faultyHit)
    {
    }

    public override void Update(float dt)
    {
        base.Update(dt);
        // Adds 30 units per second of frame time, before any handling in the base class.
        DoProgress(30f * dt);
    }

    private void CalculateSizes()
    {
        var height = Globals.GraphicsDevice.Viewport.Height;
        var width = Globals.GraphicsDevice.Viewport.Width;

        // Centers the 150 x 20 bar, scaled by CandideUiSystem.Scale, on the viewport and then
        // moves it down 44 scaled units. With a 1920 x 1080 viewport and scale 2: X = 960 - 150 =
        // 810, and Y = 540 - 20 + 88 = 608.
        _progressBarPos = new(width / 2f - (_progressBarSize.X / 2) * CandideUiSystem.Scale, height / 2f - (_progressBarSize.Y / 2) * CandideUiSystem.Scale);
        _progressBarPos += new Vector2(0, 44) * CandideUiSystem.Scale;
    }

    private float PercentageProgress => CurrentProgress / RequiredProgress;

    public override void Draw(SpriteBatch batch)
    {
        CalculateSizes();

        var customBatch = Globals.CustomSpriteBatch.Reset(batch);
        var percentageProgress = PercentageProgress;
        // The inner width is the bar width minus 2, clamped: above 100% it stays full, and at or
        // below 0 it is 0. A NaN ratio also gives 0, since both comparisons are false. At 50% the
        // width is 74 before scaling.
        var fillWidth = percentageProgress > 1 ? _progressBarSize.X - 2 : percentageProgress > 0 ? (_progressBarSize.X - 2) * PercentageProgress : 0;
        fillWidth *= CandideUiSystem.Scale;
        var progressBarPos = _progressBarPos + _progressBarOffset * CandideUiSystem.Scale;
        var progressBarSize = _progressBarSize * CandideUiSystem.Scale;
        Sheet.DrawBox(customBatch, progressBarPos, progressBarSize, CandideUiSystem.Scale);

        if (fillWidth > 0)
        {
            var squareScale = new Vector2(1, 1) * CandideUiSystem.Scale;
            var squareSize = 4 * CandideUiSystem.Scale;
            // Any nonzero fill is raised to at least 4 scaled units, so the box still has room
            // inside the one-unit inset on each side.
            if (fillWidth < squareSize)
            {
                fillWidth = squareSize;
            }
            Vector2 pos = new Vector2(progressBarPos.X + squareScale.X, progressBarPos.Y + squareScale.Y);
            Vector2 size = new(fillWidth - (squareScale.X * 2), progressBarSize.Y - (squareScale.Y * 2));
            FillSheet2.DrawBox(customBatch, pos, size, Calratec.CandideUI.CandideUiSystem.Scale);

        }
        var text = StringDefinitions.GetString("ActionInProgress_Opening");
        // The label is centered horizontally on the bar's top edge using its measured width. It is
        // drawn through the original batch, not customBatch.
        Calratec.Graphics.Fonts.FontManager.OculiOutline.RenderFont.DrawText(batch, text, progressBarPos + progressBarSize * new Vector2(0.5f, 0f) + (Calratec.Graphics.Fonts.FontManager.OculiOutline.RenderFont.MeasureString(text)) * new Vector2(-0.51f, 0f), Microsoft.Xna.Framework.Color.White, 0f, default, new Vector2(1f));
    }

    public override void DoProgress(float progress)
    {
        // Unlocked objects open ten times faster; a missing parameter counts as false.
        if (_entityController.Parameters.GetBool("object-unlocked", false))
        {
            progress *= 10;
        }
        progress *= 1f;
        base.DoProgress(progress);
    }
}
