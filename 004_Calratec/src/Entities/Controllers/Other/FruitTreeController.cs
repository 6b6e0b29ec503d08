/*
 * Drives a tree's client side from its server state: -1 standing and solid, 0 standing but not
 * solid, 1 and 2 falling to either side, and 3 stump. OnServerSetState applies the flags, sounds,
 * frame and stump collision for each state. It is also called locally: by EntityInitialize for the
 * loaded state, by Update once a fall has run 1.2 of Timer, and by OnKilled after an explosion.
 * Hits make a state -1 tree sway and shed leaves, and make any other state throw bark debris.
 * BeforeRender draws the separate top sprite, rotated by wind, hit sway or the fall, and faded
 * near the player.
 */
using System;
using Calratec.Combat;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Systems.Weather;
using Calratec.Graphics;
using Calratec.Graphics.VisualDebug;
using Calratec.Multiplayer;
using Calratec.Particles;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(TextEditorFormType), "leaf_particle")]
[ControllerParameter(typeof(SpriteSheet), "top_sprite")]
[ControllerParameter(typeof(Vector3), "top_sprite_offset")]
[ControllerParameter(typeof(Vector3), "pivot_offset")]
[ControllerParameter(typeof(Vector2), "fade_offset")]
public class FruitTreeController : VariableTextureControllerBase
{
    [Unmanaged]
    public ParticleEmitter LeafParticleEmitter;
    
    [Unmanaged]
    private SpriteSheet _topSprite;

    /// <summary>
    /// The base frame is even. State -1 uses the odd frame right after it and every other state
    /// uses the even one, so a base of 6 gives 7 in state -1 and 6 otherwise.
    /// </summary>
    private int TopSpriteFrame => _topSpriteBaseFrame + (State == -1 ? 1 : 0);
    private int _topSpriteBaseFrame;
    /// <summary>
    /// Cooldown for leaf bursts; Update counts it down and each burst sets it to 0.2.
    /// </summary>
    private float _emitterTimer;

    /// <summary>
    /// Multiplies the hit sway amplitude; OnDamaged sets it between 1 and 3 from the fraction of
    /// health lost.
    /// </summary>
    private float _swayIntensity = 1;
    /// <summary>
    /// Length of the hit sway in Timer units; with 0.2 added, it is also the fall duration used in
    /// BeforeRender.
    /// </summary>
    private const float SwayTime = 1;
    /// <summary>
    /// Either 1 or -1, picked at random on each swaying hit.
    /// </summary>
    private int _swayDirection;
    private WindSway _windSway;
    private Vector3 _topSpriteOffset;
    private Vector3 _pivotOffset;
    private Vector2 _fadeOffset;
    
    public override void EntityInitialize()
    {
        SetVariableTexture("texture");
        
        _topSprite = Parameters.GetSprite("top_sprite");
        _topSpriteOffset = Parameters.GetVector3("top_sprite_offset");
        _pivotOffset = Parameters.GetVector3("pivot_offset");
        _fadeOffset = Parameters.GetVector2("fade_offset");
        
        // Clearing the lowest bit makes the base even: frame 7 becomes 6.
        _topSpriteBaseFrame = Entity.Frame & ~1;

        // Applies the flags and frame for the state the entity loaded with; in state 1 or 2 this
        // also resets Timer and plays the falling sound.
        OnServerSetState(State);
        _windSway.Initialize(.2f);
    }

    public override void Update(GameTime gameTime)
    {
        _emitterTimer -= Entity.Fdt;
        _windSway.Update(Entity.Fdt);
        switch (State)
        {
            case -1:
            case 0:
            {
                // Keeps running after the sway ends; BeforeRender adds sway only while Timer is at
                // most SwayTime.
                Timer += Entity.Fdt;
                break;
            }
            case 1:
            case 2:
            {
                Timer += Entity.Fdt;
                if (Timer >= 1.2f) // Fall time + 0.2f
                {
                    // Switches to the stump state locally once the fall has played. State is still
                    // 1 or 2 here, so the tree-fell event is sent.
                    OnServerSetState(3);
                }
                break;
            }
        }
    }

