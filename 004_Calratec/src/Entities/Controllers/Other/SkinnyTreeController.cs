/*
 * Drives a breakable tree that wobbles when hit, can sway in the wind, sheds leaf particles on
 * damage and leaves two fading stump particles when killed. OnDamaged restarts the shared Timer
 * and picks a wobble strength and direction. Update advances that timer and the wind sway.
 * BeforeRender then adds a decaying oscillation to the wind rotation during the first SwayTime
 * seconds and writes the result into the mesh transform.
 */
using Calratec.Toolkit;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("swaying", true)]
[ControllerParameter("leave_stump", true)]
[ControllerParameter(typeof(SpriteSheet), "stump_sprite")]
[ControllerParameter(typeof(TextEditorFormType), "stump_texture")]
public class SkinnyTreeController : VariableTextureControllerBase
{
    /// <summary>
    /// Length in seconds of the hit wobble; the wobble amplitude reaches zero at this time.
    /// </summary>
    private const float SwayTime = 1f;
    public bool Swaying;
    private WindSway _windSway;
    public bool LeaveStump;
    private int _swayDirection;

    public override void EntityInitialize()
    {
        LeaveStump = Parameters.GetBool("leave_stump", true);
        // When false, Update and BeforeRender leave the mesh transform untouched, so the hit
        // wobble is not shown either.
        Swaying = Parameters.GetBool("swaying");
        //Setting variable texture 'texture'
        SetVariableTexture("texture");
        Entity.MaskRef.SetFlag(Component.ToolSway);

        //WindSway
        _windSway.Initialize(0f);
    }

    /// <summary>
    /// Zero damage produces no particles.
    /// </summary>
    private void SpawnParticles(float damageResultTotalDamageTaken)
    {
        if (damageResultTotalDamageTaken == 0)
        {
            return;
        }

        float percent = Entity.MaxHealth / 4f;
        // One quarter of max health is the reference: with MaxHealth 100 and 10 damage, 1 - 0.4 =
        // 0.6 truncates to 0, so the overload is passed 2 - 0 = 2.
        int leafLayers = (int)(1 * (1 - Math.Min(damageResultTotalDamageTaken / percent, 1)));
        // The spawn point is moved ahead by one frame of the entity's velocity.
        SpawnParticles(Entity.Position + Entity.Velocity * Entity.Fdt, 30, 65, 2 - leafLayers, 5, 40);
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        ClientToolDamageHelper.HandleTreeToolDamage(Entity, damageResult, false);
        
        SpawnParticles(damageResult.TotalDamageTaken);

        // The wobble restarts only when Health exceeds the damage just taken.
        if (Entity.Health > damageResult.TotalDamageTaken)
        {
            Timer = 0;
            // The health fraction maps the wobble strength from 1 at full health toward 3 near
            // zero.
            _swayIntensity = MathHelper.Lerp(1f, 3f, 1 - (Entity.Health / Entity.MaxHealth));
            _swayDirection = RandomHelper.NextBool(Globals.Random) ? 1 : -1;
        }
    }

    /// <summary>
    /// Stays 1 until the first qualifying hit.
    /// </summary>
    private float _swayIntensity = 1f;


    /// <summary>
    /// With LeaveStump set, spawns two particles from the stump sprite: an upright one and a flat
    /// one. Both last 20 * 60 = 1200 and fade out over 0.5.
    /// </summary>
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        if (LeaveStump)
        {
            SpriteSheet spr = Parameters.GetSprite("stump_sprite");
            // Item2 of the lookup is used as the sprite frame index.
            int stumpTexId = GetVariableTexture("stump_texture").Item2;
            // Gives a small offset between 0 and 0.1 from the X position: X = 96 gives 1.5 % 1 =
            // 0.5, then 0.05. BeforeRender uses the same formula as its Z translation.
            float pot = Entity.Position.X / 64 % 1f * 0.1f;
            int stump = ParticleSystem.NewParticle();
            ParticleSystem.Mask[stump] = ParticleMasks.Drawable | ParticleMasks.Fade;
            ParticleSystem.General[stump].MaxLifeLength = 20f * 60f;
            ParticleSystem.Position[stump] = new Position
            {
                Vector = Entity.Position + Entity.MeshOffset.ToXzy() + new Vector3(
                    (spr.SpriteWidth / 2f),
                    pot,
                    spr.SpriteHeight / 2f
                 )
            };
            ParticleSystem.Drawable[stump] = new Drawable
            {
                Sprite = spr,
                Frame = stumpTexId,
                Offset = Vector3.Zero,
                Vertical = true,
                Color = Vector4.One,
                SortOffset = 0
            };
            ParticleSystem.Fade[stump] = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            };

