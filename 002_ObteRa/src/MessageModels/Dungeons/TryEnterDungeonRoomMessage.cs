/*
 * Asks to enter a room of a dungeon location, given an exit direction.
 */
using System;

namespace ObteRa.MessageModels.Dungeons;

public class TryEnterDungeonRoomMessage
{
    public required Guid LocationId;
    public required Guid RoomId;
    public required int NextExitDirection;
}