    public override void OnServerSetState(int state)
    {
        if (state == 3)
        {
            // Checked before base.OnServerSetState updates State, so this is still the previous
            // state. The tree-fell event goes out only when a fall ends, not for a tree that loads
            // as a stump.
            if (State == 1 || State == 2)
            {
                Globals.Game.ClientEventBusManager.SendEvent("client-tree-fell", string.Empty, true);
            }
        }
        else if (State == -1 && state == 0)
        {
            // Only the -1 to 0 transition plays the shake sound.
            Entity.EmitSoundOneShot("event:/environment/tree/tree_shake");
        }

        base.OnServerSetState(state);
        switch (State)
        {
            case -1:
            {
                Entity.MaskRef.SetFlag(Shared.Entity.Components.Component.SolidStaticBody);
                break;
            }
            case 0:
            {
                Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.SolidStaticBody);
                break;
            }
            case 1:
            {
                // Restarts Timer so the fall rotation in BeforeRender and the 1.2 limit in Update
                // count from this moment.
                Timer = 0;
                Entity.EmitSoundOneShot("event:/environment/tree/tree_falling");
                Entity.Frame = Entity.Frame & ~1;
                Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.SolidStaticBody);
                ObteRa.Entities.Controllers.ServerFruitTreeController.SetStumpCollision(Entity);
                break;
            }
            case 2:
            {
                // Same steps as state 1; only the fall side drawn in BeforeRender differs.
                Timer = 0;
                Entity.EmitSoundOneShot("event:/environment/tree/tree_falling");
                Entity.Frame = Entity.Frame & ~1;
                Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.SolidStaticBody);
                ObteRa.Entities.Controllers.ServerFruitTreeController.SetStumpCollision(Entity);
                break;
            }
            case 3: // Stump
            {
                Entity.Frame = Entity.Frame & ~1;
                Entity.MaskRef.RemoveFlag(Shared.Entity.Components.Component.SolidStaticBody);
                ObteRa.Entities.Controllers.ServerFruitTreeController.SetStumpCollision(Entity);
                break;
            }
        }
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        return true;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
            return;

        ClientToolDamageHelper.HandleTreeToolDamage(Entity, damageResult, true);
        if (State == -1)
        {
            // Sway only when the hit is smaller than current health. Intensity is 1 plus 2 times
            // the fraction of health lost: at 50 of 100 health it is 2, giving a starting
            // amplitude of 4 degrees.
            if (Entity.Health > damageResult.TotalDamageTaken)
            {
                Timer = 0;
                _swayIntensity = MathHelper.Lerp(1, 3
                    , 1 - Entity.Health / Entity.MaxHealth);
                _swayDirection = RandomHelper.NextBool(Globals.Random) ? 1 : -1;
            }

            // Leaves are shed even when the hit is too large to start a sway.
            SpawnFallingLeafParticles(damageResult);
        }
        else
        {
            var violenceVector = damageResult.GetViolenceVector(1f);
            // Bark debris flies along the hit direction, scaled by ViolencePercentage times 24.
            DebrisParticleDataBase.SpawnDebris("bark", Entity.Position, 50, 65, 2, 0, 0, violenceVector.Direction * violenceVector.ViolencePercentage * 24, 60, 100);
        }
    }

    private void SpawnFallingLeafParticles(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken == 0) return;
        // Skips a burst within 0.2 of the previous one.
        if (_emitterTimer > 0) return;
        // The emitter is created on first use and then reused. When GetParticle returns a
        // particle, it replaces the emitter's particle, drawn from the leaf_particle parameter
        // with the current top sprite frame.
        if (LeafParticleEmitter == null)
        {
            LeafParticleEmitter = ParticleEmitterDataBase.GetNewParticleEmitter("hit_tree_leaf_emitter");
            var particle = GetParticle("leaf_particle", _topSprite, TopSpriteFrame);
            if (particle != null)
            {
                LeafParticleEmitter.SetOverrideParticle(particle);
            }
        }

        var violenceVector = damageResult.GetViolenceVector(Entity.MaxHealth);
        
        LeafParticleEmitter.Position = Entity.Position + new Vector3(0, 10, -5);

        // Spawns up to AmountSpawned particles and stops early once SpawnParticle returns a
        // negative id.
        for (int i = 0; i < LeafParticleEmitter.AmountSpawned; i++)
        {
            var id = LeafParticleEmitter.SpawnParticle();
            if (id < 0)
            {
                break;
            }

            var randomSpread = RandomHelper.NextFloat(SharedGlobals.Random, -1f, 1f);
            var direction = violenceVector.Direction;
            // Each particle gets the hit direction plus a random X spread in -1..1 and -1 on Z;
            // SetParticleProperties applies this to that particle.
            LeafParticleEmitter.VelocitySpan.Direction = direction + new Vector3(randomSpread, 0, -1);
            
            LeafParticleEmitter.SetParticleProperties(id);
        }

        _emitterTimer = 0.2f;
    }

    public override bool OnOutOfHealth(DamageResult damageResult)
    {
        switch (State)
        {
            case -1:
            case 0:
            {
                // A standing tree does not run out of health here: its health is reset to half its
                // maximum and false is returned.
                Entity.Health = Entity.MaxHealth / 2;
                return false;
            }
            case 1:
            case 2:
            {
                // A falling tree is held at zero health and also returns false; only state 3 or
                // any other value returns true.
                Entity.Health = 0;
                return false;
            }
        }

        return true;
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {

        if (info.DamageResult.DamageVfx.Type == DamageVfxType.Explode)
        {
            var pos = Entity.Position + Entity.Velocity * Entity.Fdt;
            var spreadAngle = 50f;
            var speed = 65;
            var amount = 25;
            var horizontalHalf = 0f;
            var verticalHalf = 0f;
            var topSheet = _topSprite;
            var topSpriteFrame = TopSpriteFrame;
            // Throws 25 particles of the top sprite frame from the position after this frame's
            // velocity, then goes straight to the stump state.
            SpawnParticles(pos, spreadAngle, speed, amount, horizontalHalf, verticalHalf, Vector3.Zero, topSheet, topSpriteFrame);
            OnServerSetState(3);
        }

        return new OnKilledBehaviour();
    }

    public override void BeforeRender()
    {
        // Without a top_sprite, nothing extra is drawn in any state.
        if (_topSprite == null)
        {
            return;
        }

        float baseRotation = _windSway.GetBaseRotation();
        // Screen distance from a point 22 along negative Y, moved by fade_offset, is divided by
        // 25, reduced by 0.5 and clamped to 0.2..1. A distance of 17.5 or less gives 0.2, and 37.5
        // or more gives full opacity.
        var distance = MathHelper.Clamp(Vector2.Distance(Globals.Game.Player.Position.ToScreenSpace(), Entity.Position.ToScreenSpace() - new Vector2(0, 22) + _fadeOffset) / 25f - .5f, .2f, 1f);
        var fadeOffset = new Vector4(1, 1, 1, distance);
        
        // A small depth offset per position, in [0, 0.1) for non-negative X: X 96 gives 1.5 % 1 =
        // 0.5, so 0.05.
        var floatOffsetY = Entity.Position.X / 64 % 1 * .1f;
        
        var sheet = _topSprite;

        // Only states -1 to 2 draw the top sprite; the stump draws none.
        switch (State)
        {
            case -1:
            case 0:
            {
                var frame = TopSpriteFrame;
                var rotationInDegrees = baseRotation;

                if (Timer <= SwayTime)
                {
                    // Three oscillations per unit of Timer, on top of the wind rotation. The
                    // amplitude starts at 2*_swayIntensity degrees and fades linearly to zero at
                    // SwayTime.
                    rotationInDegrees += MathF.Sin(Timer * MathF.PI * 2 * 3) *
                                         MathHelper.Lerp(2 * _swayIntensity, 0, Timer / SwayTime) * _swayDirection;
                }

                // The pivot is added here and subtracted in the scale matrix, so the sprite
                // rotates about the pivot and still ends up at the position plus
                // top_sprite_offset.
                var position = Entity.Position.ToXzy() + new Vector3(0, -5, floatOffsetY + 5);
                position += _topSpriteOffset;
                position += _pivotOffset;
                
                
                var scale = Microsoft.Xna.Framework.Matrix.CreateScale(sheet.SpriteWidth, sheet.SpriteHeight, 1);
                scale.Translation -= _pivotOffset;
                var translation = Microsoft.Xna.Framework.Matrix.CreateTranslation(position);
                var rotation = Microsoft.Xna.Framework.Matrix.CreateRotationZ(MathHelper.ToRadians(rotationInDegrees));
                // With row vectors the transforms apply in this order: scale, then rotation, then
                // translation.
                var intermediateMatrix = Microsoft.Xna.Framework.Matrix.Multiply(scale, rotation);
                var rotationMatrix = Microsoft.Xna.Framework.Matrix.Multiply(intermediateMatrix, translation);
                
                DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(sheet)
                {
                    Color = fadeOffset, Matrix = rotationMatrix, FlashColor = Entity.FlashColor, Frame = frame
                });

                break;
            }
            case 1:
            case 2:
            {
                // A 0..1 fraction over 1.2 of Timer, smoothed. It rotates the top from the wind
                // angle to +90 degrees in state 1 or to -90 degrees in state 2.
                var timerPercentage = CandideMathHelper.From0To1Between(Timer, 0, SwayTime + .2f);
                var lerpedAngle = CandideMathHelper.InterpolateBetween(CandideMathHelper.Smooth(timerPercentage), MathHelper.ToRadians(baseRotation)
                    , State == 1 ? MathHelper.PiOver2 : -MathHelper.PiOver2);

                var position = Entity.Position.ToXzy() + new Vector3(0, -5, floatOffsetY + 5);
                position += _topSpriteOffset;
                position += _pivotOffset;
                
                var scale = Microsoft.Xna.Framework.Matrix.CreateScale(sheet.SpriteWidth, sheet.SpriteHeight, 1);
                scale.Translation -= _pivotOffset;
                var translation = Microsoft.Xna.Framework.Matrix.CreateTranslation(position);
                var rotation = Microsoft.Xna.Framework.Matrix.CreateRotationZ(lerpedAngle);
                var intermediateMatrix = Microsoft.Xna.Framework.Matrix.Multiply(scale, rotation);
                var rotationMatrix = Microsoft.Xna.Framework.Matrix.Multiply(intermediateMatrix, translation);
                
                var frame = TopSpriteFrame;
                DeferredRenderer.DrawSprite(new ImmediateSpriteArgs(sheet)
                {
                    Color = fadeOffset, Matrix = rotationMatrix, FlashColor = Entity.FlashColor, Frame = frame
                });
                break;
            }
        }
    }
}
