/*
 * Supplies handcrafted dungeon data as a list, which is empty; each call returns a new list.
 */
using ObteRa.Data.Dungeons;
using Shared;
using Microsoft.Xna.Framework;

namespace ObteRa.Data;

public static class ServerDataSetup_HandcraftedDungeons
{
    public static List<HandcraftedDungeonData> SetupHandcraftedDungeons()
    {
        return [

        ];
    }
}
