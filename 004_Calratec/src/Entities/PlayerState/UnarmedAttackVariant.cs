/*
 * Two unarmed variants; Right is zero and so the default, Left is one.
 */
namespace Calratec.Entities.PlayerState;

public enum UnarmedAttackVariant
{
    Right,
    Left
}
