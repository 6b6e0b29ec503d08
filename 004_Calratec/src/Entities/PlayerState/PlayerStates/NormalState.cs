/*
 * Acts as the player's default state, polling input each update and moving to a specialised state
 * for lifting, dashing or attacking. Update handles, in order: grab-key release, a queued weapon
 * switch, movement, interactions, walk toggle, the interact key, grabbing, main then alternate
 * attack, and dash. Its early returns mean earlier steps win within a frame. The weapon type picks
 * the attack transition, while the grappling hook is cast directly without leaving this state.
 * OnEnter clears direction locks left by other states and detaches any entity still carried.
 */
using System;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.Multiplayer.Network;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared;
using Shared.Analytics;
using Shared.Combat;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Helpers;
using Shared.Models.Items;
using static Calratec.GameModels.GameState;

namespace Calratec.Entities.PlayerState.PlayerStates;

internal class NormalState : PlayerState
{
    private readonly PlayerTransition _transitionLifting;
    private readonly PlayerActionTransition _actionDash;

    private readonly PlayerTransition _transitionSwordAttack;
    private readonly PlayerTransition _transitionDaggerAttack;
    private readonly PlayerTransition _transitionSledgehammerChargeUp;
    private readonly PlayerTransition _transitionSledgehammerSecondary;
    private readonly PlayerTransition _transitionBowChargeUp;
    private readonly PlayerTransition _transitionBowSecondaryChargeUp;
    private readonly PlayerTransition _transitionShootCrossbow;

    private readonly PlayerTransition _transitionShield;
    private readonly PlayerTransition _transitionShieldSpear;
    private readonly PlayerTransition _transitionSpear;
    private readonly PlayerTransition _transitionSpellTomeHolding;  //An in-between state for attacking with a tome in hand
    private readonly PlayerTransition _transitionUnarmed;
    private readonly PlayerTransition _transitionJavelinChargeUp;

    /// <summary>
    /// Reach passed to both the directional and proximity grab searches.
    /// </summary>
    public const int GrabCollisionLength = 18;
    private const double GrabBufferTimeWindow = 0.05;

    /// <summary>
    /// Set after dropping a carried entity so that a grab key still held does not re-grab at once;
    /// cleared when the key is released.
    /// </summary>
    private bool _grabLockKey = false;

    public NormalState(PlayerController playerController, PlayerStateMachine stateMachine) : base(playerController)
    {
        _transitionLifting = new PlayerTransition(stateMachine, "NormalState", "LiftingState");
        // ActionDash is the predicate paired with the DashState transition; it refuses when dash
        // is disabled in config or the mouse is over ImGui.
        _actionDash = new PlayerActionTransition(ActionDash, new PlayerTransition(stateMachine, "NormalState", "DashState"));

        _transitionSwordAttack = new PlayerTransition(stateMachine, "NormalState", "SwordAttackState");
        _transitionDaggerAttack = new PlayerTransition(stateMachine, "NormalState", "DaggerAttackState");
        _transitionSledgehammerChargeUp = new PlayerTransition(stateMachine, "NormalState",
            "SledgehammerChargeUpState");
        
        _transitionSledgehammerSecondary = new PlayerTransition(stateMachine, "NormalState", "SledgehammerSecondaryState");
        
        _transitionBowChargeUp = new PlayerTransition(stateMachine, "NormalState", "BowChargeUpState");
        _transitionBowSecondaryChargeUp = new PlayerTransition(stateMachine, "NormalState", "BowSecondaryChargeUpState");
        _transitionUnarmed = new PlayerTransition(stateMachine, "NormalState", "UnarmedAttackState");

        _transitionShootCrossbow = new PlayerTransition(stateMachine, "NormalState", "ShootingState");

        _transitionShield = new PlayerTransition(stateMachine, "NormalState", "ShieldState");
        _transitionShieldSpear = new PlayerTransition(stateMachine, "NormalState", "SpearShieldState");
        _transitionSpear = new PlayerTransition(stateMachine, "NormalState", "SpearAttackState");
        _transitionSpellTomeHolding = new PlayerTransition(stateMachine, "NormalState", "SpellTomeHoldingState");
        _transitionJavelinChargeUp = new PlayerTransition(stateMachine, "NormalState", "JavelinChargeUpState");
    }

