/*
 * Spawns a dungeon by id at a position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Dungeons;

public class SpawnDungeonCheatMessage
{
    public required string ChallengeDungeonId;
    public required Vector3 Position;
}
