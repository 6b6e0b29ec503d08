/*
 * Holds only a boss id string, which is not marked required.
 */
namespace Shared.Combat.Spells.Parameters;

public class ResetBossSpellArgs
{
    public string BossId;
}
