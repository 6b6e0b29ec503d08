namespace ObteRa.Entities.ControllerSets;

/// <summary>
/// The animations a crab's server controller has its clients play.
/// </summary>
public enum CrabAnimationState : byte
{
    Idle,
    HideEnter,
    PeekEnter,
    AttackEnter,
    SneakAttack
}

/// <summary>
/// The effects the server's controllers have their clients show.
/// </summary>
public enum VfxId : ushort
{
    CrabNormalAttack,
    CrabSecondNormalAttack,
    CrabHiddenAttack
}
