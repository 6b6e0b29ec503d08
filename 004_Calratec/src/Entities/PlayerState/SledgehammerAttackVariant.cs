/*
 * Only two values: Half aliases Normal at zero, Full aliases FullyCharged at one.
 */
namespace Calratec.Entities.PlayerState;

public enum SledgehammerAttackVariant
{
    Normal,
    FullyCharged,
    Half = Normal,
    Full = FullyCharged
}
