namespace ObteRa.Models.Logistics;

/// <summary>
/// How a logistics connection treats one resource: LeaveAmount is kept back in the source.
/// </summary>
public class LogisticsConnectionParameter
{
    public int LeaveAmount;
}
