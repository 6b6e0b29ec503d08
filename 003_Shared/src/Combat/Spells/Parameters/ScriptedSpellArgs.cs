/*
 * Holds only a script string that must be set at creation.
 */
namespace Shared.Combat.Spells.Parameters;

public class ScriptedSpellArgs
{
    public required string Script;
}
