/*
 * Per-member state for a group attack, tied to an entity and its optional leader.
 */
namespace Shared.Entity.Groups;

public class GroupAttackArgs
{
    public EntityWrapper Entity;
    public EntityWrapper? LeaderEntity;

    public float FlankDirection;

    public bool MyTurnToAttack;
    public bool HasAttacked;
    public bool CalledToAttack;
    public bool HasAlerted;

    /// <summary>
    /// Rebinds the instance to a new entity and clears every flag, setting FlankDirection back to
    /// -1.
    /// </summary>
    public void TakeControl(EntityWrapper entity, EntityWrapper? leader)
    {
        Entity = entity;
        LeaderEntity = leader;

        FlankDirection = -1f;
        MyTurnToAttack = false;
        HasAttacked = false;
        CalledToAttack = false;
        HasAlerted = false;
    }
}
