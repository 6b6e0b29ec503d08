/*
 * Confines the player to a ring around this entity, sprays arrow projectiles across that ring and
 * steers the camera, with number keys choosing the camera mode and the arena size at run time.
 * Update reads the keys, clamps the player between 56 units and the radius from GetRadius, may
 * spawn a pair of arrows, then positions the camera by CameraMode. BeforeRender draws the same two
 * boundaries as debug circles, so GetRadius is the single source of the outer size for both
 * gameplay and drawing.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Calratec.Graphics;
using Calratec.GameModels;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.ProjectileFactory;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class RoundArenaController : AbstractController
{
    /// <summary>
    /// Keys 1, 2, 3, 7 and 8 set this to 0, 1, 2, 3 and 4; each value picks a case of the camera
    /// switch in Update.
    /// </summary>
    public int CameraMode;
    /// <summary>
    /// Keys 4, 5 and 6 set this to 0, 1 and 2; only GetRadius reads it.
    /// </summary>
    public int ArenaMode;

    public override void EntityInitialize()
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Because this is an else-if chain, at most one key is handled per frame, checked in the
        // order 1 to 8.
        if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D1))
        {
            CameraMode = 0;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D2))
        {
            CameraMode = 1;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D3))
        {
            CameraMode = 2;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D4))
        {
            ArenaMode = 0;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D5))
        {
            ArenaMode = 1;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D6))
        {
            ArenaMode = 2;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D7))
        {
            CameraMode = 3;
        }
        else if (InputManager.Pressed(Microsoft.Xna.Framework.Input.Keys.D8))
        {
            CameraMode = 4;
        }

        float radius = GetRadius();

        Vector2 dif = Globals.Game.Player.Position2 - Entity.Position2;
        float difLength = dif.Length();
        // Pulls the player back onto the outer circle along the same direction: with radius 180
        // and the player 200 away, dif / 200 * 180 puts them exactly 180 from the centre.
        if (difLength > radius)
        {
            Globals.Game.Player.Position2 = Entity.Position2 + dif / difLength * radius;
        }

        // The inner check still uses the distance measured before the outer clamp, and pushes the
        // player out to 56 units the same way.
        if (difLength < 56)
        {
            Globals.Game.Player.Position2 = Entity.Position2 + dif / difLength * 56;
        }

        var random = Globals.Random;
        // Rolled once per frame, so arrows appear on roughly 15% of frames and the rate grows with
        // frame rate.
        if (random.NextSingle() < 0.15f)
        {
            // A uniform angle over the full circle, since 6.2831855 is two pi.
            float angle = random.NextSingle() * 6.2831855f;
            int velocity = 128;
            // First arrow starts at the centre, 16 units up, and flies outward; its lifetime of
            // radius / velocity makes it stop at the edge, e.g. 180 / 128 is about 1.41 seconds.
            ClientProjectileFactory.CreateSingleProjectile(GameState.ProjectileSystem, Entity, new BaseProjectileArgs
            {
                Position = Entity.Position + new Vector3(0, 0, 16),
                Angle = angle,
                CanHaveVelocity = true,
                MaxProjectileLifeLength = radius / velocity,
                ProjectileDisplayId = "arrow",
                Velocity = velocity,
            }, new SingleProjectileArgs
            {
                CollisionCircleRadius = 4,
                CollisionHeight = 0.1f,
            }, 0);

            // Second arrow starts on the opposite edge (angle plus pi, at full radius) and flies
            // in the same direction, so it crosses in toward the centre over the same lifetime.
            ClientProjectileFactory.CreateSingleProjectile(GameState.ProjectileSystem, Entity, new BaseProjectileArgs
            {
                Position = Entity.Position + new Vector3(0, 0, 16) + (angle + MathF.PI).AngleToVector3() * radius,
                Angle = angle,
                CanHaveVelocity = true,
                MaxProjectileLifeLength = radius / velocity,
                ProjectileDisplayId = "arrow",
                Velocity = velocity,
            }, new SingleProjectileArgs
            {
                CollisionCircleRadius = 4,
                CollisionHeight = 0.1f,
            }, 0);
        }

        var camera = Globals.Game.Camera;

        // Mode 0 follows the player, 2 follows this entity, 1 centres on the midpoint, and 3 and 4
        // follow the player but shift vertically to keep this entity in view.
        switch (CameraMode)
        {
            case 0:
            {
                camera.FollowTarget(Globals.Game.Player);
                break;
            }
            case 2:
            {
                camera.FollowTarget(Entity);
                break;
            }
            case 1:
            {
                Globals.Game.Camera.Following = false;
                Vector2 newCenter = (Globals.Game.Player.Position2 + Entity.Position2) * 0.5f;
                Globals.Game.Camera.SetCenter(newCenter.X,newCenter.Y);
                break;
            }
            case 3:
            {
                camera.FollowTarget(Globals.Game.Player);
                
                // Mode 3 starts shifting once the vertical gap passes 1% of half the camera
                // height. With half height 100 and the entity 150 above, curveFactor = (150 - 1) /
                // 99, clamped to 1, so the centre moves 150 - 100 = 50 toward the entity and the
                // entity sits on the view's edge.
                float rectOffsetFactor = 0.99f;
                float followOffsetFactor = 1 - rectOffsetFactor;

                Vector2 playerPos = Globals.Game.Player.Position2;
                Vector2 bossPos = Entity.Position2;
                float halfHeight = camera.HitBox.Height / 2;
                float yDif = bossPos.Y - playerPos.Y;
                float yAbs = MathF.Abs(yDif);
                
                if (yAbs > halfHeight * followOffsetFactor)
                {
                    float curveFactor = (yAbs - halfHeight * followOffsetFactor) / (halfHeight * rectOffsetFactor);
                    curveFactor = MathHelper.Clamp(curveFactor, 0, 1);
                    playerPos += new Vector2(0, yDif - halfHeight * MathF.Sign(yDif)) * curveFactor;
                    // Following is cleared before SetCenter, as in mode 1, whenever the centre is
                    // set by hand.
                    camera.Following = false;
                    camera.SetCenter(playerPos.X, playerPos.Y);
                }

                break;
            }
            case 4:
            {
                camera.FollowTarget(Globals.Game.Player);
                
                Vector2 playerPos = Globals.Game.Player.Position2;
                Vector2 bossPos = Entity.Position2;
                float halfHeight = camera.HitBox.Height / 2;
                float yDif = bossPos.Y - playerPos.Y;
                float yAbs = MathF.Abs(yDif);
                // Mode 4 shifts only once the entity lies beyond half the camera height, and by
                // exactly the overshoot: with half height 100 and yDif of -160 the centre moves 60
                // toward it.
                if (yAbs > halfHeight)
                {
                    playerPos += new Vector2(0, yDif - halfHeight * MathF.Sign(yDif));
                    camera.Following = false;
                    camera.SetCenter(playerPos.X, playerPos.Y);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Brown marks the outer limit and black the 56-unit inner limit enforced in Update.
    /// </summary>
    public override void BeforeRender()
    {
        float radius = GetRadius();
        
        VisualDebug.CircleOutline(Entity.Position2, radius, 1f, Color.Brown);
        VisualDebug.CircleOutline(Entity.Position2, 56, 1f, Color.Black);
    }

    /// <summary>
    /// Gives 180 for ArenaMode 0, 360 for 1 and 256 for 2; any other value falls back to 180.
    /// </summary>
    public float GetRadius()
    {
        float radius = 180;
        if (ArenaMode == 1)
        {
            radius *= 2;
        }
        if (ArenaMode == 2)
        {
            radius = 256;
        }
        return radius;
    }
}
