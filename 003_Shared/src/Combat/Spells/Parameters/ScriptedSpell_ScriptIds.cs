/*
 * Script ids for scripted spells, each beginning "player-"; because these are const values, they
 * are compiled into every assembly that references them.
 */
namespace Shared.Combat.Spells.Parameters;

public static class ScriptedSpell_ScriptIds
{
    public const string BagSpaceIncreaseLvl1 = "player-bag-space-increase-lvl1";
    public const string ResetFavours = "player-reset-favours";
    public const string CoinTeleportHome = "player-teleport-home";
}
