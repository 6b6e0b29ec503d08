/*
 * Mode whose only work is activating the RTS input controller when entered; its update and leaving
 * steps, and the public Entering method, do nothing.
 */
using Calratec.CandideUI;
using Calratec.Input;
using Microsoft.Xna.Framework;

namespace Calratec.PlayerMode;

public class FreeCameraModeManager : AbstractModeManager
{
    public static readonly FreeCameraModeManager Instance = new();

    public override CandideDesktop CandideDesktop { get; set; } = new();

    public void Entering()
    {
    }

    public override void OnEntering()
    {
        RtsPlayerInputController.Activate();
    }

    public override void Update(GameTime gameTime)
    {
    }

    public override void OnLeaving()
    {
    }
}
