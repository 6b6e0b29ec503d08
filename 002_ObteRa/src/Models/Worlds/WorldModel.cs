using ObteRa.Entities;
using ObteRa.World;

namespace ObteRa.Models.Worlds;

/// <summary>
/// One world of the game state: the outside world, an exterior map or an interior such as a
/// building or a dungeon room, with the entities in it. ParentWorldId is the world it is entered
/// from, and BuildingId the building that owns it.
/// </summary>
public class WorldModel
{
    public enum WorldType
    {
        Outside,
        Exterior,
        Interior,
        Dungeon,
        Village,
        Region,
        Model,
        Outdoor = Outside,
        Overworld = Outside,
        // Placing a construction that stands only outside asks for a city world (PlaceConstructionSpell):
        // the outside world, as it is called there.
        City = Outside,
        // A building's exterior world, whose entities stand at the building's place, as the
        // client's distances between worlds call it (WorldHandler.GetDistance).
        Building = Exterior,
    }

    public enum InteriorType
    {
        None,
        Building,
        Dungeon
    }

    public Guid Id;
    public string Name = "";
    public string MapName = "";
    public WorldType Type;
    public InteriorType Interior;
    public Guid? ParentWorldId;
    public Guid? BuildingId;
    /// <summary>
    /// A temporary world is not kept when the game is saved.
    /// </summary>
    public bool Temporary;
    public int? OwnerPlayerId;
    /// <summary>
    /// The world's entities, of the game state's entities (ServerGameState.Entities): not saved nor
    /// sent with the world, but put together again from those when a game is loaded.
    /// </summary>
    [DorleZa.Shared.Serialization.Attributes.Unmanaged]
    public Dictionary<Guid, ServerEntityModel> Entities = new();
    /// <summary>
    /// The world's own flags (a lever's, a pressure plate's, a boss fight's phase) by name; a flag
    /// never set is 0.
    /// </summary>
    public Dictionary<string, int> Flags = new();
    /// <summary>
    /// The map the world is made from, as the server loaded it; not saved.
    /// </summary>
    [DorleZa.Shared.Serialization.Attributes.Unmanaged]
    public ServerWorldData? WorldData;

    public int Get(string flagName) => Flags.GetValueOrDefault(flagName);

    public void Set(string flagName, int value) => Flags[flagName] = value;
}
