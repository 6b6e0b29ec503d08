/*
 * Carries a SpacVfxId string together with a world position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels;

public class PlayVfxOnPositionMessage
{
    public Vector3 Position;
    public string SpacVfxId;
}
