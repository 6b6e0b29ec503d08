/*
 * Carries an emitter id, a world position and a duration.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels;

public class EmitParticlesOnPositionMessage
{
    public string EmitterId;
    public Vector3 Position;
    public float Duration;
}
