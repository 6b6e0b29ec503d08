using Shared.Combat;

namespace ObteRa.MessageModels;

/// <summary>
/// A hit that one side worked out and the others take over: the victim's health before and after,
/// who dealt it and how, where it landed. DoNotShareDamage keeps it from going on to the others.
/// </summary>
public class DealDamageMessage
{
    public Guid VictimId;
    public Guid? OwnerId;
    public float Damage;
    public float BeforeHealth;
    public float NewHealth;
    public DamageVfx DamageVfx;
    public DamageSourceType DamageSourceType;
    public AttackType AttackType;
    public HitInfo HitInfo;
    public Vector3? HitPosition;
    public Vector3? HitVelocity;
    public bool ShowDamageText;
    public bool DoNotShareDamage;
    public string? SpellId;
}
