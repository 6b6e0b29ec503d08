/*
 * Message data naming the wild citizen to remove by its id.
 */
namespace ObteRa.MessageModels.Citizens.WildCitizens;

public class RemoveWildCitizenMessage
{
    public Guid WildCitizenId;
}
