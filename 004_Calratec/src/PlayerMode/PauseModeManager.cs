/*
 * Pause menu mode, flagged to pause a single-player game. Entering blocks player key binds under
 * the PauseModeManager key, opens the pause menu window on its own desktop and makes that desktop
 * current. Leaving closes PauseUi and removes the same blocker key.
 */
using Calratec.CandideUI;
using Calratec.Input;
using Calratec.World;
using Calratec.CalratecUI;

namespace Calratec.PlayerMode;

public class PauseModeManager : AbstractModeManager
{
    public static readonly PauseModeManager Instance = new() { ShouldPauseInSinglePlayer = true };

    public override CandideDesktop CandideDesktop { get; set; } = new();

    private void Unpause()
    {
        PauseUi.CloseAll();
        Globals.Game.SetModeManager(StandardModeManager.Instance);
    }

    public override void OnEntering()
    {
        PlayerControllerKeyBinds.InputBlockers.Add("PauseModeManager");
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        ExteriorWorldHandler.WorldMap?.CancelOverlay();
        PauseUi.Initialize(CandideDesktop);

        var pauseMenuWindow = PauseUi.GetWindow(false);
        pauseMenuWindow.ResumeAction = () =>
        {
            Globals.Game.SetModeManager(StandardModeManager.Instance);
        };
        pauseMenuWindow.Show(CandideDesktop);

        CandideUiSystem.SetDesktop(CandideDesktop);
    }

    public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        // Left Alt held while Enter is pressed leaves pause mode through Unpause.
        if (InputManager.Down(Microsoft.Xna.Framework.Input.Keys.LeftAlt) &&
            InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.Enter))
        {
            Unpause();
            return;
        }

        // Once every window on the desktop has been closed, the pause menu is shown again with the
        // same resume action, so the desktop never stays empty while paused.
        if (CandideDesktop.ChildrenCount == 0)
        {
            var pauseMenuWindow = PauseUi.GetWindow(false);
            pauseMenuWindow.ResumeAction = () =>
            {
                Globals.Game.SetModeManager(StandardModeManager.Instance);
            };
            pauseMenuWindow.Show(CandideDesktop);
        }
    }

    public override void OnLeaving()
    {
        PauseUi.CloseAll();
        PlayerControllerKeyBinds.InputBlockers.Remove("PauseModeManager");
    }
}
