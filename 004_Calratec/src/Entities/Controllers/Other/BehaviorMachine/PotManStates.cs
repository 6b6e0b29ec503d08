namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

/// <summary>
/// The effects a pot man's server sends: its pot broken (it can be hit again) or whole again
/// (hits pass through it).
/// </summary>
public static class PotManStates
{
    public const byte VfxDestroyed = 0;
    public const byte VfxUnDestroyed = 1;
}
