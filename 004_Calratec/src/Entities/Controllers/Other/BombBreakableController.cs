/*
 * Makes an object that only bomb damage can break: other hits are zeroed and ignored, and any
 * bomb-type hit sets health to zero.
 */
using System;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

public class BombBreakableController : AbstractController
{
    public override void EntityInitialize()
    {
        
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.DamageInfo.DamageVfx.Type != DamageVfxType.BombBreakableObject)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        base.OnDamaged(damageResult);

        Entity.Health = 0;
    }
}
