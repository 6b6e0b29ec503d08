/*
 * Three crab variants give the shared crab controller its animation data through GetSpac. The bone
 * crab asks SpacCopyManager.GetCachedSkin for the "bone_crab" key, passing CreateBoneCrabSpac as
 * the builder. That builder copies the bush crab animations with six 48×48 bone crab sprite
 * sheets. The rock crab also scales down incoming damage while its "is_hidden" parameter is true.
 */
using DorleZa.Shared;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Calratec.Database;
using Calratec.Entities.Controllers.CrabController;

namespace Calratec.Entities.Controllers.BushCrabController;

public class BoneCrabController : CrabController.CrabController
{
    public override Spac GetSpac()
    {
        return SpacCopyManager.GetCachedSkin("bone_crab", CreateBoneCrabSpac);
    }

    private static Spac CreateBoneCrabSpac()
    {
        // The bone crab reuses the bush crab's animation data and swaps only the sprite sheets.
        var baseSpac = SpacDataBase.GetSpacOrCrash("bushcrab_new_animations");

        const string spritePrefix = "media/sprites/creatures/wildlife/bushcrab/";

        var spac = baseSpac.GetCopyWithOtherSpriteSheets(
            Content.SpriteSheet(spritePrefix + "bonecrab_alert", 48, 48),
            Content.SpriteSheet(spritePrefix + "bonecrab_ambush", 48, 48),
            Content.SpriteSheet(spritePrefix + "bonecrab_attack", 48, 48),
            Content.SpriteSheet(spritePrefix + "bonecrab_hidden", 48, 48),
            Content.SpriteSheet(spritePrefix + "bonecrab_idle", 48, 48),
            Content.SpriteSheet(spritePrefix + "bonecrab_run", 48, 48));

        return spac;
    }
}

public class BushCrabController : CrabController.CrabController
{
    public override Spac GetSpac()
    {
        return SpacDataBase.GetSpacOrCrash("bushcrab_new_animations");
    }
}

public class RockCrabController : CrabController.CrabController
{
    public override Spac GetSpac()
    {
        return SpacDataBase.GetSpacOrCrash("rockcrab_animations");
    }

    public override void OnDamaged(Shared.Combat.DamageResult damageResult)
    {
        // Hits of zero or less return here, so neither the reduction nor the base crab effects
        // run.
        if (damageResult.TotalDamageTaken <= 0f) return;

        var isHidden = Parameters.GetBool("is_hidden");
        var hiddenDamageReduction = Parameters.GetFloat("hidden_damage_reduction");

        // For example, with hidden_damage_reduction 0.25, a 20-damage hit becomes 15, and a
        // reduction of 1 zeroes it. The scaling happens before base.OnDamaged, so particles and
        // the hurt-sound check see the reduced value.
        if (isHidden)
        {
            damageResult.TotalDamageTaken *= 1f - hiddenDamageReduction;
        }
        
        base.OnDamaged(damageResult);
    }
}
