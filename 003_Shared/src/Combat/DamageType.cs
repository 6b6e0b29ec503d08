namespace Shared.Combat;

/// <summary>
/// The damage type ids of DamageTypes under the names that the older spell tables use.
/// </summary>
public static class DamageType
{
    public const int Reflect = DamageTypes.True;
    public const int Cut = DamageTypes.Slashing;
    public const int Thrust = DamageTypes.Piercing;
    public const int Bash = DamageTypes.Bludgeoning, Physical = DamageTypes.Bludgeoning, Force = DamageTypes.Bludgeoning, Siege = DamageTypes.Bludgeoning;
    public const int Fire = DamageTypes.Pyro;
    public const int Earth = DamageTypes.Chloro, Poison = DamageTypes.Chloro;
    public const int Cold = DamageTypes.Aqua;
    public const int Lightning = DamageTypes.Cosmo, Electric = DamageTypes.Cosmo, Magical = DamageTypes.Cosmo;
}
