/*
 * Three two-handed pierce variants, First to Third, valued zero to two.
 */
namespace Calratec.Entities.PlayerState;

public enum TwoHandedPierceAttackVariant
{
    First,
    Second,
    Third
}
