/*
 * Runs the charge-up phase of a spell tome attack, from button press to release. Entry is gated on
 * the base energy cost, which OnEnter then pays. Update counts Timer upward each frame and, once
 * the charge time passes and the special energy cost can be paid, marks the attack as fully
 * charged on the controller. Releasing the attack button hands off to SpellTomeState, which reads
 * that charged flag to pick the spell. OnLeave removes whichever charging or charged aura is
 * present and stops the channel sound.
 */
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using Microsoft.Xna.Framework;
using Shared;

namespace Calratec.Entities.PlayerState.PlayerStates;

public class SpellTomeHoldingState : PlayerState
{
    private readonly PlayerTransition _transitionNormal;
    private readonly PlayerTransition _transitionSpellTome;
    /// <summary>
    /// True once the charged cost has been paid; it stops both the charge check and the charging
    /// aura from running again until the next OnEnter.
    /// </summary>
    private bool _isFullAttack;
    /// <summary>
    /// Created on first use and then kept across entries, so later charges reuse the same audio
    /// event.
    /// </summary>
    private AudioEvent _channelSpellAudioEvent;
    /// <summary>
    /// Guards the one-time application of the charging aura and channel sound within a single
    /// entry.
    /// </summary>
    private bool _hasAppliedChargingAura;

