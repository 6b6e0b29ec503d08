/*
 * Quest states that run from unavailable through available and active to completed.
 */
namespace ObteRa.Models.Citizen
{
    public enum PersonalQuestStatus
    {
        Unavailable,
        Available,
        Active,
        Completed
    }
}
