/*
 * Pairs a job's Guid with a JobUserSettings value.
 */
using ObteRa.Models.Job;

namespace ObteRa.MessageModels.Jobs;

public class UpdateJobUserSettingsMessage
{
    public Guid Id;
    public JobUserSettings UserSettings;
}
