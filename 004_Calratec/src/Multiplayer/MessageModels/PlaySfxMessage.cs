/*
 * Carries a single nullable FmodEventName string and nothing else.
 */
namespace ObteRa.MessageModels;

public class PlaySfxMessage
{
    public string? FmodEventName;
}
