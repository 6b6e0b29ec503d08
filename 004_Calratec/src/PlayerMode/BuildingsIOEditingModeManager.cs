/*
 * Mode that waits for CancelAction to return to StandardModeManager and meanwhile draws the
 * software cursor, using the construction cursor sheet with the icon frame of
 * ConstructionModeManager.PlacingConstruction.
 */
using Calratec.CandideUI;
using Calratec.Input;
using Calratec.PlayerMode.Construction;
using Calratec.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode;

public class BuildingsIOEditingModeManager : AbstractModeManager
{
    public static BuildingsIOEditingModeManager Instance = new();

    public override CandideDesktop CandideDesktop { get; set; } = new();


    public override void OnEntering()
    {
        CandideExtendedInteractionsHandler.ResetDraggedContent();
    }

    private void Exit()
    {
        Globals.Game.SetModeManager(StandardModeManager.Instance);
    }

    public override void Update(GameTime gameTime)
    {
        if (Keybinds.CancelAction.Pressed())
        {
            Exit();
            return;
        }

        var mouseOverGui = ConstructionModeManager.Instance.IsMouseOverGui;
    }

    public override void OnLeaving()
    {
        PlayerControllerKeyBinds.InputBlockers.Remove("BuildingsIOEditingModeManager");
    }

    public override void DrawCursor(SpriteBatch batch)
    {
        if (Globals.HardwareCursor)
            return;

        // The plain pointer is used while content is dragged or the mouse is over the UI.
        if (CandideExtendedInteractionsHandler.DraggedContent != null || IsMouseOverGui)
        {
            InputManager.CursorPointerSprite.Draw(batch, InputManager.MouseWindowPosition, 0, Globals.MouseScale);
        }
        else
        {
            // Each frame closes 30% of the gap to the target angle. Holding UiPrimary eases toward
            // -π/8, so 0 becomes about -0.118 after one frame, and releasing eases back to 0.
            if (Keybinds.UiPrimary.Down())
                InputManager.CursorRotation -=
                    (InputManager.CursorRotation + System.MathF.PI / 8) * 0.3f;
            else
                InputManager.CursorRotation -=
                    (InputManager.CursorRotation - 0) * 0.3f;
            // The sprite is scaled by MouseScale * 2 around origin (16,16) and shifted 28 *
            // MouseScale on both axes from the mouse. Frame 0 is used when nothing is being
            // placed.
            InputManager.ConstructionModeCursorSpriteSheet.DrawRotation(batch,
                InputManager.MouseWindowPosition + Vector2.One * 14 * Globals.MouseScale * 2,
                ConstructionModeManager.PlacingConstruction?.CursorIconFrame ?? 0,
                InputManager.CursorRotation, Vector2.One * 16, Globals.MouseScale * 2);
        }
    }
}
