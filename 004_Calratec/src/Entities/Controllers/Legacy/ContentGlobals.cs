namespace Calratec.Entities.Controllers.Legacy;

/// <summary>
/// The content folders the older controllers build their sprite paths from.
/// </summary>
public static class ContentGlobals
{
    public const string MediaCombatPath = "media/combat/";
    public const string MediaParticlesPath = "media/particles/";
    public const string MediaSpritesCreaturesHostilesPath = "media/sprites/creatures/hostiles/";
}
