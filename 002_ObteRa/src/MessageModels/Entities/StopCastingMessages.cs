namespace ObteRa.MessageModels.Entities
{
    /// <summary>
    /// Tells the clients that the entity's cast in progress was cut short (as a stun cuts it).
    /// </summary>
    public class StopCasting
    {
    }

    /// <summary>
    /// Tells the clients that the entity's channelled spell was cut short.
    /// </summary>
    public class StopChanneling
    {
    }
}
