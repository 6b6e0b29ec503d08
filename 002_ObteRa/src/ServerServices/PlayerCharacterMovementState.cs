/*
 * Holds a key status integer and whether any movement keys are down.
 */
using Microsoft.Xna.Framework.Input;

namespace ObteRa.ServerServices
{
    public struct PlayerCharacterMovementState
    {
        public int KeysStatus;
        public bool MovementKeysDown;
    }
}
