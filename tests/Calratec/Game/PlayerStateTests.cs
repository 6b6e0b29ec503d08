using Calratec;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels;
using Calratec.Input;
using Calratec.Multiplayer.Models;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Shared.Entity;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Game;

[Collection(SharedDataCollection.Name)]
public class PlayerStateTests
{
    /// <summary>
    /// A javelin held ready (the right button down) takes the movement keys as the bow's charge
    /// does: a running player who lets the keys go stops (the run's acceleration stayed).
    /// </summary>
    [Fact]
    public void ARunningPlayerWhoHoldsAJavelinReadyStopsWhenTheKeysAreLetGo()
    {
        var controller = KeyBindsTests.StartStandardMode();
        try
        {
            controller.Entity = new EntitySystem(1).NewEntityWrapper()!;
            controller.WeaponAttackState.Button = AttackButton.OffHandRightClick;
            GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = TestClient.NewCharacter("Ann"), IsLocalPlayer = true };
            (InputManager.MouseActive, InputManager.NewMouseState) = (false, new MouseDataState(new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released)));
            controller.Entity.Accelerate(Vector2.UnitX);

            new JavelinChargeUpState(controller, new PlayerStateMachine()).Update(new GameTime());
            Assert.Equal(Vector3.Zero, controller.Entity.Acceleration);
        }
        finally
        {
            (InputManager.MouseActive, InputManager.NewMouseState, Globals.Game, Content.DefaultTexture) = (true, new MouseDataState(false), null, null);
        }
    }
}
