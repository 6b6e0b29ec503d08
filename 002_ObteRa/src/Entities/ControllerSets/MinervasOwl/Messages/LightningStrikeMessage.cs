/*
 * Message carrying the 2D target positions of a lightning strike, set at creation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObteRa.Entities.ControllerSets.MinervasOwl.Messages
{
    public class LightningStrikeMessage
    {
        public required List<Vector2> TargetLocations;
    }
}
