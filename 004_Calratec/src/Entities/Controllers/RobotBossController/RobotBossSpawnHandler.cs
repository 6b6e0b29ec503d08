/*
 * Static helpers for the boss arena: picking a random drop-in point inside the arena bounds and
 * spawning falling stone debris as particles. Spawn points use Globals.Random, while the debris
 * uses Globals.ParticleRandom. SpawnRubble scatters wall particles high above the arena floor with
 * a fast downward velocity, and their gravity, friction and collision settings bring them down.
 */
using System;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Entities.ControllerSets.RobotBoss;
using Microsoft.Xna.Framework;
using Shared.Entity;
using SpriteSheet = DorleZa.Shared.Graphics.SpriteSheet;

namespace Calratec.Entities.Controllers.RobotBossController
{
    public static class RobotBossSpawnHandler
    {
        public static readonly Guid JumpingSkullId = Guid.Parse("7aa34b5b-6133-4064-b865-3c6d8c7bc0d0");
        public static readonly Guid BombId = Guid.Parse("b57a9322-cb44-42ff-8819-38b625e9ddf6");
        public static readonly Guid BlockId = Guid.Parse("9ecf72aa-f681-49e6-a82c-1ddeea419e8a");
        public static readonly Guid CrateId = Guid.Parse("2bf2585b-33cd-40e6-a396-9f678c8c5249");

        private static readonly
            System.Collections.Generic.Dictionary<string, string> EntityStunParameter = new()
            {
                { "stun", "2" }
            };

        /// <summary>
        /// X and Y are uniform inside the arena inset by 16 on each side, and Z is ArenaZ + 32 *
        /// 20, that is 640 above ArenaZ, so the spawn starts high in the air.
        /// </summary>
        public static Vector3 GetRandomSpawnPosition()
        {
            float width = RandomHelper.NextFloat(Globals.Random, RobotBossFightConstants.ArenaLeft + 16,
                RobotBossFightConstants.ArenaRight - 16);
            float height = RandomHelper.NextFloat(Globals.Random, RobotBossFightConstants.ArenaTop + 16,
                RobotBossFightConstants.ArenaBottom - 16);
            return new Vector3(width, height, RobotBossFightConstants.ArenaZ + 32 * 20);
        }

        public static void SpawnHealthPotion(EntitySystem entitySystem)
        {
        }

        /// <summary>
        /// Shared 32×32 debris sheet used by every wall particle.
        /// </summary>
        public static readonly SpriteSheet StoneParticleSheet =
            DorleZa.Shared.Content.SpriteSheet("media/particles/debris/stone_dungeon_wall_particles_bronze", 32, 32);

        public static void SpawnRubble(int count)
        {
            for (int i = 0; i < count; i++)
            {
                float x = RandomHelper.NextFloat(Globals.ParticleRandom, RobotBossFightConstants.ArenaLeft + 16,
                    RobotBossFightConstants.ArenaRight - 16);
                float y = RandomHelper.NextFloat(Globals.ParticleRandom, RobotBossFightConstants.ArenaTop + 16,
                    RobotBossFightConstants.ArenaBottom - 16);
                // Heights fall between ArenaZ + 608 and ArenaZ + 672, a band around the 640 used
                // for spawn points.
                float z = RandomHelper.NextFloat(Globals.ParticleRandom, RobotBossFightConstants.ArenaZ + 32 * 19,
                    RobotBossFightConstants.ArenaZ + 32 * 21);
                // Each piece drifts at most 16 on X and Y and falls at 300 to 340; passing true
                // allows the frames that only bigBlocks can produce.
                SpawnWallParticle(new Vector3(x, y, z),
                    new Vector3(RandomHelper.NextFloat(Globals.ParticleRandom, -16, 16),
                        RandomHelper.NextFloat(Globals.ParticleRandom, -16, 16),
                        -RandomHelper.NextFloat(Globals.ParticleRandom, 300f, 340f)), true);
            }
        }

        public static void SpawnWallParticle(Vector3 position, Vector3 velocity, bool bigBlocks)
        {
            var rand = Globals.ParticleRandom;
            int particle = ParticleSystem.NewParticle();
            ParticleSystem.Position[particle] = new Position { Vector = position };
            ParticleSystem.General[particle].TimeScale = 1;
            // Lifetime 1 * 60 at time scale 1.
            ParticleSystem.General[particle].MaxLifeLength = 1f * 60f;
            // Frames 0 and 1 can appear only with bigBlocks, since the other roll starts at 2.
            // Even then they survive only if the re-roll lands on them again, which makes them
            // rarer than the other frames.
            int frame = bigBlocks ? rand.Next(0, 11) : rand.Next(2, 11);
            if (frame == 0 || frame == 1) frame = rand.Next(0, 5);
            ParticleSystem.Drawable[particle] = new Drawable
            {
                Color = Vector4.One,
                Offset = new Vector3(0, 1, 0),
                Frame = frame,
                Vertical = false,
                Sprite = StoneParticleSheet
            };
            ParticleSystem.Mask[particle] = ParticleMasks.Velocity |
                                            ParticleMasks.Drawable |
                                            ParticleMasks.Pushable |
                                            ParticleMasks.Collision |
                                            ParticleMasks.Gravity |
                                            ParticleMasks.Friction;
            ParticleSystem.Velocity[particle] = new Velocity { Vector = velocity };
            ParticleSystem.Gravity[particle] = new Gravity { GravityScale = 1 };
            ParticleSystem.Friction[particle] = new Friction { GroundFriction = 30f * 32, AirFriction = 0f };
            ParticleSystem.Collision[particle] = new Collision { Bounciness = 0.15f };
            // Frames 0 and 1 cannot be pushed, and they get air friction 120 on top of the same
            // ground friction 30 * 32 = 960.
            if (frame == 0 || frame == 1)
            {
                ParticleSystem.Mask[particle].RemoveFlag(ParticleMasks.Pushable);
                ParticleSystem.Friction[particle].GroundFriction = 30 * 32;
                ParticleSystem.Friction[particle].AirFriction = 30f * 4;
            }
        }
    }
}
