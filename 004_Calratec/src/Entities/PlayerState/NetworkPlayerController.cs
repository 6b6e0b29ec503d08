/*
 * Drives a player character from actions received over the network. Each Receive method decodes an
 * integer action type plus arguments of one fixed shape and calls the matching On handler of
 * PlayerAnimationController. ReceivePlayerAction(PlayerCharacterActionState) instead applies a
 * whole snapshot, syncing the movement keys first. The controller also runs the character's
 * overhead UI: a short queue of chat lines that Update ages and expires, and a healthbar fed both
 * by OnDamaged and by the health drops Update notices between frames. DrawInWorldUI stacks the
 * name and chat lines above the entity, and DrawPixelUI draws the healthbar.
 */
using Calratec.Database;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels;
using Calratec.Graphics.Fonts;
using Calratec.LegacyUI;
using Calratec.Multiplayer;
using Calratec.Sound;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using ObteRa.MessageModels;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.ServerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.ActionInProgress;
using Shared.Combat;
using Shared.Combat.Projectiles;
using Shared.Combat.Spells.Casting;
using Shared.Data;
using Shared.Entity.Components;
using Shared.Text;

namespace Calratec.Entities.PlayerState;

[DoNotSerialize]
public class NetworkPlayerController : PlayerAnimationController
{
    /// <summary>
    /// Overhead chat lines, oldest first. AddChatMessage appends and drops index 0, and Update
    /// removes expired lines, so the list never holds more than five.
    /// </summary>
    private readonly List<OverheadMessage> _overheadMessages = [];
    
    /// <summary>
    /// _prevHealth is the health seen on the previous Update, compared with the current value to
    /// detect damage. It starts at 0, so a positive starting health is never reported as damage.
    /// </summary>
    public float _shownHealth, _actualHealth, _prevHealth, _healthShowTimer;
    /// <summary>
    /// OnDamaged, DrawPixelUI and Update all call into it with no null check, so it must be set
    /// before any of them runs.
    /// </summary>
    public OverheadHealthbar Healthbar;
    public float _maxHealth = 1f;
    
    /// <summary>
    /// Returns false only for damaging projectiles cast by someone else. For this player's own
    /// damaging projectiles and all other projectiles it returns true.
    /// </summary>
    public override bool OnProjectileHit(int id, CastSpell spell1)
    {
        // A projectile without the Damage flag gives true whoever owns it.
        if (!GameState.ProjectileSystem.Mask[id].HasFlags(ProjectileMask.Damage))
        {
            return true;
        }
        if (!PlayerHelper.IsLocalPlayer(GameState.ProjectileSystem.Cast[id].Spell.Owner))
        {
            return true;
        }
        // Reached only for a damaging projectile whose spell owner is the local player; this is
        // the one case that gives false.
        return false;
        
    }

    public override void OnDamaged(DamageResult damageResult)
    {
        //If damage taken was shield, play the shield spell incoming sound
        if (damageResult.BlockedDamage > 0)
        {
            // The shield impact sound plays only when some damage was blocked. The healthbar is
            // told the total damage taken either way.
            Entity.EmitSoundOneShot("event:/hits/impact/impact_shield");
        }
        
        Healthbar.Damaged(damageResult.TotalDamageTaken);

    }

    public void DrawPixelUI(SpriteBatch batch, bool showNameplates)
    {
        // When nameplates are hidden the draw is skipped. Visible is only ever set to true here,
        // never cleared.
        if (!showNameplates)
        {
            return;
        }
        Healthbar.Visible = true;
        Healthbar.Draw(batch, Entity);
    }
    
