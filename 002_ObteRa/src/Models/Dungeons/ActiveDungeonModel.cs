namespace ObteRa.Models.Dungeons;

/// <summary>
/// A dungeon whose rooms are loaded as worlds; Id is its location's id.
/// </summary>
public class ActiveDungeonModel
{
    public Guid Id;
    public DateTime LastActive;
}
