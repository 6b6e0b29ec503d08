/*
 * Chunk payload: its position, tile and biome id arrays, and lists of entities, crops and world
 * items. The lists start empty, while both arrays start null.
 */
using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.Models;
using Shared.Models;
using Shared.Models.Items;

namespace ObteRa.MessageModels.Chunks;

public class ChunkDataMessage
{
    public Point Position;
    public WorldTile[] Tiles;
    public string[] BiomeIds;
    public List<ServerEntityModel> Entities = new();
    public List<CropServerModel> Crops = new();
    public List<WorldItemModel> WorldItems = new();
}
