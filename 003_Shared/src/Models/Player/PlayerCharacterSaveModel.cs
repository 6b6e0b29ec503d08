using DorleZa.Shared.Serialization.Attributes;
using Shared.Models.Items;

namespace Shared.Models.Player;

/// <summary>
/// A character as it is saved between games: the character itself, what it carries, and the
/// per-world flags and player progress the client keeps. SaveFileName, Broken and
/// LoadedFromBackup describe the file it came from and are not saved.
/// </summary>
public class PlayerCharacterSaveModel
{
    [Unmanaged] public string SaveFileName = string.Empty;
    [Unmanaged] public bool Broken;
    [Unmanaged] public bool LoadedFromBackup;

    public PlayerCharacterModel CharacterModel;
    public ItemInstanceModel[] Inventory = [];
    public ItemInstanceModel[] Equipment = [];
    public ItemInstanceModel[] SecondaryEquipment = [];
    public int Money;

    /// <summary>
    /// Seconds played with the character in all earlier sessions.
    /// </summary>
    public double TimePlayedAtLoad;

    public Dictionary<Guid, Dictionary<string, float>> PlayerWorldFlagsFloats = new();
    public Dictionary<Guid, Dictionary<string, string>> PlayerWorldFlagsStrings = new();
    public Dictionary<Guid, Dictionary<string, bool>> PlayerWorldFlagsBooleans = new();
    public Dictionary<string, int> SavedFurniture = new();
    public Dictionary<string, int> WorshipOfferedItemAmounts = new();
    public string? TrackedQuestId;
    public List<HotBarSaveModel?> SavedHotBar = new();

    public HashSet<string> AnalyticsFirsts = new();
    public Dictionary<string, double> AnalyticsAggregates = new();
}
