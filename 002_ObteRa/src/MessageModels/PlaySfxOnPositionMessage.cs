/*
 * Message data naming a sound event and the 3D position to play it at.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels;

public class PlaySfxOnPositionMessage
{
    public string FmodEventName;
    public Vector3 Position;
}
