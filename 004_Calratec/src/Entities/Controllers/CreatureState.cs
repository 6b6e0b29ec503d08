namespace Calratec.Entities.Controllers;

/// <summary>
/// What a small creature is doing, as its entity state carries it: resting, walking, taking
/// aim (moving towards its target), attacking, eating.
/// </summary>
public enum CreatureState
{
    Passive,
    Walking,
    Aim,
    Attack,
    Eat,
}

/// <summary>
/// The entity states of the critters that flee or charge (rats, squirrels, watchtower satyrs).
/// </summary>
public static class CreatureStates
{
    public const int Normal = 0;
    public const int Scared = 1;
    public const int Chasing = 2;
    public const int Charging = 3;
}

/// <summary>
/// What an enemy is doing, as its entity state carries it: the plain states and the steps of
/// up to six spells.
/// </summary>
public enum EnemyState
{
    Idle,
    Walking,
    ChasingTarget,
    Attacking,
    Damaged,
    Dying,
    Sleeping,
    WakingUp,
    CastingSpell_One,
    CastingSpell_Two,
    CastingSpell_Three,
    CastingSpell_Four,
    CastingSpell_Five,
    CastingSpell_Six,
}

/// <summary>
/// The effects an enemy's server sends its clients to play: the special attack's spell cast (the
/// magi's special attack in hands), the normal attack, a spell charging and a spell ready.
/// </summary>
public enum SharedEntityVfx
{
    SpellCast = 0,
    Attack = 1,
    SpellCharge = 2,
    SpellReady = 3,
}

/// <summary>
/// The animations an enemy's server tells its clients to play, numbered as the magi's servers
/// number theirs (idle 0, hit 4, death 7), and the end of a spell attack.
/// </summary>
public enum SharedEntityAnimation
{
    Idle = 0,
    Damaged = 4,
    Death = 7,
    SpellAttackFinished = 8,
}
