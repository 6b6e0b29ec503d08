/*
 * Animates a legless crawling creature from the entity's integer State, movement and facing, draws
 * it on each render pass, and handles its death effects. EntityInitialize must run before Update
 * or BeforeRender, because it builds the palette-specific state machine that both of them use.
 * Update sets the crawl playback speed and the 8-way direction, then advances the machine.
 * OnKilled uses _isDead so that death sounds and body parts are played only on the first kill.
 */
using static Calratec.Combat.DeathHelper;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Scene;
using Calratec.Sound;
using DorleZa.Shared;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.ZombieController.ZombieCrawlController
{
    [ControllerParameter("palette_row", 0)]
    public class FallenCrawlerController : AbstractController
    {
        private EntitySpacAnimationStateMachine _animationStateMachine;
        private int _paletteRow;
        private bool _isDead;
        static SpriteSheet PartsSpriteSheet = Content.SpriteSheet("media/sprites/creatures/hostiles/fallen_nolegs1/fallen_legless_parts",32,32);


        public override void EntityInitialize()
        {
            _paletteRow = Parameters.GetInt("palette_row");

            var spac = SpacCopyManager.GetPaletteVersion("fallen_crawler_animations", PalettePath, _paletteRow);
            // Each transition starts from "*", so the animation follows State from any current
            // state: 0 gives idle, 1 gives crawl and 2 gives attack.
            _animationStateMachine = new EntitySpacAnimationStateMachine(spac, new[]
            {
                new State("idle"),
                new State("crawl", true, null, 2f),
                new State("attack"),
            }, new[]
            {
                new Transition("*", "idle", () => State == 0),
                new Transition("*", "crawl", () => State == 1),
                new Transition("*", "attack", () => State == 2),
            });

            _animationStateMachine.SetState("idle");
            Entity.UsesSpac = true;
            _animationStateMachine.Args = SpacRenderingArgs.Default;
            _animationStateMachine.Args.SetDefaultEntityOffset(Entity);

        }
        
        public override void Update(GameTime gameTime)
        {
            var currentState = _animationStateMachine.CurrentState;
            if (currentState.StateName == "crawl")
            {
                // Playback speed follows the actual movement speed. For example, walking 53 units
                // in a 0.5 frame time gives 106 per unit of time, so TimeScale is 1, and half that
                // distance gives 0.5.
                currentState.TimeScale = (Entity.DistanceWalked / Entity.Fdt) / 106f;
            }
            // Reduces the facing to one of 8 directions for picking the sprite row.
            _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
            _animationStateMachine.Update(Entity, Entity.Fdt);


            base.Update(gameTime);
        }

        /// <summary>
        /// Static initializers run in textual order, so this one must stay below PartsSpriteSheet,
        /// or the sheet would still be null here.
        /// </summary>
        private static readonly DeathPartsArgs DeathPartsArgs = new()
        {
            PartsSpriteSheet = PartsSpriteSheet,
            BaseVelocity = 30f,
            DrawNonRollParticlesVertically = false,
            DrawRollParticlesVertically = true,
            VerticalParticleOffset = new Vector3(0, 7, 6),
            RandomizeFrames = true,
            RollFrame = 7
        };


        public override void ReceiveEntityVfxMessage(byte vfx)
        {
            
        }


        public override OnKilledBehaviour OnKilled(EntityKillInfo info)
        {
            // A repeated kill returns the same result without replaying the sounds or spawning
            // parts again.
            if (_isDead)
            {
                return OnKilledBehaviour.PlayedCustomSound;
            }

            _isDead = true;
            Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
            Entity.EmitSoundOneShot("event:/creature/zombie/zombie_die", 1f, 1.1f);

            VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, null, DeathPartsArgs);

            return OnKilledBehaviour.PlayedCustomSound;
        }

        public override void BeforeRender()
        {
            _animationStateMachine.Draw(Entity);
        }

        static string PalettePath = "media/sprites/creatures/hostiles/new_fallen/fallen_legless_palette";
    }
}