    public override bool CheckCanEnter()
    {
        return true;
    }
    
    public override void Update(GameTime gameTime)
    {
        //After key is released
        if (_grabLockKey && PlayerControllerKeyBinds.BindGrab.Released())
        {
            _grabLockKey = false;
        }

        if (Controller.WeaponSwitchQueued)
        {
            // A queued switch consumes the whole update: cooldown 1 is set, weapons are switched,
            // and movement and attacks wait for the next frame.
            Controller.WeaponSwitchQueued = false;
            Controller.WeaponSwitchCooldown = 1f;
            PlayerCharacterManager.SwitchWeapons();
            return;
        }

        // Walking halves the movement factor, 0.5 instead of 1.
        PlayerStateHelper.UpdateMovement(Entity, Controller, Controller.IsWalking ? 0.5f : 1f);
        Controller.UpdateSafeResetPoints();
        
        Controller.CheckForInteractions();

        if (Keybinds.ToggleWalking.Pressed())
        {
            // Flips ForceWalk once per press.
            Controller.ForceWalk = !Controller.ForceWalk;
        }

        if (PlayerControllerKeyBinds.BindInteract.Down())
        {
            // A successful interaction ends this update, so grab and attacks are skipped.
            if (Controller.Interact(PlayerControllerKeyBinds.BindInteract.Held()))
                return;
        }
        //Interacting or immediately releasing grab key after dropping an entity
        if (Controller.JustDroppedCarried)
        {
            // The flag is consumed here, and the lock keeps a still-held grab key from grabbing
            // until it is released.
            Controller.JustDroppedCarried = false;
            _grabLockKey = true;
        }
        //Grab / interact pressed
        else if (PlayerControllerKeyBinds.BindGrab.Pressed() ||
                 PlayerControllerKeyBinds.BindGrab.Held() && !_grabLockKey)
        {
            // The grab key first tries an interaction with the second argument true. Only if that
            // fails does it search for something to grab. A held key is ignored while _grabLockKey
            // is set, but a fresh press still works.
            if (Controller.Interact(PlayerControllerKeyBinds.BindInteract.Held(), true))
            {
                return;
            }
            else if (NewActionGrab())
            {
                // A successful grab raises the client event and enters LiftingState, which then
                // requires the carried entity attached here.
                Globals.Game.ClientEventBusManager.SendEvent("player-grabbed-something");
                _transitionLifting.Invoke();
                return;
            }
        }
        //Attack
        if (Controller.MouseClicksAvailable())
        {
            // The main attack is checked first, so a main attack in a frame means the alternate
            // attack is not checked.
            if (CheckMainAttack()) return;
            if (CheckAltAttack()) return;
        }
        //Dash
        CheckDashBind(_actionDash);
    }

    /// <summary>
    /// Shared static helper; it refuses while Left Windows is held, and otherwise invokes the given
    /// transition and returns true.
    /// </summary>
    public static bool CheckDashBind(PlayerActionTransition transition)
    {
        if (!PlayerControllerKeyBinds.BindDash.Pressed())
            return false;
        if (InputManager.Down(Keys.LeftWindows))
            return false;
        transition.Invoke();
        return true;
    }

