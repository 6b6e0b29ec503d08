/*
 * Carries an active dungeon, its world, and whether this is the first time entering it.
 */
using ObteRa.Models.Dungeons;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Dungeons;

public class ActiveDungeonMessage
{
    public required ActiveDungeonModel ActiveDungeon;
    public WorldModel WorldModel;
    public bool FirstTimeEntering;
}
