using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace ObteRa.Entities.ControllerSets.SatyrBoss;

/// <summary>
/// What the satyr boss's arena shares between the server that runs the fight and the clients:
/// where the arena is, and the names of the world flags that mark the fight's phases (the gate
/// closing, the bullet hell, the last phase), and the mark of the satyrs spawned for it.
/// </summary>
public static class ServerSatyrBossArenaController
{
    /// <summary>
    /// The arena fills its own world, so everything in that world stands inside it.
    /// </summary>
    public static readonly RectangleF ArenaRectangle = new(0, 0, int.MaxValue, int.MaxValue);

    public const string GateFlagName = "satyr_boss_gate";
    public const string BulletHellFlagName = "satyr_boss_bullet_hell";
    public const string LastFightingPhaseFlagName = "satyr_boss_last_phase";

    /// <summary>
    /// The parameter that marks a satyr spawned for the fight, which first walks into the arena.
    /// </summary>
    public const string IsSpawnedInSatyrBossArenaKey = "spawned_in_satyr_boss_arena";
}
