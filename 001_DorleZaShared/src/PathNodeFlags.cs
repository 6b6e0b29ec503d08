using System;

/// <summary>
/// Declared outside any namespace; values combine as bits within a uint.
/// </summary>
[Flags]
public enum PathNodeFlags : uint
{
    // None
    None = 0,

    // General
    Spawn = 1 << 0, // The origin of this movement or representing a source of movement
    Shop = 1 << 1, // Must be Checked if there is an existing Shop and if it's the daytime
    Job = 1 << 2, // Must be checked if there is an existing Lumber/Garden Job
    Door = 1 << 3, // Must be checked if the Character has the key for the door
    Checkout = 1 << 4, // If a Citizen carries a resource, he can only put it down on one of these points

    // Creatures
    PatrolPoint = 1 << 5, // Given by the Hive Node of the Input, Used by creatures to patrol
}