    private bool CheckMainAttack()
    {
        // Attacks are disabled in creator mode.
        if (Globals.CreatorMode)
            return false;

        if (Controller.AttackCooldown > 0)
            return false;

        // Dragging UI content blocks attacks so that a drop click does not also swing.
        if (CandideExtendedInteractionsHandler.DraggedContent != null)
            return false;

        // The lock applies even while the button is pressed: either no press or hold, or an active
        // AttackHeldLock, means no attack.
        if (!PlayerControllerKeyBinds.BindAttack.Pressed() && !PlayerControllerKeyBinds.BindAttack.Held() ||
            Controller.AttackHeldLock)
            return false; //Is not attacking

        var mainHandWeapon = PlayerEquipmentHelper.GetMainHandWeapon();
        // With no main-hand weapon, the player faces the action direction, the soft lock is
        // cleared, and UnarmedAttackState is entered.
        if (mainHandWeapon == null)
        {
            Entity.Direction = Controller.ActionDirection;
            Controller.SoftLockDir = false;
            _transitionUnarmed.Invoke();
            return true;
        }

        var weaponStats = mainHandWeapon.Data.Equippable?.WeaponStats;
        // Without weapon stats this returns false, so the alternate attack still gets a chance.
        if (weaponStats == null)
            return false;

        // Stored before transitioning because target states read it, as JavelinThrowState does
        // through Validate and WeaponStats.
        Controller.WeaponAttackState.Set(mainHandWeapon, AttackButton.MainHandLeftClick);

        // Staff and crossbow enter their states only when their flag is set; otherwise they break
        // to return false. Sling always uses ShootingState. Types not listed also return false.
        switch (weaponStats.Class.Type)
        {
            case WeaponTypeEnum.Sword:
                _transitionSwordAttack.Invoke();
                return true;
            case WeaponTypeEnum.Dagger:
                _transitionDaggerAttack.Invoke();
                return true;
            case WeaponTypeEnum.Sledgehammer:
                _transitionSledgehammerChargeUp.Invoke();
                return true;
            case WeaponTypeEnum.Bow:
                _transitionBowChargeUp.Invoke();
                return true;
            case WeaponTypeEnum.Spear:
                _transitionSpear.Invoke();
                return true;
            case WeaponTypeEnum.Staff:
            {
                if (LocalPlayerFlags.HasFlag("tome_equip_in_main_hand"))
                {
                    _transitionSpellTomeHolding.Invoke();
                    return true;
                }
                break;
            }
            case WeaponTypeEnum.Crossbow:
            {
                if (LocalPlayerFlags.HasFlag("crossbow_equip_in_main_hand"))
                {
                    _transitionShootCrossbow.Invoke();
                    return true;
                }
                break;
            }
            // Sling shares the crossbow's ShootingState transition.
            case WeaponTypeEnum.Sling:
            {
                _transitionShootCrossbow.Invoke();
                return true;
            }
            case WeaponTypeEnum.JavelinThrower:
            {
                _transitionJavelinChargeUp.Invoke();
                return true;
            }
            case WeaponTypeEnum.Unarmed:
            {
                _transitionUnarmed.Invoke();
                return true;
            }
        }
        return false;
    }

