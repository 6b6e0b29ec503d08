/*
 * Two attack inputs: a main-hand left click and an off-hand right click.
 */
namespace Calratec.Entities.PlayerState;

public enum AttackButton
{
    MainHandLeftClick,
    OffHandRightClick
}
