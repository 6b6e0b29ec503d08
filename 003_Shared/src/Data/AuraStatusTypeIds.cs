/*
 * Aura status type id strings, each beginning with "status:". Other and System come first; System
 * carries its own note on replacement, and the remaining ids name specific conditions.
 */
namespace Shared.Data;

public static class AuraStatusTypeIds
{
    public const string Other = "status:other_aura_type";

    public const string System = "status:system"; // system auras from code, should be replace if new system aura appears

    /// <summary>
    /// From here on, each value is "status:" followed by the constant's name in lower case; for
    /// example, Burning gives "status:burning".
    /// </summary>
    public const string Burning = "status:burning";

    public const string Poisoned = "status:poisoned";

    public const string Petrified = "status:petrified";

    public const string Stun = "status:stun";

    public const string Slow = "status:slow";

    public const string Disease = "status:disease";

    public const string Curse = "status:curse";

    public const string Confusion = "status:confusion";

    public const string Charm = "status:charm";

    public const string Bleed = "status:bleed";

    public const string Root = "status:root";
}
