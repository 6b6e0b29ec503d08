using Microsoft.Xna.Framework;
using Shared.Text;

namespace ObteRa.Models.Town;

/// <summary>
/// A town as the server sends it: its bounds in tiles, its core building and the buildings and
/// citizens that belong to it.
/// </summary>
public class TownModel
{
    public Guid Id;
    public string Name;
    public string? IconId;
    public Rectangle TileBounds;
    public Guid TownCoreId;
    public List<Guid> BuildingIds = new();
    public HashSet<Guid> CitizenIds = new();
    public int LastCalculatedTotalTownDefence;

    /// <summary>
    /// A name the server generated is a string key and is shown translated; a name a player typed
    /// is shown as it is.
    /// </summary>
    public string GetLocalizedName()
    {
        return StringDefinitions.TryGetString(Name, out var translated) ? translated : Name;
    }
}
