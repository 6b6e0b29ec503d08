namespace ObteRa.Entities.ControllerSets.AutomaticMill;

/// <summary>
/// The states of an automatic mill that the client reads; a mill whose building is not (yet)
/// there is in NoValidBuilding.
/// </summary>
public enum AutomaticMillState
{
    NoValidBuilding = 0,
}
