/*
 * Bow attack kinds; FullCharge aliases FullyCharged at one, so Cone takes value two.
 */
namespace Calratec.Entities.PlayerState;

public enum BowAttackVariant
{
    Normal,
    FullyCharged,
    FullCharge = FullyCharged,
    Cone
}
