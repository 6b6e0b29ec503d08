using ObteRa.Models.Worlds;

namespace ObteRa.MessageModels.Worlds;

/// <summary>
/// What a new world is made from: its map and where it sits among the other worlds.
/// </summary>
public class NewWorldMessage
{
    public Guid WorldId;
    public string Name = "";
    public string MapName = "";
    public WorldModel.WorldType Type;
    public WorldModel.InteriorType Interior;
    public Guid? ParentWorldId;
    public Guid? BuildingId;
    public bool Temporary;
}
