using DorleZa.Shared.Annotations;
using Shared.Combat;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.ActionInProgress;
using Shared.Combat.Spells.Casting;
using Shared.Entity.Components;
using Shared.Models.Interaction;
using System;
using System.Text;

namespace Shared.Entity.Base;

/// <summary>
/// Base for entity behaviour hooks. Defaults are no-ops or permissive results so subclasses
/// override only what they need.
/// </summary>
[UsedImplicitly(ImplicitUseTargetFlags.WithInheritors)]
public abstract class AbstractController
{
    /// <summary>
    /// -1 means no state has been set yet; the server may overwrite it through OnServerSetState.
    /// </summary>
    public int State = -1;

    // The names controllers give their common animation states.
    protected const string IdleString = "idle";
    protected const string WalkString = "walk";
    protected const string RunString = "run";
    public Parameters Parameters = new Parameters();
    public float Timer;

    [Unmanaged] public EntityWrapper Entity;

    public abstract void EntityInitialize();

    public void AttachEntity(EntityWrapper entity)
    {
        Entity = entity;
    }

    public void AttachEntity(EntityWrapper entity, Parameters parameters)
    {
        Entity = entity;
        Parameters = parameters;
    }

    /// <summary>
    /// Called when the world is initialized
    /// </summary>
    public virtual void WorldInitialize()
    {
    }

    public virtual void Update(GameTime gameTime)
    {
    }

    /// <summary>
    /// Returns false with a default velocity by default, meaning no override.
    /// </summary>
    public virtual bool OnEntityCollision(EntityWrapper otherEntity,
        Vector3 thisOldVelocity, Vector3 thisNewVelocity,
        Vector3 otherOldVelocity, Vector3 otherNewVelocity,
        out Vector3 overrideVelocity)
    {
        overrideVelocity = default;
        return false;
    }
    
    /// <summary>
    /// <br>- On a client this is mainly used to let the client know to predict creation of entity, errors are okay since</br>
    /// <br>server is authoritative</br>
    /// <br>-On a server this is mainly used to block certain ranged attacks thrown at it</br>
    /// <br>(stone throws, arrows etc. thrown by players at allies/pets)</br>
    /// <br>-does not need to be implemented on entities that don't need prediction</br>
    /// </summary>
    public virtual bool OnThrownEntityCollision(EntityWrapper thrownEntity)
    {
        // The default accepts the collision.
        return true;
    }



    public virtual void OnTerrainCollision(Vector3 previousVelocity, ref Vector3 velocity)
    {
    }

    public virtual bool OnProjectileHit(int id, CastSpell spell)
    {
        // The default accepts the hit.
        return true;
    }

    public virtual void OnDamaged(DamageResult damageResult)
    {
    }

    public virtual void OnBlockedByShield(EntityWrapper blockingEntity)
    {
    }

    /// <summary>
    /// Controller should be the first object initialized, and it should only add params that don't exist
    /// </summary>
    internal void AddParameters(Parameters parameters)
    {
        // Keeps existing keys, so parameters the controller already set win over later ones.
        Parameters.AddWithoutOverwrite(parameters);
    }

    public virtual bool OnOutOfHealth(DamageResult damageResult)
    {
        // The default returns true.
        return true;
    }

    public virtual void OnInteract(EntityWrapper otherEntity)
    {
    }

    public virtual Interaction GetInteraction(EntityWrapper otherEntity)
    {
        // The default interaction targets this entity with an empty guid.
        return new Interaction(InteractionType.Entity, Entity, Guid.Empty);
    }

    public virtual void OnGrabbed(EntityWrapper otherEntity)
    {
    }

    public virtual void OnPushPull(EntityWrapper otherEntity, bool pulling)
    {
    }

    public virtual void OnPushPullStopped(EntityWrapper otherEntity, bool pulling)
    {
    }

    public virtual void BeforeRender()
    {
    }

    public virtual void EntityUnload()
    {
    }

    public virtual void WorldLoad()
    {
    }

    public virtual void CreateImGui()
    {
    }


    /// <summary>
    /// A shallow copy, so reference fields such as Parameters are shared with the source, and the
    /// entity argument is not attached.
    /// </summary>
    public virtual AbstractController Clone(EntityWrapper entity)
    {
        return (AbstractController)MemberwiseClone();
    }

    public virtual void OnThrown(EntityWrapper throwingEntity)
    {
    }


    public virtual void OnAttached(EntityWrapper carrierEntity)
    {
    }


    public virtual void OnDetached(EntityWrapper carrierEntity)
    {
    }



    public virtual void OnEntityAttached(EntityWrapper carriedEntity)
    {
    }


    public virtual void OnEntityDetached(EntityWrapper detachedEntity)
    {
    }


    public virtual void OnPickingUp(EntityWrapper liftingEntity)
    {
    }
    
    public virtual void OnPickedUp(EntityWrapper liftingEntity)
    {
    }

    public virtual void DoActionInProgress(AbstractActionInProgress actionInProgress)
    {
    }

    public virtual void CancelActionInProgress(AbstractActionInProgress actionInProgress)
    {
    }

    public virtual void OnHitTheGround()
    {
    }

    /// <summary>
    /// Get the state sent by the server
    /// </summary>
    public virtual void OnServerSetState(int state)
    {
        // The server's state replaces the local one with no checks.
        State = state;
    }
    
    public virtual OnKilledBehaviour OnKilled(EntityKillInfo info)
    {
        return new OnKilledBehaviour();
    }
    
    public virtual void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {

    }

    public virtual (string text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        return (null, null);
    }
    
    public virtual void ReceiveEntityControllerMessage(object message)
    { }
    
    public virtual void ReceiveEntityVfxMessage(byte vfx)
    { }
    
    public virtual void ReceiveEntityAnimationMessage(byte animation)
    { }
    
    public virtual void ReceiveEntitySignalMessage(byte message)
    { }
    
    public virtual void PerformVehicleAction(int action, object args)
    { }
}

/// <summary>
/// Tells the kill handling what to skip after OnKilled; the default skips nothing.
/// </summary>
public struct OnKilledBehaviour
{
    public bool SkipDefaultKillSound;

    public static readonly OnKilledBehaviour PlayedCustomSound = new OnKilledBehaviour
    {
        SkipDefaultKillSound = true
    };
}
