namespace Calratec.Entities.Controllers.GoatController;

/// <summary>
/// What a goat's server tells its clients through a controller message.
/// </summary>
public class GoatMessage
{
    public GoatMessageType Type;
}

/// <summary>
/// A goat's charge winding up (it bleats and its dust shows) or ending.
/// </summary>
public enum GoatMessageType
{
    ChargeUp,
    ChargeDown,
}
