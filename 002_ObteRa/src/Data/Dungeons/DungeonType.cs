/*
 * Two dungeon kinds, numbered in declaration order: Dungeon 0, Cavern 1.
 */
namespace ObteRa.Data.Dungeons;

public enum DungeonType
{
    Dungeon,
    Cavern
}
