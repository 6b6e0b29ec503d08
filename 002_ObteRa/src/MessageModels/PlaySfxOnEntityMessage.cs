/*
 * Message data naming an entity and a sound event, with optional volume and pitch.
 */
namespace ObteRa.MessageModels;

public class PlaySfxOnEntityMessage
{
    public Guid EntityId;
    public string FmodEventName;
    public float? Volume;
    public float? Pitch;
}
