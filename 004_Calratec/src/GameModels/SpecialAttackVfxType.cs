namespace Calratec.GameModels;

/// <summary>
/// The animated effects that special attacks play, by their effect ids (the SpacVfx of a spell's
/// area).
/// </summary>
public enum SpecialAttackVfxType
{
    shockwave_small,
}
