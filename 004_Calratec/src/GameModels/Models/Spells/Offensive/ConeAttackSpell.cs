/*
 * Client side of a cone attack. Checks and projectile settings come from SharedConeAttackSpell,
 * and Cast spawns a cone projectile. When the spell's args set RotateAlongOwnerEntity, each
 * projectile update turns the cone again through SharedConeAttackSpell.Rotate. A hit callback is
 * passed only when the spell's bonus-damage skill type is "skill:swords". That callback raises the
 * hit's damage multiplier against bleeding targets when the local player has the matching flag.
 */
using Calratec.Combat;
using Calratec.Combat.Projectiles;
using Calratec.GameModels.Helpers;
using Shared.Combat.Projectiles;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Entity.Components;
using Shared.Helpers;
using ProjectileFactory = Shared.Combat.Projectiles.ProjectileFactory;

namespace Calratec.GameModels.Models.Spells.Offensive
{
    public class ConeAttackSpell : AbstractSpell
    {
        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            return SharedConeAttackSpell.CanCast(context);
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
            var origin = context.CastingEntity;
            var spellTypeArgs = (ConeAttackSpellArgs)context.SpellTypeArgs!;

            // This stays null unless RotateAlongOwnerEntity is set, so the shared code gets no
            // per-update callback for cones that do not follow their owner.
            CastSpell.OnUpdateDelegate? onUpdateDelegate = null;
            if (spellTypeArgs.RotateAlongOwnerEntity)
            {
                onUpdateDelegate = OnUpdate;
            }

            (ProjectileFactory.BaseProjectileArgs projectileArgs, ProjectileFactory.ConeProjectileArgs coneProjectileArgs) = context.Spell.AttackSpellArgs?.SkillTypeBonusDamage == "skill:swords"
                ? SharedConeAttackSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs, onUpdateDelegate, OnHit_Sword)
                : SharedConeAttackSpell.GetProjectileArgs(projectileSystem, context, castSpellArgs, onUpdateDelegate, null);

            // The hit callback chosen above is OnHit_Sword for sword spells. It is null for any
            // other skill type, including when AttackSpellArgs is missing.
            _ = ClientProjectileFactory.CreateConeProjectile(projectileSystem, origin, projectileArgs, coneProjectileArgs);
        }

        private void OnHit_Sword(ProjectileHitData hitData, CastSpell castSpell)
        {
            // Peers that do not own the cast leave the damage multiplier unchanged.
            if (castSpell.OwnedByOtherPeer)
            {
                return;
            }

            var spellTypeArgs = castSpell.Context.SpellTypeArgs as ConeAttackSpellArgs;
            if (spellTypeArgs == null)
            {
                return;
            }

            var entity = hitData.Victim;
            if (entity == null)
            {
                return;
            }

            if (!entity.Mask.HasFlags(Component.Health))
            {
                return;
            }

            var auras = entity.System.General[entity.Eid].Auras;
            // A null aura list skips the bonus. One aura with status id "status:bleed" is enough,
            // however many auras the victim has.
            if (LocalPlayerFlags.HasFlag("sword_bleed_bonus_damage") && auras != null)
            {
                if (auras.Exists(aura => aura.BaseState.AuraStatusTypeId == "status:bleed"))
                {
                    // For example, a flag value of 0.25 makes the multiplier 1.25. CastSpell.ProjectileHit
                    // resets the multiplier to 1 before each hit, so the bonus applies to this hit only.
                    var multiplier = 1 + LocalPlayerFlags.GetFlagValue1("sword_bleed_bonus_damage");
                    castSpell.Parameters.DamageMultiplier *= multiplier;
                }
            }
        }

        private void OnUpdate(float dt, CastSpell spell, int projectileId)
        {
            // Hands rotation of the given projectile to the shared cone code.
            SharedConeAttackSpell.Rotate(spell, projectileId);
        }
    }
}
