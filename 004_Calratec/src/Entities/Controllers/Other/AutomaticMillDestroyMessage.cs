namespace ObteRa.Entities.ControllerSets.AutomaticMill;

/// <summary>
/// Sent when a mill that this player was pushing is unloaded, so the push is cleared.
/// </summary>
public class AutomaticMillDestroyMessage
{
}
