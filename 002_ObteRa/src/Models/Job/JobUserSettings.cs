/*
 * Job settings under the user's control; they hold only a user-paused flag.
 */
namespace ObteRa.Models.Job
{
    public struct JobUserSettings
    {
        public bool PausedByUser;
    }
}
