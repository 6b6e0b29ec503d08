/*
 * Message data bundling a job update, its recipes update and the new citizen's response data.
 */
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.Jobs;

namespace ObteRa.MessageModels.Jobs;

public class JobChangedWithNewCitizenMessage
{
    public UpdateJobMessage JobUpdateMessage;
    public UpdateJobRecipesMessage JobRecipesUpdate;
    public GetCitizenResponse NewCitizen;
}
