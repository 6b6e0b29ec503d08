/*
 * Carries a position, a nullable event name and a vfx id.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels;

public class PlaySfxVfxOnPositionMessage
{
    public Vector3 Position;
    public string? FmodEventName;
    public string SpacVfxId;
}