    public SpellTomeHoldingState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionNormal = new PlayerTransition(stateMachine, nameof(SpellTomeHoldingState), nameof(NormalState));
        _transitionSpellTome = new PlayerTransition(stateMachine, nameof(SpellTomeHoldingState), nameof(SpellTomeState));
    }

    public override bool CheckCanEnter()
    {
        // Without SpellTomeArgs there is nothing to charge, so entry is refused before any energy
        // check.
        if (!Controller.WeaponAttackState.Validate() || Controller.WeaponAttackState.WeaponStats.SpellTomeArgs == null) return false;

        // This scaling has to stay identical to the one in OnEnter, or entry could be allowed and
        // then deduct a different amount. For example, base cost 20 with the favour aura and a
        // flag value of 0.5 gives 10.
        var energyCost = Controller.WeaponAttackState.BaseEnergyCost;
        // The flag multiplier defaults to 1, so having the aura without a flag value leaves the
        // cost unchanged.
        if (AuraManager.EntityHasAura("aura:favour:tome_dash_energy", Entity)) energyCost *= LocalPlayerFlags.GetFlagValue1("tome_dash_energy", 1f);
        if (Entity.Energy < energyCost)
        {
            FloatingTextSystem.AddNewMissingEnergyText(energyCost, Entity);
            return false;
        }
        return true;
    }

    public override void OnEnter()
    {
        // The state machine may enter without CheckCanEnter having just run, so the attack is
        // revalidated and the player is sent back to NormalState if it fails.
        if (!Controller.WeaponAttackState.Validate())
        {
            _transitionNormal.Invoke();
            return;
        }

        // A weapon that allows no movement while charging stops the player outright and faces them
        // along the action direction.
        if (Controller.WeaponAttackState.WeaponStats.MovementFactor <= 0)
        {
            Entity.System.General[Entity.Eid].Accelerate(Vector2.Zero);
            Entity.Velocity = Vector3.Zero;
            Entity.Direction = Controller.ActionDirection;
        }

        var energyCost = Controller.WeaponAttackState.BaseEnergyCost;
        if (AuraManager.EntityHasAura("aura:favour:tome_dash_energy", Entity)) energyCost *= LocalPlayerFlags.GetFlagValue1("tome_dash_energy", 1f);
        // Energy was only checked in CheckCanEnter, so it is deducted here without a second check.
        Entity.Energy -= energyCost;
        // Charge state from any earlier use is reset so each charge starts from zero.
        _isFullAttack = false;
        Controller.AttackIsFullyCharged = false;
        Timer = 0;
        _hasAppliedChargingAura = false;
        
        SoundPlayer.PlayEventOneShot("event:/spells/cast_spell_start");
        
        PlayerActionService.SendChargeSpelltome((int)Controller.WeaponAttackState.Button, Controller.ActionDirection);
        Controller.OnChargeSpellTome((int)Controller.WeaponAttackState.Button, Controller.ActionDirection);
    }

    public override void OnLeave()
    {
        AuraManager.TryRemoveAuraFromEntity("aura:special:player_spelltome_charged", null, Entity);
        AuraManager.TryRemoveAuraFromEntity("aura:special:player_spelltome_charging", null, Entity);
        Controller.LockDirection = false;
        _channelSpellAudioEvent?.Stop(true);
    }

    public override void Update(GameTime gameTime)
    {   
        _channelSpellAudioEvent?.SetPosition(Entity.Position);
        _channelSpellAudioEvent?.Update(Entity.Fdt);

        // When the player isn't moving, they face the aim direction so the spell is cast where
        // they are aiming.
        var motionVal = PlayerStateHelper.UpdateMovement(Entity, Controller, Controller.WeaponAttackState.WeaponStats.MovementFactor);
        if (motionVal == Vector2.Zero)
        {
            Entity.Direction = Controller.ActionDirection;
        }
        Timer += Entity.Fdt;
        
        // Charging only happens when the tome defines a charged spell; without ChargedSpellId the
        // attack stays uncharged however long the button is held.
        if (!_isFullAttack && Controller.WeaponAttackState.WeaponStats.SpellTomeArgs != null && !string.IsNullOrWhiteSpace(Controller.WeaponAttackState.WeaponStats.SpellTomeArgs.ChargedSpellId))
        {
            var chargeTime = Controller.WeaponAttackState.WeaponStats.SpellTomeArgs.ChargeTime;
            // The flag shortens the charge by a fraction. For example, ChargeTime 1.0 with a flag
            // value of 0.25 gives 0.75 seconds, and with the default of 0 it stays at 1.0.
            chargeTime *= (1 - LocalPlayerFlags.GetFlagValue1("tome_charge_faster", 0f));
            var energyCost = Controller.WeaponAttackState.WeaponStats.SpecialEnergyCost;
            if (AuraManager.EntityHasAura("aura:favour:tome_dash_energy", Entity)) energyCost *= LocalPlayerFlags.GetFlagValue1("tome_dash_energy", 1f);
            // Both conditions are needed. If the player lacks energy when the time is reached, the
            // check repeats every frame and the charge completes as soon as energy allows.
            if (Timer >= chargeTime && Entity.Energy >= energyCost)
            {
                Entity.Energy -= energyCost;
                _isFullAttack = true;
                Controller.AttackIsFullyCharged = true;
                // The charging aura is swapped for the charged aura so the visuals show that the
                // charge is complete.
                AuraManager.TryRemoveAuraFromEntity("aura:special:player_spelltome_charging", null, Entity);
                AuraManager.TryApplyAuraToEntity("aura:special:player_spelltome_charged", Entity);
            }
        }

        // The release check follows the charge check, so a charge that completes on the same frame
        // as the release still counts as a full attack.
        if ((Controller.WeaponAttackState.Button == AttackButton.OffHandRightClick && PlayerControllerKeyBinds.BindAltAttack.Up()) ||
            (Controller.WeaponAttackState.Button == AttackButton.MainHandLeftClick && PlayerControllerKeyBinds.BindAttack.Up()))
        {
            _transitionSpellTome.Invoke();
            return;
        }

        // The 0.1 second delay means a quick tap, released before then, never applies the charging
        // aura or starts the channel sound.
        if (!_isFullAttack && !_hasAppliedChargingAura && Timer > 0.1f)
        {
            AuraManager.TryApplyAuraToEntity("aura:special:player_spelltome_charging", Entity);
            _hasAppliedChargingAura = true;
            // The audio event is tied to the player entity and, because of ??=, built only once
            // per state instance.
            _channelSpellAudioEvent ??= AudioEventFactory.CreateAudioEvent(new AudioEventArgs("event:/spells/channel_spell", false), ownerEntity: Entity);
            if (!_channelSpellAudioEvent.Playing) _channelSpellAudioEvent.Play();
        }
    }
}
