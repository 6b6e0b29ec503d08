/*
 * Tree-cutting action that will not start without an equipped lumber axe. It draws two vertical
 * bars: one fills with progress, and the other carries a line that climbs as Timer runs toward
 * Length. Key handling comes from the base class.
 */
using System.Text;
using Calratec.GameModels.Helpers;
using Calratec.Graphics;
using Calratec.Multiplayer;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.ActionInProgress;
using Shared.Entity;
using Shared.Models.Items;
using Shared.Text;

namespace Calratec.ActionInProgress;
public class CutTreeActionInProgress : ClientActionInProgress
{
    public override bool Verify()
    {
        if (PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.LumberAxe) == null)
        {
            // Without an axe the player sees a warning message and Verify returns false.
            CalratecUI.PlayerWarningMessage.Add(StringDefinitions.GetString("Gui_Warning_NoLumberAxe"));
            return false;
        }
        return true;
    }

    public override void OnFail(bool faultyHit)
    {
    }
    public static readonly SpriteSheet BuildBarSpriteSheet = Content.SpriteSheet("media/interface/buildbar_buildbar", 48, 8);
    public static readonly SpriteSheet PointerSpriteSheet = Content.SpriteSheet("media/interface/cursor_pointer", 9, 9);
    public override void Draw(SpriteBatch batch)
    {
        var viewportWidth = Globals.GraphicsDevice.Viewport.Width;
        var viewportHeight = Globals.GraphicsDevice.Viewport.Height;
        int width = BuildBarSpriteSheet.SpriteWidth * Globals.InterfaceScale;
        int height = BuildBarSpriteSheet.SpriteHeight * Globals.InterfaceScale;

        Vector2 offset = new Vector2(0, -36) * Globals.InterfaceScale;
        // The build-bar sprite size is centered on the viewport, then moved up by 36 times
        // InterfaceScale.
        Vector2 center = new((viewportWidth - width), (viewportHeight - height)); center /= 2;
        center += offset;


        // These bar sizes are plain pixels and are not multiplied by InterfaceScale.
        int rectWidth = 30;
        int rectHeight = 200;
        // anchor is the top-left of the timer bar, 40 px left of and 200 px above the center. The
        // progress bar sits another 60 px further left.
        Vector2 anchor = center - new Vector2(40, rectHeight);
        Vector2 indDir = new Vector2(0, rectHeight);

        Vector2 upDir = new(0, 1);

        var drawPos = anchor + new Vector2(-60, 0);

        PrimitiveRenderer.DrawRect(batch, drawPos, rectWidth, rectHeight, Color.Black);
        // The red fill grows upward from the bottom: at 25% progress it starts 150 px down the 200
        // px bar and is 50 px tall. The pointer is placed at that same height.
        PrimitiveRenderer.DrawRect(batch, drawPos + indDir * (1 - (CurrentProgress / RequiredProgress)), rectWidth, rectHeight * (CurrentProgress / RequiredProgress), Color.Red);
        PointerSpriteSheet.Draw(batch, anchor + new Vector2(-60, 0) + indDir - indDir * (CurrentProgress / RequiredProgress), 0, Color.White, Globals.InterfaceScale);

        PrimitiveRenderer.DrawRect(batch, anchor, rectWidth, rectHeight, Color.Black);
        // The 2 px marker sits one pixel below the bar bottom when Timer is 0 and reaches the top
        // edge, plus that pixel, when Timer equals Length.
        PrimitiveRenderer.DrawRect(batch, anchor + upDir + indDir - indDir * (Timer / Length), rectWidth, 2, Color.White);
    }


    public CutTreeActionInProgress(ActionInProgressHitArea[] hitAreas, EntityWrapper entity, ActionInProgressAnimation animationType, IActionInProgressController controller, float requiredProgress, float length = 1) : base(hitAreas, entity, animationType, controller, requiredProgress, length)
    {
    }
}
