/*
 * Drives the client-side presentation of a bear cub. EntityInitialize builds a three-state
 * animation machine keyed on State. Update scales walk and run playback by movement speed and sets
 * the facing before advancing the machine, and OnServerSetState stores the server's state and
 * voices a noise on entering run. The hurt, death and draw hooks follow the adult bear's pattern,
 * with cub sounds and a medium death effect.
 */
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.Graphics.VFX;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.BearController;

using DeathHelper = Calratec.Combat.DeathHelper;

public class BearCubController : AbstractController
{
    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
        
    public override void EntityInitialize()
    {
        // State is reset to 0 so the idle transition holds until the server sends another state.
        State = 0;
            
        var spac = SpacDataBase.GetSpacOrNull("bear_cub_new_animations") ?? throw new EntityInitializeException();
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac, 
            [
                new("idle", true),
                new("walk", true, null, 1.2f),
                new("run", true, null, 1.4f)
            ],
            [
                new("*", "idle", () => State == 0, ""),
                new("*", "walk", () => State == 1, ""),
                new("*", "run", () => State == 2)
            ]);
        _animationStateMachine.SetState("idle", false);

        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
    }
        
    public override void Update(GameTime gameTime)
    {
        ISpacAnimationState currentState = _animationStateMachine.CurrentState;
        
        switch (currentState.StateName)
        {
            case "walk":
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 32;
                break;

            case "run":
                // Run reaches normal playback at 100 units per second and walk at 32; for example,
                // 50 units/s while running gives a TimeScale of 0.5.
                currentState.TimeScale = Entity.DistanceWalked / Entity.Fdt / 100;
                break;
        }

        _animationStateMachine.CurrentDirection = Entity.Direction.DirectionTo8IntDirection();
        _animationStateMachine.Update(Entity, Entity.Fdt);
        
        base.Update(gameTime);
    }

    /// <summary>
    /// Every state sent by the server passes through here, and state 2 (run) plays the cub noise
    /// each time it is received.
    /// </summary>
    public override void OnServerSetState(int state)
    {
        State = state;

        if (state == 2)
        {
            Entity.EmitSoundOneShot("event:/creature/bear/bear_cub_noise");
        }
    }
    
    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    { 
        if (damageResult.TotalDamageTaken <= 0) return;

        // The hurt sound needs more than 1 damage and a hit that leaves health positive; lethal
        // hits rely on the sounds in OnKilled.
        if (damageResult.TotalDamageTaken > 1 && Entity.Health - damageResult.TotalDamageTaken > 0)
        {
            Entity.EmitSoundOneShot("event:/creature/bear/bear_cub_hurt");
        }

        base.OnDamaged(damageResult);
    }
    
    public override OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        Entity.EmitSoundOneShot("event:/creature/bear/bear_cub_die");
        // Two one-shots play together on death: the cub's cry and a small gore hit.
        Entity.EmitSoundOneShot("event:/hits/destruction/gore_small");
        
        VfxPlayer.HandleCreatureDeath(
            Entity, info.DamageResult, _animationStateMachine, size: CreatureDeathHandler.Size.Medium);
        
        return OnKilledBehaviour.PlayedCustomSound;
    }
    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }
}
