using ObteRa.MessageModels.Citizens;

namespace ObteRa.MessageModels.Jobs;

public class JobChangedWithNewCitizenMessage
{
    public UpdateJobMessage JobUpdateMessage;
    public UpdateJobRecipesMessage JobRecipesUpdate;
    public GetCitizenResponse NewCitizen;
}
