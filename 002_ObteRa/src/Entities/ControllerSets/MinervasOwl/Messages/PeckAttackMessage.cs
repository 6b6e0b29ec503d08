/*
 * Message carrying the 3D position of a peck strike, required at creation.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.Entities.ControllerSets.MinervasOwl.Messages
{
    public class PeckAttackMessage
    {
        public required Vector3 StrikePosition;
    }
}
