/*
 * Controls a cyclops falling-rock projectile and provides debris-particle helpers. The rock falls
 * at 0.6 gravity without a shadow and shakes the camera when it lands. While it is more than 1
 * unit above the floor, a flat sprite is drawn at floor level with an alpha based on the height;
 * closer than that, the rock is hidden. The static helpers share one debris sheet and spawn
 * bouncy, pushable particles, either around a point or scattered over a floor rectangle.
 */
using Calratec.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.Cyclops;

public class FallingRockProjectileController : AbstractController
{
    public static readonly SpriteSheet ParticleSprites = Content.SpriteSheet("media/sprites/boss/cyclops/cyclops_fallingrocks_debris", 16, 16);
    
    public override void EntityInitialize()
    {
        Entity.GravityScale = 0.6f;
        Entity.HasNoShadow = true;
    }

    public override void OnHitTheGround()
    {
        // Each landing adds 0.3 camera trauma.
        Globals.Game.Camera.AddTrauma(0.3);
    }

    public override void BeforeRender()
    {
        // Within 1 unit of the floor the rock is hidden and the floor sprite is skipped.
        if (Entity.HeightFromFloor <= 1)
        {
            Entity.Visible = false;
            return;
        }

        var pos = Entity.Position;
        pos.Z = Entity.FloorHeight;
        // Frame 3 of the rock's sheet is drawn flat at floor height. Its alpha comes from the
        // height over the 0 to 450 range, eased with QuadOut and mapped between 0.8 and 0.
        DeferredRenderer.DrawHorizontalSprite(Entity.SpriteSheet, 3, pos, new(1, 1, 1, CandideMathHelper.InterpolateBetween(CandideMathHelper.From0To1Between(Entity.HeightFromFloor, 0, 450).QuadOut(), 0.8f, 0)));
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // Removing the rock always bursts 12 debris particles at its last position.
        SpawnParticles(Entity.Position, 12);
    }

    public static void SpawnParticles(Vector3 position, int amount)
    {
        var r = Globals.ParticleRandom;
        SpriteSheet spriteSheet = ParticleSprites;
        // One Drawable is reused for every particle, with only Frame changed on each pass, and
        // passed by ref to the spawner.
        Drawable drawable = new Drawable
        {
            Color = Vector4.One,
            Vertical = true,
            Sprite = spriteSheet,
            Offset = new Vector3(0, 8, 0)
        };
        for (int i = 0; i < amount; i++)
        {
            // The frame is chosen at random from every column of the debris sheet.
            drawable.Frame = r.Next(spriteSheet.ColumnCount);
            Vector3 randomDirection = ParticleHelper.GetRandomDirectionVelocity(80, zMax: 100);
            ParticleHelper.SpawnBouncyPushableParticle(position, randomDirection, ref drawable, 1, -1, -1, r.NextFloat(3, 6));
        }
    }

    public static void SpawnParticlesHorizontallyDownwards(Vector3 position, int amount = 1)
    {
        var r = Globals.ParticleRandom;
        SpriteSheet spriteSheet = ParticleSprites;
        Drawable drawable = new Drawable
        {
            Color = Vector4.One,
            Vertical = true,
            Sprite = spriteSheet,
            Offset = new Vector3(0, 8, 0)
        };
        for (int i = 0; i < amount; i++)
        {
            drawable.Frame = r.Next(spriteSheet.ColumnCount);
            Vector3 randomDirection = ParticleHelper.GetRandomDirectionVelocity(80, zMax: 100);
            // Only directions with Y at least 1 spawn, so fewer than amount particles may appear,
            // possibly none with the default of 1.
            if (randomDirection.Y >= 1)
            {
                ParticleHelper.SpawnBouncyPushableParticle(position, randomDirection, ref drawable, 1, -1, -1, r.NextFloat(3, 6));
            }
        }
    }

    public static void SpawnFloorParticles(RectangleF area, int amount)
    {
        var r = Globals.ParticleRandom;
        SpriteSheet spriteSheet = ParticleSprites;
        Drawable drawable = new Drawable
        {
            Color = Vector4.One,
            Vertical = true,
            Sprite = spriteSheet,
            Offset = new Vector3(0, 8, 0)
        };
        for (int i = 0; i < amount; i++)
        {
            // The floor helpers only pick from the first 5 frames.
            drawable.Frame = r.Next(5);
            var randomDirection = ParticleHelper.GetRandomDirectionVelocity(32, 40, 70);
            // Each particle starts at a random point inside the area, converted to a Vector3 from
            // its X and Y.
            ParticleHelper.SpawnBouncyPushableParticle(r.NextInRectangle(area).ToVector3Xy(), randomDirection, ref drawable, 1, -1, -1, r.NextFloat(0.6f, 0.9f));
        }
    }

    public static void SpawnFloorParticles2(RectangleF area, int amount)
    {
        var r = Globals.ParticleRandom;
        SpriteSheet spriteSheet = ParticleSprites;
        Drawable drawable = new Drawable
        {
            Color = Vector4.One,
            Vertical = true,
            Sprite = spriteSheet,
            Offset = new Vector3(0, 8, 0)
        };
        for (int i = 0; i < amount; i++)
        {
            drawable.Frame = r.Next(5);
            var randomDirection = ParticleHelper.GetRandomDirectionVelocity(32, 40, 70);
            // Same as SpawnFloorParticles, except the last argument is 4 times larger: 2.4 to 3.6
            // instead of 0.6 to 0.9.
            ParticleHelper.SpawnBouncyPushableParticle(r.NextInRectangle(area).ToVector3Xy(), randomDirection, ref drawable, 1, -1, -1, r.NextFloat(0.6f, 0.9f) * 4);
        }
    }
}
