using BehaviorMachine;
using DorleZa.Shared.Helpers;
using Machine = BehaviorMachine.Machine;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared.Entity;
using Shared.Entity.Base;

namespace ObteRa.Entities.Controllers;

/// <summary>
/// A controller whose entity behaves by a state machine of behaviour trees. A subclass builds its
/// machine in CreateStateMachine; EntityInitialize puts it in place (where the entity stands is
/// its spawn position, a raider's its raid's town), and each update ticks it. On the server the
/// machine's animation states and effects go out to the clients; a client that runs the same
/// machine is moved along by the server's states (IsServerStateTransitionPending).
/// </summary>
public abstract class ServerBehaviorMachineController : AbstractController
{
    public Machine BehaviorMachine = null!;
    public Vector2 SpawnPosition;
    /// <summary>
    /// A temporary entity (spawned by a wave or a summon) may flee and is not kept.
    /// </summary>
    public bool IsTemporary;

    /// <summary>
    /// What the machine is ticked with: the entity and the time step of its last update.
    /// </summary>
    protected EntityBTUpdateContext Context = new();
    private HashSet<string> _behaviorRequests = new();
    private string? _pendingServerState;

    public Blackboard Blackboard => BehaviorMachine.Blackboard;

    public abstract StateMachine CreateStateMachine();

    public override void EntityInitialize()
    {
        // A raider's home is its raid's town, which it makes for.
        SpawnPosition = RaidsServerManager.GetTargetPosition(Parameters.GetGuidOrNull("raid_id")) ?? Entity.Position2;
        IsTemporary = Parameters.GetBool("temporary_spawn", false);
        BehaviorMachine = new Machine();
        BehaviorMachine.StateMachine = CreateStateMachine();
    }

    /// <summary>
    /// A copy (an entity spawned from its template) is ticked with its own context and hears its
    /// own requests: sharing them, a live entity's machine ended up in its template's context.
    /// </summary>
    public override AbstractController Clone(EntityWrapper entity)
    {
        var copy = (ServerBehaviorMachineController)base.Clone(entity);
        copy.Context = new EntityBTUpdateContext();
        copy._behaviorRequests = new HashSet<string>();
        return copy;
    }

    public override void Update(GameTime gameTime)
    {
        if (BehaviorMachine?.StateMachine == null)
        {
            return;
        }

        Context.deltaTime = Entity.Fdt;
        Context.Entity = Entity;
        BehaviorMachine.Update(Context);
    }

    /// <summary>
    /// A request that the machine waits for (ReceiveBehaviorRequest), and on a client the state
    /// the server's machine went into.
    /// </summary>
    public override void ReceiveEntityControllerMessage(object message)
    {
        switch (message)
        {
            case BehaviorRequestMessage request:
                _behaviorRequests.Add(request.Request);
                break;
            case BehaviorStateMessage state:
                _pendingServerState = state.StatePath;
                break;
        }

        base.ReceiveEntityControllerMessage(message);
    }

    /// <summary>
    /// Puts the entity in the animation state and tells the clients.
    /// </summary>
    public void SetState(int state)
    {
        if (State == state)
        {
            return;
        }

        State = state;
        EntityServerManager.UpdateEntityState(Entity.Id, state);
    }

    public void SendAnimation(byte animation)
    {
        Server.BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("animation", new EntityAnimationMessage { EntityId = Entity.Id, Animation = animation }, Entity.Position2, SyncStrategies.SyncStrategy.SendToAll, Entity.WorldId);
    }

    public void SendVfx(byte vfx)
    {
        Server.BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("efx", new EntityVfxMessage { EntityId = Entity.Id, Vfx = vfx }, Entity.Position2, SyncStrategies.SyncStrategy.SendToAll, Entity.WorldId);
    }

    public void PlaySfx(SoundEventArgs sound)
    {
        Server.BaseServer.Instance.SendHostMessageToPlayersWithLoadedChunks("play-sfx-on-entity",
            new PlaySfxOnEntityMessage { EntityId = Entity.Id, FmodEventName = sound.EventName, Volume = sound.Volume, Pitch = sound.Pitch },
            Entity.Position2, SyncStrategies.SyncStrategy.SendToAll, Entity.WorldId);
    }

    /// <summary>
    /// Casts the spell from the entity, from the named directional offset, in the direction given
    /// (else toward the target position, else where it faces).
    /// </summary>
    public bool CastSpell(string spellId, float? direction, Vector3? targetPosition, string? directionalOffsetId)
    {
        Vector3 position = Entity.Position;
        if (directionalOffsetId != null && EnemyUtil.TryGetDirectionalOffset(Entity, directionalOffsetId, out Vector3 offset))
        {
            position += offset;
        }

        float castDirection = direction
            ?? (targetPosition is { } target && target.ToVector2() != position.ToVector2() ? (target.ToVector2() - position.ToVector2()).ToFloatDirection() : Entity.Direction);
        Entity.System.Bridge.CastSpell(spellId, position, castDirection, Entity, null!, null!, Entity.TargetOfAggro?.Id);
        return true;
    }

    /// <summary>
    /// Casts the summoning spell at each offset around the entity, and keeps the ids of what it
    /// summoned.
    /// </summary>
    public bool CastSummonSpell(CastSummonSpellNode.Args args)
    {
        bool cast = false;
        foreach (Vector2 summonOffset in args.SummonOffsets)
        {
            Vector2 offset = summonOffset;
            if (args.UseRandomOffset)
            {
                offset += DorleZa.Shared.Helpers.RandomHelper.NextPointInCircle(ServerGlobals.Random) * args.MaxRandomOffsetDistance;
            }

            var before = new HashSet<Guid>(ServerGameState.Entities.Keys);
            cast |= CastSpell(args.SpellId, null, Entity.Position + new Vector3(offset, 0), null);
            foreach (Guid id in ServerGameState.Entities.Keys.Where(id => !before.Contains(id)))
            {
                args.OutSummonedEntityIds?.Add(id);
                if (args.MakeCasterLeader && EnemyUtil.IsEntityOk(Entity.System, id, out var summoned))
                {
                    summoned.LeaderId = Entity.Id;
                }
            }
        }

        if (cast && args.SummonSoundEvent is { } sound)
        {
            PlaySfx(sound);
        }

        return cast;
    }

    /// <summary>
    /// Throws the projectile entity in an arc from the entity to the point.
    /// </summary>
    public bool ThrowProjectile(Guid projectileBaseId, string? directionalOffsetId, Vector3 target, float height)
    {
        Vector3 start = Entity.Position + new Vector3(0, 0, height);
        if (directionalOffsetId != null && EnemyUtil.TryGetDirectionalOffset(Entity, directionalOffsetId, out Vector3 offset))
        {
            start += offset;
        }

        return EntityServerManager.ThrowNewEntity(projectileBaseId, Entity, start, target, Entity.WorldId);
    }

    public bool HasBehaviorRequest(string request) => _behaviorRequests.Contains(request);

    public void ConsumeBehaviorRequest(string request) => _behaviorRequests.Remove(request);

    /// <summary>
    /// True, once, when the server's machine went into this state.
    /// </summary>
    public bool TryTakeServerState(State state)
    {
        if (_pendingServerState != state.Path)
        {
            return false;
        }

        _pendingServerState = null;
        return true;
    }
}

/// <summary>
/// Asks an entity's behaviour for something (as a boss asks its minions).
/// </summary>
public class BehaviorRequestMessage
{
    public string Request = "";
}

/// <summary>
/// The state, by its path, that the server's machine of an entity went into.
/// </summary>
public class BehaviorStateMessage
{
    public string StatePath = "";
}
