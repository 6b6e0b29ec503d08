/*
 * Message carrying a required flag that tells whether phase one is complete.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.Entities.ControllerSets.MinervasOwl.Messages
{
    public class PhaseChangeMessage
    {
        public required bool PhaseOneComplete;
    }
}
