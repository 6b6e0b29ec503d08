namespace ObteRa.MessageModels.Jobs;

/// <summary>
/// The shops that a job keeps.
/// </summary>
public class GetShopResponse
{
    public List<string> ShopIds = new();
}
