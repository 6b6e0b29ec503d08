/*
 * Do-nothing player state: entry is always allowed and every hook is empty. The shared Instance,
 * built with a null controller, is the state machine's initial state.
 */
using Microsoft.Xna.Framework;

namespace Calratec.Entities.PlayerState;

public class NullPlayerState : PlayerState {
    public static readonly NullPlayerState Instance = new NullPlayerState(null!);

    public NullPlayerState(PlayerController playerController) : base(playerController) {
    }

    public override bool CheckCanEnter() {
        return true;
    }

    public override void OnEnter() {
    }

    public override void OnLeave() {
    }

    public override void Update(GameTime gameTime) {
    }
}
