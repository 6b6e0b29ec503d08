namespace ObteRa.Models.Citizen;

public struct CitizenRequestState
{
    /// <summary>
    /// Cached Id, so we don't have to calculate it every frame
    /// </summary>
    public string? ActiveRequestId;
    /// <summary>
    /// Day count used to time this citizen's request cycle.
    /// </summary>
    public int DayTimer;
    public CitizenRequestStatus Status;
}
