/*
 * Cheat message data naming a boss id and a 3D spawn position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Bosses;

public class BossSpawnCheatMessage
{
    public string BossId;
    public Vector3 Position;
}
