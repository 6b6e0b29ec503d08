/*
 * Three two-handed slash variants, First to Third, valued zero to two.
 */
namespace Calratec.Entities.PlayerState;

public enum TwoHandedSlashAttackVariant
{
    First,
    Second,
    Third
}
