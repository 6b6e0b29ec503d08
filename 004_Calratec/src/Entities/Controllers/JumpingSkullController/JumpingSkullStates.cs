namespace ObteRa.Entities.ControllerSets.JumpingSkull;

/// <summary>
/// What a jumping skull is doing, as its entity state carries it.
/// </summary>
public enum JumpingSkullState
{
    Idle,
    Jump,
    Bite,
}

/// <summary>
/// The effects a jumping skull's server sends: its bite.
/// </summary>
public enum SkullControllerVfxMessage : byte
{
    Bite,
}
