/*
 * Shows a geode vein as an intact rock (frame 0) at full health. Once it is damaged, the frame
 * shows the content chosen by the "content" parameter. The first hit on a full-health non-stone
 * geode also plays a special opening sound.
 */
using System.Text.Json;
using Calratec.Sound;
using DorleZa.Shared;
using ObteRa.Entities.Controllers;
using Shared.Combat;
using Shared.Entity;

namespace Calratec.Entities.Controllers.Other;

public class GeodeController : Veins.VeinController
{
    private GeodeType _geodeType;
    
    public override void EntityInitialize()
    {
        base.EntityInitialize();
        _geodeType = Parameters.GetEnum("content", GeodeType.Stone);
        SetGeodeAppearance(Entity.Health);
    }
    
    public override void OnDamaged(DamageResult damageResult)
    {
        base.OnDamaged(damageResult);
        if (damageResult.TotalDamageTaken <= 0) return;
        // Passes the health this hit should leave, so the appearance reflects the damage at once.
        SetGeodeAppearance(Entity.Health - damageResult.TotalDamageTaken);
        // Entity.Health is compared before this hit is subtracted, so the sound marks the first
        // damaging hit on an untouched geode.
        if (Entity.Health >= Entity.MaxHealth && _geodeType != GeodeType.Stone)
        {
            SoundPlayer.Play3DEventOneShot(SoundList.Items_chests_chest_special_open, Entity.Position, 1f, 1f);
        }
    }

    private void SetGeodeAppearance(float health)
    {
        if (health >= Entity.MaxHealth)
        {
            Entity.Frame = 0;
            return;
        }

        // Content types not listed fall back to frame 0, the same as the intact rock.
        Entity.Frame = _geodeType switch
        {
            GeodeType.Stone => 1,
            GeodeType.Copper => 2,
            GeodeType.Iron => 3,
            GeodeType.Gold => 4,
            GeodeType.Cobalt => 5,
            GeodeType.Diamond => 6,
            _ => 0
        };
    }
}
