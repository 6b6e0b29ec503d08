namespace Shared.Models.Citizens;

/// <summary>
/// Something a citizen asks for: the item wanted, the reward and the loyalty gained.
/// </summary>
public class CitizenRequestData
{
    public string Id = string.Empty;
    public CitizenRequestStringId DisplayStringId;
    public int Tier;
    public string ItemId = string.Empty;
    public string? RewardItemId;
    public string? GodId;
    public int LoyaltyGain;
}
