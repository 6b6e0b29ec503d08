using Calratec;
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels;
using Calratec.Input;
using Calratec.Multiplayer.Models;
using DorleZa.Shared;
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObteRa.World;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using Shared.Models.Skill;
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

    /// <summary>
    /// A player who steps over the void and back onto the ground beside its last safe point
    /// starts its next fall's timer afresh (it ran on from the first, so a short second step over
    /// the void counted as a long fall and put the player back).
    /// </summary>
    [Fact]
    public void AShortStepOverTheVoidAfterComingBackBesideTheLastSafePointLeavesThePlayerWhereItIs()
    {
        var controller = KeyBindsTests.StartStandardMode();
        try
        {
            var system = new EntitySystem(1);
            // On flat ground, with no terrain loaded.
            system.WorldHandler = new ServerWorldHandlerBridge(system);
            system.CollisionGroup.Initialize(system);
            var player = controller.Entity = system.NewEntityWrapper()!;
            (player.Fdt, player.StandingOnEntityId, player.Shape, player.Position) = (1 / 60f, -1, new CollisionCircle(6), new Vector3(32, 32, 0));
            void OverTheVoid(int frames)
            {
                player.FloorHeight = -SharedGlobals.TileSize;
                for (int frame = 0; frame < frames; frame++)
                    controller.UpdatePlayerResetTimer();
                player.FloorHeight = player.Position.Z;
            }
            controller.UpdateSafeResetPoints();

            // Half a second over the void, back a unit from the safe point, then a fifth of a second.
            OverTheVoid(30);
            player.Position += Vector3.UnitX;
            controller.UpdateSafeResetPoints();
            OverTheVoid(12);

            Assert.Equal(new Vector3(33, 32, 0), player.Position);
        }
        finally
        {
            (Globals.Game, Content.DefaultTexture) = (null, null);
        }
    }

    /// <summary>
    /// A shield raised toward a blow that brings its velocity but no hit position blocks it (the
    /// block read the missing position for its thud and threw).
    /// </summary>
    [Fact]
    public void AShieldBlocksABlowThatHasAVelocityButNoHitPosition()
    {
        var controller = KeyBindsTests.StartStandardMode();
        try
        {
            controller.Entity = new EntitySystem(1).NewEntityWrapper()!;
            (controller.StateMachine, controller.Entity.Energy) = (new PlayerStateMachine(), 100);
            // A new character holds each skill, as the character creation adds them.
            var character = TestClient.NewCharacter("Ann");
            character.Skills.CharacterSkills[CharacterSkillsHelper.Shields] = new CharacterSkill(CharacterSkillsHelper.Shields);
            GameState.LocalPlayer.Character = new ClientPlayerCharacter { Character = character, IsLocalPlayer = true };
            var shield = new ShieldHandler(controller, () => { });
            shield.TurnOn(new ShieldStats { BlockStrength = 1, BlockArcSize = 1, StrongBlockArcSize = 1 });
            // Raised a second before, past the perfect block's window.
            shield.Update(1f);

            // The player faces east; the blow travels west, into the shield.
            var blow = new DamageResult
            {
                TotalDamageTaken = 10,
                DamageInfo = new DamageInfo(default, DamageSourceType.Attack, controller.Entity, default, null!, null, -Vector3.UnitX, default),
            };
            shield.OnDamaged(blow);
            Assert.Equal(10, blow.BlockedDamage);
        }
        finally
        {
            (Globals.Game, Content.DefaultTexture) = (null, null);
        }
    }
}
