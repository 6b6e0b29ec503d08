/*
 * Request data naming a wild citizen by its id.
 */
namespace ObteRa.MessageModels.Citizens.WildCitizens;

public class GetWildCitizenRequest
{
    public Guid WildCitizenId;
}