            // The second particle reuses the sprite and frame but is not vertical, and its Y and Z
            // are adjusted by the sprite height and MeshOffset.Y.
            stump = ParticleSystem.NewParticle();
            ParticleSystem.Mask[stump] = ParticleMasks.Drawable | ParticleMasks.Fade;
            ParticleSystem.General[stump].MaxLifeLength = 20f * 60f;
            ParticleSystem.Position[stump] = new Position
            {
                Vector = Entity.Position + Entity.MeshOffset.ToXzy() + new Vector3(
                    (spr.SpriteWidth / 2f),
                    pot - spr.SpriteHeight / 2f + 1 - Entity.MeshOffset.Y,
                    0.0f + 1 - Entity.MeshOffset.Y
                )
            };
            ParticleSystem.Drawable[stump] = new Drawable
            {
                Sprite = spr,
                Frame = stumpTexId,
                Offset = Vector3.Zero,
                Vertical = false,
                Color = Vector4.One,
                SortOffset = 0
            };
            ParticleSystem.Fade[stump] = new Fade
            {
                Type = Fade.FadeType.FadeOut,
                FadeTime = 0.5f
            };
        }

        // Returns the enum's zero value.
        return default;
    }
    
    public override void Update(GameTime gameTime)
    {
        // Timer keeps growing after a hit; BeforeRender uses it only while it is at most SwayTime.
        Timer += Entity.Fdt;

        if (Swaying)
        {
            _windSway.Update(Entity.Fdt);
        }
    }

    public override void BeforeRender()
    {
        if (Swaying)
        {
            float baseRotationSway = _windSway.GetBaseRotation();

            //rotate to sway
            float pot = Entity.Position.X / 64 % 1f * 0.1f;
            float rotationOffset = baseRotationSway;
            // A 3 Hz sine whose amplitude falls linearly from 2 * intensity degrees to 0 over
            // SwayTime. At Timer 0.5 with intensity 1 the amplitude is 1 degree, and the sign
            // comes from _swayDirection.
            if (Timer <= SwayTime)
            {
                rotationOffset +=
                    (MathF.Sin(Timer * MathHelper.TwoPi * 3) *
                    MathHelper.Lerp(2f * _swayIntensity, 0, Timer / SwayTime))
                    * _swayDirection;
            }

            Matrix inverseTranslation;
            // The transform is built as a translation by MeshOffset, then the rotation, then the
            // opposite translation plus pot on Z, so the rotation pivot follows MeshOffset rather
            // than the mesh origin.
            Matrix.CreateTranslation(Entity.MeshOffset.X, Entity.MeshOffset.Y, 0, out var topMostTransform);
            Matrix.CreateTranslation(-Entity.MeshOffset.X, -Entity.MeshOffset.Y, pot, out inverseTranslation);
            
            Matrix rotate;
            // rotationOffset is in degrees, so it is converted here.
            Matrix.CreateRotationZ(MathHelper.ToRadians(rotationOffset), out rotate);

            Matrix second;
            Matrix.Multiply(ref topMostTransform, ref rotate, out second);
            Matrix.Multiply(ref second, ref inverseTranslation, out Entity.MeshTransformMatrixRef);
        }
    }
}
