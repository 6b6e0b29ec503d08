/*
 * Restricts projectile hits on the battle standard to players inside the arena, passing accepted
 * hits on to the variable-texture base.
 */
using DorleZa.Shared.Attributes;
using Calratec.GameModels.Helpers;
using Calratec.Graphics;
using ObteRa.Entities.ControllerSets.SatyrBoss;
using Microsoft.Xna.Framework;
using Shared.Combat.Spells.Casting;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other.SatyrBoss;

public class SatyrBossBattleStandard : VariableTextureController
{
    public override void EntityInitialize()
    {
        base.EntityInitialize();
    }

    public override bool OnProjectileHit(int id, CastSpell spell)
    {
        if (spell.Owner == null) return false;
        if (!IsProjectileHitByPlayer(spell.Owner)) return false;
        // The owner's position, not the projectile's, must lie within the arena rectangle.
        if (!ServerSatyrBossArenaController.ArenaRectangle.Contains(spell.Owner.Position2.ToPoint())) return false;
        return base.OnProjectileHit(id, spell);
    }

    private bool IsProjectileHitByPlayer(Shared.Entity.EntityWrapper projectileOwner)
    {
        var playerHit = false;
        foreach (var player in GameStateHelper.GetPlayersInWorld())
        {
            // A player without an entity, met before a match, ends the search with false.
            if (player.Entity == null) return false;
            if (projectileOwner.Id != player.Entity.Id) continue;
            playerHit = true;
            break;
        }

        return playerHit;
    }
}
