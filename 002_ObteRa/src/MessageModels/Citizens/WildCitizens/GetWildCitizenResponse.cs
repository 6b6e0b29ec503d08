/*
 * Response data carrying a single wild citizen instance model.
 */
using ObteRa.Models.Citizen;

namespace ObteRa.MessageModels.Citizens.WildCitizens;

public class GetWildCitizenResponse
{
    public WildCitizenInstanceModel WildCitizen;
}
