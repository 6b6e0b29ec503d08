/*
 * Breakable bush-like decoration that bursts into leaf and debris particles when hit or killed.
 * Both damage and death go through DoParticles, which applies the furniture damage reaction only
 * for damage. Because _type is only set at its declaration, the wood_bush branch is taken. It
 * plays a shrubbery hit sound and throws one leaf plus about half of two debris-sheet frame
 * ranges. On death it plays a crate smash in place of the default kill sound.
 */
using DorleZa.Shared.Attributes;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Calratec.Entities.Controllers.Legacy;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using ObteRa.Entities.Controllers;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Models.Interaction;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter(typeof(string), "reward_id", DefaultValue = "reward:schematic:123")]
public class WildPlayerDecorationController : FurnitureController
{
    private string _type = "wood_bush";
    public override void EntityInitialize()
    {
        Untargetable = false;
    }

    public override Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // No interaction is offered for this decoration.
        return null;
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        DoParticles(damageResult, false);
    }

    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        // Passing dead as true skips the furniture damage reaction that OnDamaged triggers.
        DoParticles(info.DamageResult, true);
    
        if (_type == "wood_bush")
        {
            Entity.EmitSoundOneShot("event:/hits/destruction/crate_smash", 0.8f);
            return new OnKilledBehaviour()
            {
                SkipDefaultKillSound = true,
            };
        }

        return default;
    }

    /// <summary>
    /// Removal does nothing here; the base version is not called.
    /// </summary>
    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        
    }

    private void DoParticles(DamageResult damageResult, bool dead)
    {
        const int particleHeight = 24;
        if (!dead) DamagedAsFurniture();

        var random = Globals.ParticleRandom;
        
        ViolenceVector violenceVector = damageResult.GetViolenceVector(Entity.MaxHealth);

        if (_type == "wood_bush")
        {
            Entity.EmitSoundOneShot("event:/hits/impact/impact_shrubbery", 1f, 2f);
            //wood and Leafs
            var leafDrawable = new Drawable()
            {
                Sprite = BreakableController.LeafSheet,
                Frame = SharedGlobals.Random.Next(0, 10),
                Offset = new Vector3(0, 4, 0),
                Vertical = false,
                Color = Vector4.One,
                SortOffset = 0,
            };
            var leafSpeed = SharedGlobals.Random.NextFloat(10, 75); 
            // One leaf particle, 24 units up, with speed 10 to 75; its frame comes from the shared
            // random rather than the particle random.
            ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + new Vector3(0, 0, particleHeight),
                ParticleHelper.GetRandomDirectionVelocity(leafSpeed, 60, 100), ref leafDrawable);
            
            // Frames run from 7 to five short of the column count; with 20 columns that is frames
            // 7 through 14, and each is kept on a coin flip, so about four spawn.
            for (var i = 7; i < BreakableController.DebrisSpriteSheet1.ColumnCount-5; i++)
            {
                if (random.NextBool()) continue;
                var speed = random.NextFloat(10f, 13f) * 3;
                var drawable = new Drawable()
                {
                    Sprite = BreakableController.DebrisSpriteSheet1,
                    Frame = i,
                    Offset = new Vector3(0, 0.5f, 4),
                    Vertical = false,
                    Color = Vector4.One,
                    SortOffset = 0,
                };
                // The start is one frame ahead along the velocity, jittered and raised 24; a
                // random-direction speed of 30 to 39 is halved, then the hit direction is added,
                // scaled by violence percentage and by 60 to 100.
                ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity*Entity.Fdt + random.NextVector3() + new Vector3(0, 0, particleHeight),
                    ParticleHelper.GetRandomDirectionVelocity(speed, 20, 140)*0.5f+violenceVector.Direction*violenceVector.ViolencePercentage*random.NextFloat(60, 100),
                    ref drawable);
            }
            // The second sheet runs from frame 7 to its last column with the same coin flip and
            // launch.
            for (var i = 7; i < BreakableController.DebrisSpriteSheet2.ColumnCount; i++)
            {
                if (random.NextBool()) continue;
                var speed = random.NextFloat(10f, 13f) * 3;
                var drawable = new Drawable()
                {
                    Sprite = BreakableController.DebrisSpriteSheet2,
                    Frame = i,
                    Offset = new Vector3(0, 0.5f, 4),
                    Vertical = false,
                    Color = Vector4.One,
                    SortOffset = 0,
                };
                ParticleHelper.SpawnBouncyPushableParticle(Entity.Position + Entity.Velocity*Entity.Fdt + random.NextVector3() + new Vector3(0, 0, particleHeight),
                    ParticleHelper.GetRandomDirectionVelocity(speed, 20, 140)*0.5f+violenceVector.Direction*violenceVector.ViolencePercentage*random.NextFloat(60, 100),
                    ref drawable);
            }
        }
    }
}
