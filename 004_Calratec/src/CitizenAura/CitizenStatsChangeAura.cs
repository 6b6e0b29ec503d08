/*
 * Citizen aura built from a base state; its visuals, apply and remove overrides are all empty, so
 * it adds no effect of its own.
 */
using ObteRa.Models.Citizen;
using Shared.Aura;
using Shared.Aura.State;

namespace Calratec.CitizenAura;

public class CitizenStatsChangeAura : AbstractAura<CitizenModel>
{
    public CitizenStatsChangeAura(AuraBaseState state) : base(state)
    {
    }

    protected override void SetVisuals(CitizenModel target, bool firstApply)
    {
    }

    protected override void ApplyEffect(CitizenModel target, bool firstApply)
    {
    }

    public override void RemoveEffect(CitizenModel target)
    {
    }
}
