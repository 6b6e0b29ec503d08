/*
 * Client side of a hook spell. Casting is handed to SharedHookSpell, which is told whether the
 * caster is the local player and receives OnHit as its hit callback. On a hit, the local player
 * tries to lift the struck entity. With the attach favour, the matching flag and alt attack held,
 * the player instead tags the entity with a hook-attach aura and installs a per-frame function on
 * the player controller. That function throws the entity once the mouse moves far enough in one
 * frame, and otherwise removes the aura and falls back to lifting. When the victim itself cannot
 * be carried, the spell may take the entity the victim carries.
 */
using Calratec.Combat;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.Input;
using DorleZa.Shared.Helpers;
using Shared.Combat.Projectiles.Models;
using Shared.Combat.Spells.Casting;
using Shared.Combat.Spells.Parameters;
using Shared.Combat.Spells;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Calratec.Multiplayer;

namespace Calratec.GameModels.Models.Spells.Offensive
{
    public class HookSpell : AbstractSpell
    {
        /// <summary>
        /// Holds the mouse window position from the previous frame of an attach. The field is
        /// static, so every HookSpell shares it, and it is reset each time a new attach starts.
        /// </summary>
        private static Microsoft.Xna.Framework.Vector2 _localPlayerPrevMousePos;

        public override CanCastSpellResult CanCast(SpellCastingContext context)
        {
            return SharedHookSpell.CanCast(context);
        }

        protected override void Cast(ClientProjectileSystem projectileSystem, SpellCastingContext context, CastSpellArgs castSpellArgs)
        {
            SharedHookSpell.Cast(projectileSystem, context, castSpellArgs, PlayerHelper.IsLocalPlayer(context.CastingEntity), OnHit);
        }

        private static void OnHit(ProjectileHitData arg1, CastSpell arg2)
        {
            EntityWrapper? victim = arg1.Victim;
            // The mover is the casting entity; a hit without a victim or a caster does nothing.
            EntityWrapper? mover = arg2.Context.CastingEntity;

            if (victim == null || mover == null)
            {
                return;
            }

            var spellArgs = (HookSpellArgs)arg2.Context.SpellTypeArgs!;
            var allowStealFromOtherCarrier = spellArgs.AllowStealFromOtherCarrier;

            // A victim without a Body component, or one that is not carriable, is never lifted
            // itself; only the steal path below can act on it.
            if (!victim.System.Mask[victim.Eid].HasFlags(Component.Body) || !victim.Carriable)
            {
                if (!allowStealFromOtherCarrier)
                {
                    return;
                }

                // Steal from other carrier
                var carriedOnEntity = victim.CarriedEntity;
                // The steal candidate is whatever the victim is carrying, and it must itself have
                // a Body and be carriable.
                if (carriedOnEntity == null)
                {
                    return;
                }

                if (!carriedOnEntity.System.Mask[carriedOnEntity.Eid].HasFlags(Component.Body) || !carriedOnEntity.Carriable)
                {
                    return;
                }

                // Only the local player's client enters the lifting state; on other peers this
                // path returns with no effect.
                if (PlayerHelper.IsLocalPlayer(mover))
                {
                    Globals.Game.PlayerController.ClientHook_TryEnterLiftingState(carriedOnEntity);
                }
                return;
            }

            if (PlayerHelper.IsLocalPlayer(mover))
            {
                // Every nested condition must hold for attach mode. If any fails, or applying the
                // aura fails, control falls through to the plain lift below.
                if (spellArgs.FavourHookAttachFunctionalityEnabled && LocalPlayerFlags.HasFlag("grappling_hook_hold_attach"))
                {
                    if (PlayerControllerKeyBinds.BindAltAttack.Held())
                    {
                        if (!Globals.Game.Player.Removed)
                        {
                            if (!AuraManager.EntityHasAura("aura:special:visual_hook_attach", victim))
                            {
                                if (AuraManager.TryApplyAuraToEntity("aura:special:visual_hook_attach", victim, mover.Id))
                                {
                                    // Seeding the previous position here makes the first frame's
                                    // delta measure movement since the hit, not since an older
                                    // attach.
                                    _localPlayerPrevMousePos = InputManager.MouseWindowPosition;
                                    // The closure captures this victim, and each call passes the
                                    // frame time and player entity on to the update method below.
                                    Globals.Game.PlayerController.AttachAndThrowFunctionalityFunc = (dt, playerEntity) =>
                                    {
                                        return Update_LocalPlayerAttachAndThrowFunctionality(dt, playerEntity, victim);
                                    };
                                    return;
                                }
                            }
                        }
                    }
                }

                Globals.Game.PlayerController.ClientHook_TryEnterLiftingState(victim);
            }
        }

        private static bool Update_LocalPlayerAttachAndThrowFunctionality(float dt, EntityWrapper localPlayerEntity, EntityWrapper victim)
        {
            // Waiting for a throw requires all three: alt attack still held, the player still able
            // to attach the victim, and the attach aura still on it.
            if (PlayerControllerKeyBinds.BindAltAttack.Held() && localPlayerEntity.CanAttach(victim) && AuraManager.EntityHasAura("aura:special:visual_hook_attach", victim))
            {
                var baseState = AuraManager.GetBaseStateForAura("aura:special:visual_hook_attach", victim);
                // The aura must belong to the local player; an aura placed by anyone else goes to
                // the cleanup path below.
                if (baseState?.CurrentArgs?.OwnerEntityId is { } ownerEntityId && ownerEntityId == localPlayerEntity.Id)
                {
                    var dif = (InputManager.MouseWindowPosition - _localPlayerPrevMousePos);
                    _localPlayerPrevMousePos = InputManager.MouseWindowPosition;

                    // The threshold is on squared distance; sqrt(4000) is about 63 pixels. A move
                    // of (40, 50) squares to 4100 and throws, while (30, 40) squares to 2500 and
                    // returns false.
                    if (dif.LengthSquared() < 4000f)
                    {
                        return false;
                    }

                    // Only the direction of the mouse move matters, because dif is normalized
                    // before the scale by 240.
                    dif.Normalize();
                    var velocity = (dif.ToVector3Xyz(0.5f) * 240);
                    EntityManager.TryThrow(localPlayerEntity, victim, victim.Position, velocity, true);
                    AuraManager.TryRemoveAuraFromEntity("aura:special:visual_hook_attach", null, victim);
                    return true;
                }
            }

            // This is reached when the hold ends or a check fails. The aura is removed only if the
            // local player owns it, and then the victim is lifted if it can still be attached. The
            // method returns false only while waiting below the threshold.
            if (AuraManager.EntityHasAura("aura:special:visual_hook_attach", victim))
            {
                var baseState = AuraManager.GetBaseStateForAura("aura:special:visual_hook_attach", victim);
                if (baseState?.CurrentArgs?.OwnerEntityId is { } ownerEntityId && ownerEntityId == localPlayerEntity.Id)
                {
                    AuraManager.TryRemoveAuraFromEntity("aura:special:visual_hook_attach", null, victim);
                }
            }

            if (localPlayerEntity.CanAttach(victim))
            {
                Globals.Game.PlayerController.ClientHook_TryEnterLiftingState(victim);
            }

            return true;
        }
    }
}
