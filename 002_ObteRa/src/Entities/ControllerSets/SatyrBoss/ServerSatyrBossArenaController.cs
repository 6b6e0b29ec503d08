using Microsoft.Xna.Framework;

namespace ObteRa.Entities.ControllerSets.SatyrBoss;

/// <summary>
/// What the satyr boss's arena shares between the server that runs the fight and the clients:
/// where the arena is, and the names of the world flags that mark the fight's phases (the gate
/// closing, the bullet hell, the last phase).
/// </summary>
public static class ServerSatyrBossArenaController
{
    /// <summary>
    /// The arena fills its own world, so everything in that world stands inside it.
    /// </summary>
    public static readonly Rectangle ArenaRectangle = new(0, 0, int.MaxValue, int.MaxValue);

    public const string GateFlagName = "satyr_boss_gate";
    public const string BulletHellFlagName = "satyr_boss_bullet_hell";
    public const string LastFightingPhaseFlagName = "satyr_boss_last_phase";
}
