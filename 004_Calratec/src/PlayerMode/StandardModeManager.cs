/*
 * Default play mode. Entering activates the standard player input controller, makes this mode's
 * desktop current and initializes PlayerUi on it. Leaving clears all input blockers, closes every
 * window and detaches the desktop. Update checks inputs in a fixed priority order and returns
 * after the first shortcut it acts on, while the draw methods render the player's in-world UI,
 * construction site and weapon switch UI, controller hotkeys and a two-part software cursor.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.ImmediateUi;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using Calratec.Input;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode.Construction;
using Calratec.Scripts;
using Calratec.Scene;
using Calratec.Sound;
using Calratec.Toolkit;
using Calratec.UISystems;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CalratecUI;

namespace Calratec.PlayerMode;

/// <summary>
/// Normal play mode: it handles shortcut keys for the player windows, the pause menu, furniture's
/// hitting mode and the cursor.
/// </summary>
public class StandardModeManager : AbstractModeManager
{
    public static readonly StandardModeManager Instance = new();
    public static readonly SpriteSheet InWorldWindowBaseSheet = DorleZa.Shared.Content.SpriteSheet(@"media/interface/windowbase2",5,5);
    public override CandideDesktop CandideDesktop { get; set; } = new();

    public override void OnEntering()
    {
        StandardPlayerInputController.Activate();

        CandideUiSystem.SetDesktop(CandideDesktop);

        HUDHandler.CurrentController = HUDController.None;
        PlayerUi.Initialize(Instance.CandideDesktop);
    }


    public override void Update(GameTime gameTime)
    {
        // While the local player is dead or removed, dragged content is dropped and player windows
        // are closed, and processing continues.
        if (Globals.IsLocalPlayerDeadOrRemoved)
        {
            if (PlayerUi.IsShowingPlayerUi)
            {
                CandideExtendedInteractionsHandler.ResetDraggedContent();
                PlayerUi.CloseAllNonOverlay(CandideDesktop, false);
            }
        }

        // Active dialogue blocks every check below, including controller hotkeys.
        if (ScriptHandler.DialogueIsActive)
            return;

        if (InputState.UsingController)
            HotKeyManager.Update();

        // Mouse over an ImGui panel blocks the remaining key checks, after controller hotkeys have
        // already been updated.
        if (ImGuiAssist.MouseIsOverImgui())
            return;

        // A set flag swallows this frame's remaining shortcuts and is then cleared, so it affects
        // exactly one frame.
        if (Globals.Game.PlayerController.JustCancelledAction)
        {
            Globals.Game.PlayerController.JustCancelledAction = false;
            return;
        }

        if (Keybinds.CancelAction.Pressed())
        {
            // CancelAction first drops text input focus. Otherwise, while an action is in progress
            // or a placement is running, it stops here so no later shortcut fires this frame. In
            // other states processing continues.
            if (CandideUiSystem.InputFocusableElement != null)
            {
                CandideUiSystem.InputFocusableElement = null;
                return;
            }

            switch (Globals.Game.PlayerController.StateMachine.CurrentStateName)
            {
                case "ActionInProgressState":
                case "PlacingState":
                    return;
            }
        }

        // Creator mode skips all shortcut handling below.
        if (Globals.CreatorMode)
        {
            return;
        }

        if (Keybinds.UiClose.Pressed())
        {
            // Because of short-circuiting, non-overlay windows are closed only when no modal
            // exists. Either an existing modal or a successful close stops further handling.
            if (CandideModalWindow.ModalAlreadyExists(CandideDesktop) ||
                PlayerUi.CloseAllNonOverlay(CandideDesktop))
                return;
        }

        if (Keybinds.OpenPauseMenu.Pressed())
        {
            if (Globals.CreatorMode) return;
            // Marks this frame's UiClose press as consumed before control passes to
            // PauseModeManager.
            Keybinds.UiClose.PressConsumed = true;
            Globals.Game.SetModeManager(PauseModeManager.Instance);
            return;
        }
        
        // The inventory toggles only while no controller UI element has focus, and closing plays
        // the inventory-close sound.
        if (PlayerControllerKeyBinds.BindInventory.Pressed() 
            && ControllerUiInputSystem.FocusedElement == null)
        {
            if (!PlayerUi.IsShowingPlayerUi)
            {
                PlayerUi.OpenInventory(CandideDesktop);
            }
            else
            {
                SoundPlayer.PlayEventOneShot("event:/interface/player inventory/ui_inventory_close");
                PlayerUi.CloseAllNonOverlay(CandideDesktop);
            }
            
            return;
        }
        
        if (PlayerControllerKeyBinds.BindQuests.Pressed())
        {
            // The != true comparison treats a null window as closed, so it gets opened. The same
            // pattern is used for skills and the world map.
            if (PlayerUi.ObjectivesWindow?.Visible != true)
                PlayerUi.ShowObjectivesWindow();
            else
                PlayerUi.CloseAllNonOverlay(CandideDesktop);
                
            return;
        }
        if (PlayerControllerKeyBinds.BindSkillsAndFavours.Pressed())
        {
            if (PlayerUi.SkillsAndFavourWindow?.Visible != true)
                PlayerUi.ShowSkillsAndFavoursWindow();
            else
                PlayerUi.CloseAllNonOverlay(CandideDesktop);

            return;
        }
        
        if (PlayerControllerKeyBinds.BindSwitchHittingMode.Pressed())
        {
            // The hitting-mode toggle is flipped locally and the new value is sent through
            // PlayerService.
            GameState.FurnitureMode = !GameState.FurnitureMode;
            PlayerService.SendSetFurnitureMode(GameState.FurnitureMode);
            return;
        }

        if (PlayerControllerKeyBinds.BindInteractiveWorldMap.Pressed()
            && ControllerUiInputSystem.FocusedElement == null
            && CandideUiSystem.InputFocusableElement == null)
        {
            

            if (PlayerUi.WorldOverviewWindow?.Visible != true)
                PlayerUi.ShowWorldMap();
            else
                PlayerUi.CloseAllNonOverlay(CandideDesktop);

            return;
        }
    }

    public override void OnLeaving()
    {
        PlayerControllerKeyBinds.InputBlockers.Clear();
        CandideDesktop.CloseAll();
        PlayerUi.IsShowingPlayerUi = false;
        CandideUiSystem.SetDesktop(null);
    }

    public override void DrawInWorldUi(SpriteBatch batch)
    {
        if(Globals.Game.PlayerController.Entity.Removed)
            return;
        
        Globals.Game.PlayerController.DrawInWorldUI(batch);
    }

    public override void DrawUI(UiRenderContext renderContext)
    {
        // With controller UI enabled, a far off-screen point is passed instead of the mouse
        // position.
        var pos = CandideUiSystem.ControllerEnabled
            ? new Vector2(-99999, -99999)
            : InputManager.MouseWindowPosition;
        ConstructionSitesSystem.DrawConstructionSiteUi(renderContext, pos);

        WeaponSwitchUi.DrawUi(renderContext);

        if (InputState.UsingController)
            HotKeyManager.Draw(renderContext.SpriteBatch);
    }

    public override void DrawCursor(SpriteBatch batch)
    {
        if (Globals.HardwareCursor)
            return;

        if (CandideExtendedInteractionsHandler.DraggedContent != null || IsMouseOverGui || MouseUiInputSystem.DraggedElement != null)
        {
            InputManager.CursorPointerSprite.Draw(batch, InputManager.MouseWindowPosition, 0, Globals.MouseScale);
        }
        else
        {
            var playerScreenPos = Globals.Game.Player.Position.ToScreenSpace();
            var deltaVector = InputManager.MousePosition - playerScreenPos;
            float deltaLength = deltaVector.Length();
            Vector2 deltaVectorNormalized = Vector2.Zero;
            // A zero distance leaves the direction at zero and avoids dividing by zero.
            if (deltaLength > 0f)
            {
                deltaVectorNormalized = deltaVector / deltaLength;
            }
            var color = Color.White;
            Vector2 offset = deltaVectorNormalized;
            // The second sprite is pulled back toward the player by half the distance to the
            // mouse, capped at 24, times CameraScale. With CameraScale 2, a mouse 10 units away
            // gives an offset of 10, and one 100 units away gives 48.
            offset *= Globals.CameraScale *  -MathF.Min(6 * 4, deltaLength * 0.5f);
            InputManager.Cursor2Sprite.DrawCenteredRotation(batch, InputManager.MouseWindowPosition + offset, 0, 0f, Globals.CameraScale, color);
            
            // Holding Attack eases the rotation 30% per frame toward -π/8; releasing eases it back
            // to 0.
            if (Keybinds.Attack.Down())
                InputManager.CursorRotation -=
                    (InputManager.CursorRotation + MathF.PI / 8) * 0.3f;
            else
                InputManager.CursorRotation -=
                    (InputManager.CursorRotation - 0) * 0.3f;
            InputManager.CursorSprite.DrawRotation(batch,
                InputManager.MouseWindowPosition + Vector2.One * 14 * Globals.MouseScale * 2,
                0,
                InputManager.CursorRotation, Vector2.One * 16, Globals.MouseScale * 2);
        }
    }

}
