/*
 * Client hook for healing ticks that shows a floating heal number and updates the health bar, but
 * only for the local player.
 */
using System;
using Calratec.Graphics;
using Calratec.Multiplayer;
using Shared.Aura;
using Shared.Aura.Args;
using Shared.Entity;
using Shared.Models.Auras;

namespace Calratec.Entities.Auras;

public class HealingOverTimeAura(EntityAuraInfo info, ApplyAuraContext context, AbstractAuraArgs? overrideState = null)
    : SharedHealingOverTimeAura(info, context, overrideState)
{
    protected override void Healed(EntityWrapper target, float amount)
    {
        // Amounts are rounded to whole numbers, so 0.4 becomes 0 and is dropped, while 2.6 shows
        // as 3. Hidden healing is never displayed.
        var healed = MathF.Round(amount);

        if (healed < 1 || Args.HiddenHealing)
        {
            return;
        }
        
        if (!PlayerHelper.IsLocalPlayer(target))
        {
            return;
        }
        
        FloatingTextSystem.AddNewHealText(healed, target);

        if (healed > 0)
        {
            Globals.Game.Healthbar.Healed(healed);
        }
    }
}
