/*
 * Updates one key/value parameter, or a whole dictionary of them, on an entity along with a state
 * number.
 */
namespace ObteRa.MessageModels.Entities;

public class UpdateEntityParameterMessage
{
    public required Guid EntityId;
    public required string Key;
    public required string Value;
    public required int State;
}

public class UpdateEntityParametersMessage
{
    public Guid EntityId;
    public required Dictionary<string, string> Parameters;
    public required int State;
}
