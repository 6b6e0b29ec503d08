namespace ObteRa;

/// <summary>
/// What the world list shows of a saved world and what the server keeps about it beside its game
/// state. TimePlayed is in seconds.
/// </summary>
public class GameDescription
{
    public enum WorldSize
    {
        Tiny,
        Small,
        Medium,
        Large
    }

    public Guid GameId;
    public string Name = "";
    public WorldSize Size;
    public int Tier;
    public bool Modded;
    public DateTime Created;
    public DateTime? LastPlayed;
    public double TimePlayed;
    public bool Broken;
    public bool LoadedFromBackup;
    public string FolderPath = "";
}
