/*
 * Animates a palette-swapped satyr brute on the client. EntityInitialize loads the SPAC copy for
 * palette_row and maps State 0 to 2 onto idle, walk and punch. Update sets walk playback speed and
 * footsteps whenever State is 1, faces the animation along the 8-way direction and advances it.
 * Animation message 3 and OnKilled both enter the die animation, which has no transition.
 */
using BM;
using Calratec.Combat;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;


namespace Calratec.Entities.Controllers.Other.BehaviorMachine
{
    [ControllerParameter("palette_row", 0)]
    public class SatyrBruteController : AbstractController
    {
        EntitySpacAnimationStateMachine animationStateMachine = null!;
        private TileBasedFootstepHandler footstepHandler = null!;

        /// <summary>
        /// The same path is used for the palette SPAC copy and for the death effects.
        /// </summary>
        const string PalettePath = "media/sprites/creatures/hostiles/goblin_brute2/satyr_palette";

        private int paletteRow;

        public override void EntityInitialize()
        {
            paletteRow = Parameters.GetInt("palette_row", 0);
            // Unlike the bandit, this does not check the base SPAC set for null first.
            Spac animations = SpacCopyManager.GetPaletteVersion("satyr_brute", PalettePath, paletteRow);

            animationStateMachine = new EntitySpacAnimationStateMachine(animations, new State[]
            {
                new("idle"),
                new("walk"),
                new("punch", false),
                new("die", false),
            }, new Transition[]
            {

            new (from: "*", @to: "idle", canTransitionFunc: () => State == 0),
            new (from: "*", @to: "walk", canTransitionFunc: () => State == 1),
            new (from: "*", @to: "punch", canTransitionFunc: () => State == 2),


            });


            animationStateMachine.SetState("idle", false);
            Entity.UsesSpac = true;
            animationStateMachine.Args = SpacRenderingArgs.Default;
            animationStateMachine.Args.SetDefaultEntityOffset(Entity);
            // The 22f and false here match the values the boss uses for its footsteps.
            footstepHandler = new TileBasedFootstepHandler(22f, false);
            Entity.GravityScale = 1.5f;

        }

        public override void Update(GameTime gameTime)
        {
            var currentState = animationStateMachine.CurrentState;
            // The check keys on State rather than the animation name, so scaling applies to
            // whatever animation is current once State is 1. A speed of 53.88 gives 1.0.
            if (State == 1)
            {
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 53.88f;
                footstepHandler.PlayFootstepSound(Entity, true);
            }

            animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();

            animationStateMachine.Update(Entity, Entity.Fdt);

        }

        #region Render

        public override void BeforeRender()
        {
            animationStateMachine.Draw(Entity);
        }

        #endregion
        #region Messages
        public override void ReceiveEntityAnimationMessage(byte animation)
        {
            if (animation == 3)
            {
                animationStateMachine.SetState("die", false);
                // State 3 matches none of the transitions and stops the walk branch in Update, so
                // die keeps playing.
                State = 3;

            }

            base.ReceiveEntityAnimationMessage(animation);
        }

        #endregion

        #region Events

        public override void OnDamaged(DamageResult damageResult)
        {
            if (damageResult.TotalDamageTaken <= 0f)
            {
                return;
            }

            // The hurt sound plays only for hits above 1 that leave health above zero.
            if (damageResult.TotalDamageTaken > 1f && Entity.Health - damageResult.TotalDamageTaken > 0f)
            {
                Entity.EmitSoundOneShot("event:/creature/Satyr/large/satyr_large_hurt");
            }
            base.OnDamaged(damageResult);
        }

        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            // Die is set before the death handler receives the state machine, along with Medium
            // size, the palette path and row, and 2f.
            animationStateMachine.SetState("die", false);
            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, animationStateMachine, null, CreatureDeathHandler.Size.Medium, PalettePath, paletteRow, 2f);
            Entity.EmitSoundOneShot("event:/hits/destruction/gore");
            Entity.EmitSoundOneShot("event:/creature/Satyr/large/satyr_large_die");
            return OnKilledBehaviour.PlayedCustomSound;
        }

        #endregion
    }
}
