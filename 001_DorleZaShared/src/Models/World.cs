using DorleZa.Shared.Serialization.Attributes;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Models;

/// <summary>
/// The shared data of a world: its Tiled map and what was placed on it (doodads, terrain, doors,
/// water) with its light and sound. The map is not written with the world; the loader parses it
/// from the map file, and the mesh built from the tiles is made anew at each load.
/// </summary>
public class World
{
    public string Name = "";
    public string TiledMapFileName = "";
    [Unmanaged] public TiledMap Map = null!;
    [Unmanaged] public IndexedMesh? AutoMesh;

    public List<WorldDoodad> Doodads = new();
    public List<Terrain> Terrains = new();
    public List<TransportNode> TransportNodes = new();
    public List<WaterZone> Waters = new();
    /// <summary>
    /// The path nodes placed on the map (patrol routes of the creatures) and the links between them.
    /// </summary>
    public List<PathNode> PathNodes = new();
    public List<PathNodeConnection> PathNodeConnections = new();
    public Dictionary<string, ParallaxScrolling> ParallaxLayers = new();
    public LightingProperties LightingProperties = new();
    public WorldAudioTrack MusicAudioTrack = new();
    public WorldAudioTrack AmbienceAudioTrack = new();
    public WorldAudioReverbLevel WorldAudioReverbLevel;
    public Vector3? PlayerStartPosition;

    private World()
    {
    }

    public World(string name, string tiledMapFileName, TiledMap map)
    {
        Name = name;
        TiledMapFileName = tiledMapFileName;
        Map = map;
    }

    /// <summary>
    /// An empty world on a blank map of the given size in pixels.
    /// </summary>
    public World(GraphicsDevice graphics, int width, int height) : this("", "", new TiledMap(graphics, width, height))
    {
    }
}