    private bool CheckAltAttack()
    {
        if (Globals.CreatorMode)
            return false;

        if (Controller.SecondaryCooldown > 0)
            return false;

        if (CandideExtendedInteractionsHandler.DraggedContent != null)
            return false;

        if (!PlayerControllerKeyBinds.BindAltAttack.Pressed() && !PlayerControllerKeyBinds.BindAltAttack.Held() ||
            Controller.AltAttackHeldLock)
            return false; //Is not attacking

        // The off hand is preferred; a main-hand item is used only when its ExtraEquipmentType is
        // GrapplingHook.
        var weapon = PlayerEquipmentHelper.GetOffHandWeapon();
        if (weapon == null)
        {
            weapon = PlayerEquipmentHelper.GetMainHandWeapon();
            // A null weapon gives a null comparison, which is not GrapplingHook, so this returns
            // false and weapon is non-null below.
            if (weapon?.Data.Equippable?.ExtraEquipmentType != EquipmentType.GrapplingHook)
                return false;
        }

        var weaponStats = weapon.Data.Equippable?.WeaponStats;
        if (weaponStats == null)
            return false;

        // Recorded as an off-hand right click even when the weapon came from the main hand.
        Controller.WeaponAttackState.Set(weapon, AttackButton.OffHandRightClick);

        if (weaponStats.Class.Type == WeaponTypeEnum.Crossbow)
        {
            _transitionShootCrossbow.Invoke();
            return true;
        }

        if (weaponStats.Class.Type == WeaponTypeEnum.Shield)
        {
            // A shield with a main-hand spear uses SpearShieldState instead of ShieldState.
            if (PlayerEquipmentHelper.GetMainHandWeapon()?.Data.Equippable?.WeaponStats?.Class.Type ==
                WeaponTypeEnum.Spear)
            {
                _transitionShieldSpear.Invoke();
            }
            else
            {
                _transitionShield.Invoke();
            }

            return true;
        }


        if (weaponStats.Class.Type == WeaponTypeEnum.Spear)
        {
            _transitionSpear.Invoke();
            return true;
        }

        if (weaponStats.Class.Type == WeaponTypeEnum.Staff)
        {
            _transitionSpellTomeHolding.Invoke();
            return true;
        }
        
        if (weaponStats.Class.Type == WeaponTypeEnum.Bow)
        {
            _transitionBowSecondaryChargeUp.Invoke(); 
            return true;
        }
        
        if (weaponStats.Class.Type == WeaponTypeEnum.Sledgehammer)
        {
            _transitionSledgehammerSecondary.Invoke();
            return true;
        }

        // The grappling hook is cast here directly instead of through a transition, and only when
        // SpellTomeArgs is present.
        if (weaponStats.Class.Type == WeaponTypeEnum.GrapplingHook && weaponStats.SpellTomeArgs != null)
        {
            // Lock and cooldown are set before the energy check, so an attempt without enough
            // energy still costs the 0.35 cooldown and holds the lock.
            Controller.AltAttackHeldLock = true;
            Controller.SecondaryCooldown = 0.35f;

            //Has not enough energy
            if (Entity.Energy < weaponStats.EnergyCost)
            {
                FloatingTextSystem.AddNewMissingEnergyText(weaponStats.EnergyCost, Entity);
                return false;
            }
            //Has enough energy
            Entity.Energy -= weaponStats.EnergyCost;

            // The range is scaled by 1 plus the flag value. For example, a flag of 0.2 gives 1.2.
            var spellData = SharedWeaponSpellHelper.CreateGrapplingHookSpell(weaponStats,
                rangeModifier: 1f + LocalPlayerFlags.GetFlagValue1("grappling_hook_speed_range"));
            var spell = spellData.Spell;
            if (spellData.OnUseSpells != null)
            {
                foreach (var spellId in spellData.OnUseSpells)
                {
                    // Unlike the javelin's on-use spells, these pass no target or hit flags.
                    GameModels.Managers.SpellManager.CastSpell(spellId.SpellId, Entity.Position,
                        Controller.ActionDirection, Entity,
                        itemData: null, overrideSpellTypeArgs: null, overrideAttackSpellArgs: null, worldId: GameState.CurrentWorld.Id);
                }
            }
            var spellArgs = SpellManager.CreateSpellArgs(spell, Entity, weaponStats.Class.SkillId);
            // This failure returns after energy has already been deducted.
            if (spellArgs == null)
            {
                WarningHelper.Warning("NormalState: Failed creating Grappling Hook spell");
                return false;
            }

            //Calls CreateSpellBase inside
            var spellContext = new SpellCastingContext
            {
                CastingEntity = Entity,
                Direction = Controller.ActionDirection,
                Spell = spell,
                Position = Entity.Position,
                SpellTypeArgs = spell.SpellTypeArgs,
                Target = null
            };
            // No canHit argument is passed here, unlike JavelinThrowState's NotHostile.
            SpellManager.CastPlayerWeaponSpell(GameState.ProjectileSystem, spell, spellContext,
                spellArgs, GameState.CurrentWorld.Id);
            return true;
        }
        // A javelin thrower enters JavelinChargeUpState from either hand.
        if (weaponStats.Class.Type == WeaponTypeEnum.JavelinThrower)
        {
            _transitionJavelinChargeUp.Invoke();
            return true;
        }
        if (weaponStats.Class.Type == WeaponTypeEnum.Unarmed)
        {
            _transitionUnarmed.Invoke();
            return true;
        }
        return false;
    }

