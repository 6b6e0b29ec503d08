/*
 * Controls a flint that has a plain and a sharp variant, picks sprite frames from state, carrying
 * and throw direction, and absorbs every damage it takes. Server state changes go through
 * OnServerSetState. It plays the sharpen sound only on the transition into Sharp and applies the
 * sharp frame, red damage VFX and boosted damages. Frames come in pairs: Update keeps the
 * variation (Frame / 2) and picks the even frame on the ground or the odd frame when carried or
 * airborne. The pick-up, attach and throw hooks only choose which pair a sharp flint uses.
 */
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Base;
using DorleZa.Shared.Helpers;
using Calratec.GameModels.Helpers;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Attributes;
using Shared.Helpers;
using Shared.Models.Items;
using Calratec.Multiplayer;
namespace Calratec.Entities.Controllers.Legacy;

[ControllerParameter("sharp", false)]
public class FlintController : AbstractController
{
    private const int SharpFlintFrameRight = 16;
    private const int SharpFlintFrameDown = 18;
    private const int SharpFlintFrameLeft = 20;
    private const int SharpFlintFrameUp = 22;

    public override void EntityInitialize()
    {
        // The entity Id's hash, taken mod 4, picks one of the plain frames 0 to 3.
        Entity.Frame = Entity.Id.GetHashCode().Mod(4);
        // Passing the current State reapplies it, so an entity created as Sharp gets its frame and
        // damages, and no sound plays because no transition happens.
        OnServerSetState(State);
    }

    public override void OnServerSetState(int state)
    {
        // The sound plays only when moving from a non-sharp state into Sharp.
        if (State != (int)FlintState.Sharp && state == (int)FlintState.Sharp)
        {
            State = state;
            Sound.SoundExtensions.EmitSoundOneShot(Entity, "event:/effects/sharpen_flint");
        }

        if (State == (int)FlintState.Sharp)
        {
            Entity.Frame = SharpFlintFrameUp;
            Entity.DamageVfxType = DamageVfxType.Red;
            // Rebuilds the damage set from five times the current slashing value, with every other
            // slot set to zero.
            Entity.MovableDamage.SetDamages(0, Entity.MovableDamage[DamageTypes.Slashing] * 5, 0, 0, 0, 0, 0, 0, 0);
        }

        // State takes the new value last on every path.
        State = state;
    }

    public override void OnPickedUp(EntityWrapper liftingEntity)
    {
        if (State != (int)FlintState.Sharp)
        {
            return;
        }

        Entity.Frame = SharpFlintFrameUp;
    }

    public override void OnAttached(EntityWrapper carrierEntity)
    {
        base.OnAttached(carrierEntity);
        if (State != (int)FlintState.Sharp)
        {
            return;
        }

        Entity.Frame = SharpFlintFrameUp;
    }

    public override void OnPickingUp(EntityWrapper liftingEntity)
    {
        base.OnPickingUp(liftingEntity);
        if (State != (int)FlintState.Sharp)
        {
            return;
        }

        Entity.Frame = SharpFlintFrameUp;
    }

    public override void OnThrown(EntityWrapper? throwingEntity)
    {
        if (State != (int)FlintState.Sharp)
        {
            return;
        }

        if (throwingEntity is not null)
        {
            // The thrower's facing maps 0 to right, 1 to down, 2 to left and 3 to up; any other
            // value keeps the current frame.
            Entity.Frame = throwingEntity.Direction.DirectionToIntDirection() switch
            {
                0 => SharpFlintFrameRight,
                1 => SharpFlintFrameDown,
                2 => SharpFlintFrameLeft,
                3 => SharpFlintFrameUp,
                _ => Entity.Frame,
            };
        }
    }

    public override void OnRemove(EntityRemoveInfo entityRemoveInfo)
    {
        // The break sound plays only when an entity or terrain collision removes the flint.
        if (entityRemoveInfo.RemoveType is EntityRemoveType.EntityCollision or EntityRemoveType.TerrainCollision)
        {
            Sound.SoundExtensions.EmitSoundOneShot(Entity, "event:/effects/flint_break");
        }
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        if (damageResult.TotalDamageTaken <= 0)
        {
            return;
        }

        // Damage from anything other than an attack is zeroed and counts as no hit.
        if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.Attack)
        {
            damageResult.TotalDamageTaken = 0;
            return;
        }

        // A melee swing by the local player while a mattock is equipped shows the pick hit
        // animation at the hit point.
        if (damageResult.DamageInfo.AttackType == AttackType.MeleeSwing &&
            PlayerHelper.IsLocalPlayer(damageResult.SourceEntity) && PlayerEquipmentHelper.GetEquippedItemForType(EquipmentType.Mattock) is not null)
        {
            VfxPlayer.PlaySpacAnimation("hit:pick", HitPositionHelper.GetHitPosition(Entity, damageResult.DamageInfo));
            damageResult.DamageVfx.Modifier = DamageVfxModifier.Actual;
        }

        // Every attack that reaches this point counts as a hit but deals no damage and shows no
        // damage text, so damage never destroys the flint here.
        damageResult.CountAsHit = true;
        damageResult.TotalDamageTaken = 0f;
        damageResult.DamageInfo.ShowDamageText = false;
    }

    public override void Update(GameTime gameTime)
    {
        if (Entity.CarrierId != null || Entity.HeightFromFloor > 0)
        {
            // For example, frame 22 becomes 23 while carried or in the air and returns to 22 on
            // the ground; plain frame 3 becomes 2 on the ground, so the four random frames fall
            // into two variation pairs.
            var variation = Entity.Frame / 2;
            Entity.Frame = variation * 2 + 1;
        }
        else
        {
            var variation = Entity.Frame / 2;
            Entity.Frame = variation * 2;
        }
    }
}
