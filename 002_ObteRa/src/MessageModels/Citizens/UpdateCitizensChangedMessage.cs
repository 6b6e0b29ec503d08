/*
 * Message data batching citizen update messages into one list.
 */
namespace ObteRa.MessageModels.Citizens;

public class UpdateCitizensChangedMessage
{
    public List<UpdateCitizenMessage> Updates = new();
}
