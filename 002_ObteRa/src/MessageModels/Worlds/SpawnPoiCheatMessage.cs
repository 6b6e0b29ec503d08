/*
 * Cheat request naming a Poi by id, with an integer difficulty and a float rectangle for the area.
 */
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Worlds;

public class SpawnPoiCheatMessage
{
    public string PoiId;
    public int Difficulty;
    public RectangleF Area;
}
