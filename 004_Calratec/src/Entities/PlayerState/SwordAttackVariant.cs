/*
 * Sword attack steps First to Third, plus ThirdWhirlwind at value three.
 */
namespace Calratec.Entities.PlayerState;

public enum SwordAttackVariant
{
    First,
    Second,
    Third,
    ThirdWhirlwind
}