    public void DrawInWorldUI(SpriteBatch batch, bool showNameplates)
    {
        Color textColor = Color.Black;
        // Text scale cancels the camera zoom so text keeps interface size. For example,
        // InterfaceScale 2 and CameraScale 4 give 0.5 * 0.5 = 0.25.
        float currentTextHeight = 0.5f * (Globals.InterfaceScale / Globals.CameraScale);
        // Starting stack height for chat lines when no name is drawn. It is replaced by the name's
        // height when the name is drawn.
        float heightSoFar = Globals.CameraScale;
        var font = FontManager.Oculi.FontProvider.GetRenderFont(2f);
        Vector2 sca = new Vector2(currentTextHeight);
        var net = GameState.PlayerCharacters[PlayerId];
        Vector2 namePos;

        if (showNameplates)
        {
            // The name sits 28 units plus one scaled line height above the entity's screen
            // position, and is centred by subtracting half its scaled width.
            namePos = Entity.Position.ToScreenSpace() + new Vector2(0f, -28f - font.LineHeight * sca.Y);
            Vector2 bounds = font.MeasureString(net.Character.Name);
            Vector2 namePosResult = namePos - new Vector2(bounds.X * sca.X, 0f) / 2f;
            heightSoFar = font.TextBounds(net.Character.Name, Vector2.Zero, sca).Y2;
            // Drawn twice: first a black copy shifted by 1.4 times the scale as a shadow, then the
            // yellow text on top.
            font.DrawText(batch, net.Character.Name, namePosResult + sca * 1.4f, textColor, 0f, default, sca);
            font.DrawText(batch, net.Character.Name, namePosResult, Color.Yellow, 0f, default, sca);
        }
        else
        {
            // Without a name, chat lines start 28 units above the entity.
            namePos = Entity.Position.ToScreenSpace() + new Vector2(0f, -28f);
        }
            
        // Walks from newest to oldest so the newest line sits lowest. Each line is raised by the
        // height stacked so far and then adds its own height, so older lines climb upward.
        for (int i = _overheadMessages.Count - 1; i >= 0; i--)
        {
            OverheadMessage msg = _overheadMessages[i];
            Vector2 offset = new Vector2(0f, -heightSoFar);
            heightSoFar += font.TextBounds(msg.Message, Vector2.Zero, sca).Y2;
            Vector2 bounds = font.MeasureString(msg.Message);
            Vector2 textPos = namePos - new Vector2(bounds.X * sca.X, 0f) / 2f + offset;

            // Same shadow-then-text drawing as the name, with the text in white.
            font.DrawText(batch, msg.Message, textPos + sca * 1.4f, textColor, 0f, default, sca);
            font.DrawText(batch, msg.Message, textPos, Color.White, 0f, default, sca);
        }
    }
    