    public static bool ActionDash()
    {
        if (GameState.Config.DisableDash)
        {
            return false;
        }
        if (ImGuiAssist.MouseIsOverImgui())
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Both entities' motion is zeroed before attaching, and stays zeroed even if the attach fails;
    /// the return value is the attach result.
    /// </summary>
    private bool GrabEntity(EntityWrapper entity)
    {
        entity.Velocity = Vector3.Zero;
        entity.Acceleration = Vector3.Zero;
        Entity.Velocity = Vector3.Zero;
        Entity.Acceleration = Vector3.Zero;
        
        if (!EntityManager.TryAttachNoSynch(Entity, entity, EntityAttachPriority.Manual))
            return false;
        
        return true;
    }

    //Returns true if editor API returned successfully and grabbed something
    private bool NewActionGrab(bool checkOnly = false)
    {
        // A movement input that normalizes picks the directional search; zero input skips straight
        // to the proximity search.
        var outKart = Controller.GetInputMovementDelta();
        // The facing direction, not the input vector, sets where a directionally grabbed item is
        // placed.
        var directionVector = ((float) Controller.GetIntDirection()).DirectionToOrthonormalVector();
        //If the player is holding a movement key
        if (outKart.TryNormalize(out var kart))
        {
            // The last two arguments are passed as false and true.
            var item = GrabActionHelper.TryGrabAction(Entity, kart, GrabCollisionLength, false, true);
            //If exists, grab item in a rectangle towards direction
            if (item != null)
            {
                // With checkOnly true, the search runs but nothing is attached or moved.
                if (!checkOnly)
                {
                    if (!GrabEntity(item))
                        return false;
                    
                    // Places the item flush beside the player: half the summed widths and heights,
                    // scaled by the facing vector, at the player's z. For example, widths 16 and
                    // 24 facing (1,0) give an x offset of 20.
                    item.Position = new Vector3(Entity.Position2 + directionVector * 
                                                new Vector2((Entity.Shape.BoundingBox.Width + item.Shape.BoundingBox.Width) / 2f,
                                                    (Entity.Shape.BoundingBox.Height + item.Shape.BoundingBox.Height) / 2f), Entity.PositionZ);
                }
                return true;
            }
        }

        //If not, grab an item in a circle around
        {
            // Also runs when movement was held but the directional search found nothing.
            var item = GrabActionHelper.TryPlayerGrabActionProximity(Entity, GrabCollisionLength);
            if (item != null)
            {
                // A proximity grab attaches without repositioning the item.
                if(!checkOnly && !GrabEntity(item))
                    return false;
                return true;
            }
        }

        return false;
    }

    public override void OnEnter()
    {
        // Clears the locks set by states such as JavelinThrowState and LiftingState.
        Controller.LockDirection = false;
        Controller.SoftLockDir = false;
        if (Entity.CarriedEntity != null)
        {
            // Entering with a carried entity still set is reported with latency, host status, the
            // previous state and the entity name, then detached so the invariant holds.
            AnalyticsManager.TrackError($"{nameof(NormalState)}: {nameof(OnEnter)} with Entity.CarriedEntity not set to null.\r\n" +
                                        $"Latency: {NetworkManager.GetRoundTripTimeMilliseconds()}ms\r\n" +
                                        $"Is host: {LocalHostServerManager.StartedServer}\r\n" +
                                        $"Previous player state: {Controller.StateMachine.PreviousStateName}\r\n" +
                                        $"Carried entity: {Entity.CarriedEntity.Name}");
            EntityManager.Detach(Entity);
        }

        // Broadcasts idle, then notifies the controller locally.
        PlayerActionService.SendIdle();
        Controller.OnIdle();
    }

    public override void OnLeave()
    {
    }

    public override void BeforeRender()
    {
        // Skipped when the world is not receiving input.
        if (!Globals.Game.WorldCanSeeInput)
            return;
        //Update controller raycast
        if (InputState.UsingController)
        {
            // Runs the grab search in check-only mode for controller users; the result is
            // discarded here.
            NewActionGrab(true);
        }
    }

    public override void DrawInWorldUI(SpriteBatch batch)
    {
        // Interaction prompts are drawn only while in this state.
        PlayerStateHelper.DrawInteractionsUI(batch, Entity, Controller);
    }
}
