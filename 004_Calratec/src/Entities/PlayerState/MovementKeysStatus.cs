/*
 * Holds a single member, Default, with value zero.
 */
namespace Calratec.Entities.PlayerState;

public enum MovementKeysStatus
{
    Default,
}