    /// <summary>
    /// Handles action types that carry no argument. Each receiver below covers one argument shape,
    /// so a type sent to the wrong receiver falls to its default branch and is only logged.
    /// </summary>
    public void ReceivePlayerAction(int actionType)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.MovementKeysReleased:
                OnMovementKeysReleased();
                break;
            case (int)PlayerCharacterActionType.ThrowFlamethrower:
                OnFireHandCrossbow();
                break;
            case (int)PlayerCharacterActionType.Idle:
                OnIdle();
                break;
            case (int)PlayerCharacterActionType.StopLifting:
                OnStopLifting();
                break;
            case (int)PlayerCharacterActionType.SpearHolding:
                OnSpearHolding();
                break;
            case (int)PlayerCharacterActionType.SpearHoldingStop:
                OnSpearHoldingStop();
                break;
            case (int)PlayerCharacterActionType.HoldingShield:
                OnHoldingShield();
                break;
            case (int)PlayerCharacterActionType.HoldingShieldWithSpear:
                OnHoldingShieldSpear();
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerAction)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    public void ReceivePlayerActionGuid(int actionType, Guid arg)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.LiftingStart:
                OnLifting(arg);
                break;
            case (int)PlayerCharacterActionType.Carrying:
                OnCarrying(arg);
                break;
            
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionGuid)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    public void ReceivePlayerActionInt(int actionType, int arg)
    {
        // The int argument is cast straight to the handler's enum. C# enum casts do not check
        // range, so an unlisted value reaches the handler as an undefined member.
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.ActionInProgressStop:
                OnActionInProgressStop((ActionInProgressStopStatus)arg);
                break;
            case (int)PlayerCharacterActionType.ActionInProgressPerform:
                OnActionInProgressPerform((ActionInProgressAnimation)arg);
                break;
            case (int)PlayerCharacterActionType.ActionInProgressStart:
                OnActionInProgressStart((ActionInProgressAnimation)arg);
                break;
            case (int)PlayerCharacterActionType.MovementKeysPressed:
                OnMovementKeysPressed((MovementKeysStatus)arg);
                break;
            case (int)PlayerCharacterActionType.SledgehammerChargeUp:
                OnSledgehammerChargeUp(arg);
                break;
            case (int)PlayerCharacterActionType.BowStartCharge:
                OnBowChargeUp(arg);
                break;
            case (int)PlayerCharacterActionType.SpearThrustAttack:
                OnSpearThrustAttack((TwoHandedPierceAttackVariant)arg);
                break;
            // SpearShieldBlockThrust shares the thrust handler with SpearThrustAttack.
            case (int)PlayerCharacterActionType.SpearShieldBlockThrust:
                OnSpearThrustAttack((TwoHandedPierceAttackVariant)arg);
                break;
            case (int)PlayerCharacterActionType.SpellTomeUse:
                OnUseSpellTome(arg);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionInt)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    public void ReceivePlayerActionIntGuid(int actionType, int arg1, Guid arg2)
    {
        // No action type is recognised here, so every call is only logged as unknown.
        WarningHelper.Warning($"{nameof(ReceivePlayerActionIntGuid)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
    }
    
    public void ReceivePlayerActionIntFloat(int actionType, int arg1, float arg2)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.SwordStartAttack:
                OnSwordAttack((SwordAttackVariant)arg1, arg2);
                break;
            case (int)PlayerCharacterActionType.BowReleaseAttack:
                OnBowShoot((BowAttackVariant)arg1, arg2);
                break;
            case (int)PlayerCharacterActionType.UnarmedAttack:
                OnUnarmedAttack((UnarmedAttackVariant)arg1, arg2);
                break;
            case (int)PlayerCharacterActionType.SpellTomeChargeUp:
                OnChargeSpellTome(arg1, arg2);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionIntFloat)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    public void ReceivePlayerActionFloat(int actionType, float arg1)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.BowSecondaryAttack:
                OnBowSecondaryAttack(arg1);
                break;
            case (int)PlayerCharacterActionType.SledgehammerSecondary:
                OnSledgehammerSecondary(arg1);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionFloat)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    public void ReceivePlayerActionFloatFloat(int actionType, float arg1, float arg2)
    {
        // No action type is recognised here, so every call is only logged.
        WarningHelper.Warning($"{nameof(ReceivePlayerActionFloatFloat)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
    }
    
    public void ReceivePlayerActionFloatFloatFloat(int actionType, float arg1, float arg2, float arg3)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.DaggerAttack:
                OnDaggerAttack(arg1, arg2, arg3);
                break;
            case (int)PlayerCharacterActionType.SpearSpecial:
                OnSpearSpecialAttack(arg1, arg2, arg3);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionFloatFloatFloat)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    
    
    public void ReceivePlayerActionIntFloatFloat(int actionType, int intArg1, float arg1, float arg2)
    {
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.SledgehammerStartAttack:
                OnSledgehammerAttack((SledgehammerAttackVariant)intArg1, arg1, arg2);
                break;
            case (int)PlayerCharacterActionType.SpearStartAttack:
                OnSpearSlashAttack((TwoHandedSlashAttackVariant)intArg1, arg1, arg2);
                break;
            case (int)PlayerCharacterActionType.SpearShieldBlockSlash:
                OnSpearShieldAttack((TwoHandedPierceAttackVariant)intArg1, arg1, arg2);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerActionIntFloatFloat)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }
    
    
    public void ReceivePlayerActionGuidVector3(int actionType, Guid arg1, Vector3 arg2)
    {
        // No action type is recognised here, so every call is only logged.
        WarningHelper.Warning($"{nameof(ReceivePlayerActionGuidVector3)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
    }
    
    public void ReceivePlayerActionIntFloatVector3(int actionType, int arg1, float arg2, Vector3 arg3)
    {
        // This switch has no default branch, so an unmatched type does nothing and is not logged.
        switch (actionType)
        {
            case (int)PlayerCharacterActionType.Dodge:
                OnDodge(arg1, arg2, arg3);
                break;
            case (int)PlayerCharacterActionType.SpearDash:
                OnSpearDash(arg1, arg2, arg3);
                break;
            case (int)PlayerCharacterActionType.ShieldDash:
                // The two shield-dash types share OnShieldDash and differ only in its final flag:
                // false here, true for ShieldDashSpearOut.
                OnShieldDash(arg1, arg2, arg3, false);
                break;
            case (int)PlayerCharacterActionType.ShieldDashSpearOut:
                OnShieldDash(arg1, arg2, arg3, true);
                break;
        }
    }
    
    /// <summary>
    /// The placing that a player's message names by ids, resolved to local data; a missing crop or
    /// construction leaves that field unset rather than failing.
    /// </summary>
    private static PlacingStateParameters ToPlacingParameters(PlacingStateParametersMessage message)
    {
        PlacingStateParameters p = new PlacingStateParameters
        {
            PlacingItemIconId = message.PlacingItemIconId,
        };
        // Crop data and its display data are set together or not at all, so a crop whose display
        // entry is missing leaves both unset.
        if (message.CropId != null)
        {
            var cropData = ObteRa.Database.CropDataBase.GetCropOrNull(message.CropId);
            if (cropData != null)
            {
                var cropDisplayData = CropDisplayDataBase.GetCropDisplayDataOrNull(cropData.DisplayId);
                if (cropDisplayData != null)
                {
                    p.CropData = cropData;
                    p.CropDisplayData = cropDisplayData;
                }
            }
        }

        if (message.ConstructionId != null)
        {
            // Construction takes whatever the lookup returns, null included.
            p.Construction = ConstructionDataBase.GetConstructionOrNull(message.ConstructionId);
        }

        return p;
    }

    public void ReceivePlayerActionPlacing(int actionType, PlacingStateParametersMessage arg)
    {
        // Only the Placing type is accepted. The message's ids are resolved to local data before
        // OnPlacing sees them.
        if (actionType == (int)PlayerCharacterActionType.Placing)
        {
            OnPlacing(ToPlacingParameters(arg));
        }
        else
        {
            WarningHelper.Warning($"{nameof(ReceivePlayerActionPlacing)}: Unknown {nameof(actionType)} {actionType} for {nameof(PlayerId)} {PlayerId}");
        }
    }


    /// <summary>
    /// Applies a full action snapshot. It handles every type that the argument-specific receivers
    /// handle, plus EntitySitting, Throw and SpearThrow, reading each argument from the matching
    /// state field.
    /// </summary>
    public void ReceivePlayerAction(PlayerCharacterActionState state)
    {
        // Movement keys are synced first, and only when they differ from the controller's current
        // state. Snapshots that repeat the same key state fire nothing here, so the switch below
        // sees the movement state already updated.
        if (MovementKeysPressed != state.MovementState.MovementKeysDown)
        {
            if (state.MovementState.MovementKeysDown)
            {
                OnMovementKeysPressed((MovementKeysStatus)state.MovementState.KeysStatus);
            }
            else
            {
                OnMovementKeysReleased();
            }
        }
        switch (state.ActionType)
        {
            case (int)PlayerCharacterActionType.SledgehammerStartAttack:
                OnSledgehammerAttack((SledgehammerAttackVariant)state.IntArg1, state.FloatArg1, state.FloatArg2);
                break;
            case (int)PlayerCharacterActionType.EntitySitting:
                OnSitting(state.GuidArg1);
                break;
            case (int)PlayerCharacterActionType.SledgehammerChargeUp:
                OnSledgehammerChargeUp(state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.DaggerAttack:
                OnDaggerAttack(state.FloatArg1, state.FloatArg2, state.FloatArg3);
                break;
            case (int)PlayerCharacterActionType.SpearShieldBlockSlash:
                OnSpearShieldAttack((TwoHandedPierceAttackVariant)state.IntArg1, state.FloatArg1, state.FloatArg2);
                break;
            case (int)PlayerCharacterActionType.BowStartCharge:
                OnBowChargeUp(state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.BowReleaseAttack:
                OnBowShoot((BowAttackVariant)state.IntArg1, state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.BowSecondaryAttack:
                OnBowSecondaryAttack(state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.SledgehammerSecondary:
                OnSledgehammerSecondary(state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.SpellTomeChargeUp:
                OnChargeSpellTome(state.IntArg1, state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.HoldingShieldWithSpear:
                OnHoldingShieldSpear();
                break;
            case (int)PlayerCharacterActionType.MovementKeysReleased:
                OnMovementKeysReleased();
                break;
            case (int)PlayerCharacterActionType.ThrowFlamethrower:
                OnFireHandCrossbow();
                break;
            case (int)PlayerCharacterActionType.Idle:
                OnIdle();
                break;
            case (int)PlayerCharacterActionType.SpearHolding:
                OnSpearHolding();
                break;
            case (int)PlayerCharacterActionType.SpearHoldingStop:
                OnSpearHoldingStop();
                break;
            case (int)PlayerCharacterActionType.SpellTomeUse:
                OnUseSpellTome(state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.HoldingShield:
                OnHoldingShield();
                break;
            case (int)PlayerCharacterActionType.LiftingStart:
                OnLifting(state.GuidArg1);
                break;
            case (int)PlayerCharacterActionType.Carrying:
                OnCarrying(state.GuidArg1);
                break;
            case (int)PlayerCharacterActionType.StopLifting:
                OnStopLifting();
                break;
            case (int)PlayerCharacterActionType.ActionInProgressStop:
                OnActionInProgressStop((ActionInProgressStopStatus)state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.ActionInProgressPerform:
                OnActionInProgressPerform((ActionInProgressAnimation)state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.ActionInProgressStart:
                OnActionInProgressStart((ActionInProgressAnimation)state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.MovementKeysPressed:
                OnMovementKeysPressed((MovementKeysStatus)state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.SpearStartAttack:
                OnSpearSlashAttack((TwoHandedSlashAttackVariant)state.IntArg1, state.FloatArg1, state.FloatArg2);
                break;
            case (int)PlayerCharacterActionType.SpearSpecial:
                OnSpearSpecialAttack(state.FloatArg1, state.FloatArg2, state.FloatArg3);
                break;
            case (int)PlayerCharacterActionType.SpearThrustAttack:
                OnSpearThrustAttack((TwoHandedPierceAttackVariant)state.IntArg1);
                break;
            case (int)PlayerCharacterActionType.SpearShieldBlockThrust:
                OnSpearThrustAttack((TwoHandedPierceAttackVariant)state.IntArg1);
                break;
            // Throw ends carrying through OnStopCarrying, while SpearThrow goes to OnThrowing.
            case (int)PlayerCharacterActionType.Throw:
                OnStopCarrying();
                break;
            case (int)PlayerCharacterActionType.SpearThrow:
                OnThrowing();
                break;
            case (int)PlayerCharacterActionType.SwordStartAttack:
                OnSwordAttack((SwordAttackVariant)state.IntArg1, state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.UnarmedAttack:
                OnUnarmedAttack((UnarmedAttackVariant)state.IntArg1, state.FloatArg1);
                break;
            case (int)PlayerCharacterActionType.Placing:
                // A Placing snapshot without placing parameters is dropped without a warning.
                if (state.PlacingArg1 != null)
                {
                    OnPlacing(ToPlacingParameters(state.PlacingArg1));
                }
                break;
            case (int)PlayerCharacterActionType.Dodge:
                OnDodge(state.IntArg1, state.FloatArg1, state.Vector3Arg1);
                break;
            case (int)PlayerCharacterActionType.ShieldDash:
                OnShieldDash(state.IntArg1, state.FloatArg1, state.Vector3Arg1, false);
                break;
            case (int)PlayerCharacterActionType.ShieldDashSpearOut:
                OnShieldDash(state.IntArg1, state.FloatArg1, state.Vector3Arg1, true);
                break;
            case (int)PlayerCharacterActionType.SpearDash:
                OnSpearDash(state.IntArg1, state.FloatArg1, state.Vector3Arg1);
                break;
            default:
                WarningHelper.Warning($"{nameof(ReceivePlayerAction)}: Unknown {nameof(state.ActionType)} {state.ActionType} for {nameof(PlayerId)} {PlayerId}");
                break;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // The base update runs first, then chat timers age by the frame delta and lines at or
        // below zero are removed.
        base.Update(gameTime);
        foreach (OverheadMessage msg in _overheadMessages)
        {
            msg.Timer -= Entity.Fdt;
        }

        _overheadMessages.RemoveAll(msg => msg.Timer <= 0);

        {
            float currentHealth = Entity.Health;
            // Any drop since the last frame goes to the healthbar: 100 last frame and 85 now
            // reports 15. A rise reports nothing but still becomes the new baseline.
            if (currentHealth < _prevHealth)
            {
                Healthbar.Damaged(_prevHealth - currentHealth);
            }

            _prevHealth = currentHealth;
            Healthbar.Update(Entity, Entity.Fdt);
        }
    }

    /// <summary>
    /// One overhead chat line. Timer is its remaining lifetime, counted down by Entity.Fdt in
    /// Update and removed at or below zero.
    /// </summary>
    private class OverheadMessage
    {
        public float Timer;
        public required string Message;
    }

    public void AddChatMessage(PlayerChatLogMessage msg)
    {
        // Drops the oldest line once five are queued, so the list holds five again after the add.
        if (_overheadMessages.Count > 4)
        {
            _overheadMessages.RemoveAt(0);
        }
        string text = msg.Message.GetTranslation(); 
        // A message that translates to empty or whitespace is logged and not shown.
        if (string.IsNullOrWhiteSpace(text))
        {
            WarningHelper.Warning($"Received empty text message from: {msg.PlayerName} at {msg.DateTime}");
            return;
        }
        // Lifetime grows one unit per ten characters, clamped to 6 to 15: 45 characters give 6,
        // 120 give 12 and 200 give 15.
        _overheadMessages.Add(new OverheadMessage
        {
            Message = text,
            Timer = Math.Clamp(text.Length / 10f, 6, 15)
        });
    }
}
