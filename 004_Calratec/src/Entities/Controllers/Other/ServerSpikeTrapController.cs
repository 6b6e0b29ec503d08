using Shared.Combat;

namespace ObteRa.Entities.Controllers;

public static class ServerSpikeTrapController
{
    /// <summary>
    /// A spike trap's stab: piercing damage only.
    /// </summary>
    public static readonly DamageTypesArray SpikeTrapDamageTypes = new(new object[] { 0, 0, 10, 0, 0, 0, 0, 0, 0 });
}
