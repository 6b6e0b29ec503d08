namespace Calratec.Entities.Controllers;

/// <summary>
/// A tree's states, by the numbers that EntityManager.TryRemoveStubInTileBounds and the fruit
/// tree's give them: standing (Broken, -1, as spawned), falling to one side or the other, its stump
/// (Walking), and its stump with something standing on it (2 and 3, the stump's removal's).
/// </summary>
public static class EntityState
{
    public const int Broken = -1;
    public const int Damaged = 0;
    public const int FullyDamaged = 1;
    public const int Walking = 2;
    public const int Standing = 3;
}

/// <summary>
/// A tree seen as a physical thing: felled is its stump with nothing on it (the tree's Walking
/// state, where it is left after its fall).
/// </summary>
public static class TreePhysicalState
{
    public const int Felled = EntityState.Walking;
}

/// <summary>
/// What a fish does: floats, swims about, or darts away in fright.
/// </summary>
public enum FishState
{
    Idle,
    RandomMovement,
    BeScared,
}

/// <summary>
/// A flint is blunt until it is sharpened.
/// </summary>
public enum FlintState
{
    Blunt,
    Sharp,
}

/// <summary>
/// An exploding pot: at rest, its fuse burning, flashing just before it blows, or its fuse being
/// put out.
/// </summary>
public enum ExplosivePotState
{
    None,
    Fuse,
    Flashing,
    Cancelling,
}

/// <summary>
/// A fire pot: at rest, lit, or burst.
/// </summary>
public enum IncendiaryPotState
{
    Inactive,
    Active,
    Exploded,
}

/// <summary>
/// A lightning pot: at rest, charged, or burst.
/// </summary>
public enum LightningPotState
{
    Inactive,
    Active,
    Exploded,
}

/// <summary>
/// A poison pot: at rest, leaking, or burst.
/// </summary>
public enum PoisonPotState
{
    Inactive,
    Active,
    Exploded,
}

/// <summary>
/// A triggered spike trap: spikes down or up.
/// </summary>
public enum ActivatedSpikeTrapState
{
    Inactive,
    Active,
}

/// <summary>
/// The four facings as whole-number directions count them (right, down, left, up).
/// </summary>
public static class DirectionInt
{
    public const int Right = 0;
    public const int Down = 1;
    public const int Left = 2;
    public const int Up = 3;
}
