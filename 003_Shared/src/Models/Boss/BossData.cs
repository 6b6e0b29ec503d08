using Shared.Models.Entities;
using Shared.Text;

namespace Shared.Models.Boss;

/// <summary>
/// A boss: its entity, health (raised for each extra player), intro art, texts, music and loot.
/// </summary>
public class BossData
{
    public string Id = string.Empty;
    public Guid BossEntityBaseId;
    public StringId Name;
    public string? IconId;
    public string? DropTableId;
    public float BaseHealth;
    public float HealthScalingPerExtraPlayer;
    public bool ManualHealthUpdates;
    public string? IntroTopSheet;
    public string? IntroBottomSheet;
    public StringId? DespawnMessage;
    public StringId? BossDiscoverChatMessage;
    public StringId LocationName;
    public ChestStyle ChestStyle;
    public string? BossMusicEventName;
    public float BossMusicStickinessOnDefeat;
    public string? ExpectedDungeonDataId;
}
