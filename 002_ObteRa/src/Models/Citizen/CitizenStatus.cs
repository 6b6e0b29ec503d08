namespace ObteRa.Models.Citizen;

public enum CitizenStatus
{
    /// <summary>
    /// User is freely in control of citizen
    /// </summary>
    Default,
    /// <summary>
    /// Dead and OnTradeRoute take the citizen out of the user's free control.
    /// </summary>
    Dead,
    OnTradeRoute,
    Active = Default,
}
