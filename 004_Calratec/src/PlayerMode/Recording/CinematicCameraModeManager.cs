/*
 * Singleton player mode for cinematic camera use: entering activates the cinematic input
 * controller and hides the health bar, and leaving shows the health bar again. Each Update only
 * checks the cancel keybind, which switches back to the standard mode manager; the desktop is
 * empty and DrawUI draws nothing.
 */
using Calratec.CandideUI;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.PlayerMode.Recording;

public class CinematicCameraModeManager : AbstractModeManager
{
    public static readonly CinematicCameraModeManager Instance = new CinematicCameraModeManager();
    
    public override CandideDesktop CandideDesktop { get; set; } = new CandideDesktop();

    /// <summary>
    /// A private constructor means Instance is the only object.
    /// </summary>
    private CinematicCameraModeManager()
    {
    }

    
    public override void OnEntering()
    {
        CinematicPlayerInputController.Activate();
        Globals.Game.Healthbar.Visible = false;
    }

    public override void Update(GameTime gameTime)
    {
        if (Keybinds.CancelAction.Pressed())
        {
            Exit();
            return;
        }
    }

    public override void OnLeaving()
    {
        Globals.Game.Healthbar.Visible = true;
    }
    
    public void Exit()
    {
        Globals.Game.SetModeManager(StandardModeManager.Instance);
    }

    public override void DrawUI(SpriteBatch batch)
    {
        
    }
}
