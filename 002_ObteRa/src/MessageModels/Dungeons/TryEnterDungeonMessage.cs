/*
 * Asks to enter the dungeon at a location id.
 */
using System;

namespace ObteRa.MessageModels.Dungeons;

public class TryEnterDungeonMessage
{
    public required Guid LocationId;
}
