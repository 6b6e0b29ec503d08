/*
 * Animates a vulture that takes no entity collision and plays its stun, hurt and death feedback.
 * EntityInitialize throws when vulture_animations is missing, builds the machine and reads
 * stunned_duration for the stun effect. Idle, fly, glide and eat follow the creature state through
 * transitions. Attack has no transition and is entered only through ReceiveEntityAnimationMessage.
 * Update only copies direction and advances the machine, so no playback speed is tied to movement.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using static Calratec.Combat.DeathHelper;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Combat;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

using BM = global::BehaviorMachine;

public class VultureController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    
    /// <summary>
    /// Read from stunned_duration and used as the length of the looping stun effect.
    /// </summary>
    private float _stunDuration;

    public override void EntityInitialize()
    {
        Entity.NoEntityCollision = true;
        
        Spac? vultureSpac = SpacDataBase.GetSpacOrNull("vulture_animations");
        if (vultureSpac is null)
        {
            throw new Shared.Entity.EntityInitializeException();
        }

        // Only fly, attack and eat loop; idle and glide play without looping.
        _animationStateMachine = new EntitySpacAnimationStateMachine(vultureSpac, new State[]
        {
            new ("idle"),
            new ("fly", true),
            new ("glide"),
            new ("attack", true),
            new ("eat", true)
        }, new Transition[]
        {
            new ("*", "idle", () => State == (int)CreatureState.Passive),
            new ("*", "fly", () => State == (int)CreatureState.Walking),
            new ("*", "glide", () => State == (int)CreatureState.Aim),
            new ("*", "eat", () => State == (int)CreatureState.Eat)
        });
        _animationStateMachine.SetState("idle", false);
        Entity.UsesSpac = true;
        
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _stunDuration = Parameters.GetFloat("stunned_duration");
    }

    public override void Update(GameTime gameTime)
    {
        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // The hurt sound plays only for hits above 1 damage that leave health above 0. Zero or
        // negative damage returns early without reaching base.OnDamaged.
        if (damageResult.TotalDamageTaken > 1.0f && Entity.Health - damageResult.TotalDamageTaken > 0f)
        {
            SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/birds/bird_hurt");
        }
        
        base.OnDamaged(damageResult);
    }
    
    public override void ReceiveEntityAnimationMessage(byte animation)
    {
        // Only Animation.Attack is handled, and base is not called for any value. This is the only
        // place the looping attack state is entered.
        if (animation is (int)Animation.Attack)
        {
            _animationStateMachine.SetState("attack", false);
        }
    }

    public override void ReceiveEntityVfxMessage(byte vfx)
    {
        switch (vfx)
        {
            case 0:
            {
                var vfxData = VfxSpacAnimationDataBase.GetAnimation("vfx:stun");
                var args = vfxData.SpacRenderingArgs;
                
                // The looping effect is keyed by stun plus the entity's Eid and plays only when a
                // vulture_and_phoenix_stun_vfx offset is found. The stun sound below plays either
                // way.
                if (BM.EnemyUtil.TryGetDirectionalOffset(Entity, "vulture_and_phoenix_stun_vfx", out var offset))
                {
                    args.Offset = offset;
                    VfxPlayer.PlayLoopingSpacAnimation(vfxData, Entity, args, $"stun{Entity.Eid}", _stunDuration);
                }
                
                SoundPlayer.Play3DEventOneShot("event:/effects/stun", Entity.Position);
                break;
            }
        }
        
        base.ReceiveEntityVfxMessage(vfx);
    }

    public override OnKilledBehaviour OnKilled(Shared.Entity.EntityKillInfo info)
    {
        SoundExtensions.EmitSoundOneShot(Entity, "event:/hits/destruction/gore");
        SoundExtensions.EmitSoundOneShot(Entity, "event:/creature/birds/bird_die");
    
        // Passes the machine with Medium size and no palette arguments, after the gore and die
        // sounds.
        VfxPlayer.HandleCreatureDeath(Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Medium);
        return OnKilledBehaviour.PlayedCustomSound;
    }
}
