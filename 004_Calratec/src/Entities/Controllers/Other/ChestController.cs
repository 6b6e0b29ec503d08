/*
 * Drives a lootable chest whose integer State, set elsewhere, controls how it opens and whether it
 * glows. EntityInitialize picks a sprite sheet and open sound from the "style" parameter and
 * builds a seven-state animation machine. OnInteract either opens the linked item storage at once
 * or first runs a kneeling unlock action. Update turns State, plus whether the local player is
 * viewing this inventory, into the _shouldBeOpen and _glowing flags that the animation transitions
 * read. OnDamaged keeps the chest unharmed in most states, and GetToolTip builds its name and
 * health text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Calratec.ActionInProgress;
using Calratec.CandideUI;
using Calratec.CandideUI.Helpers;
using Calratec.Database;
using Calratec.Entities.Animations;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.Multiplayer;
using Calratec.Sound;
using Calratec.Sound.AudioEvent;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.SpacSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.ActionInProgress;
using Shared.Combat;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Entities;
using Shared.Text;

namespace Calratec.Entities.Controllers.Other;

public class ChestController : InteractableFurnitureController
{
    /// <summary>
    /// Filled from the "inventory_id" parameter on each interaction, not at initialization, and
    /// compared against the secondary inventory window to tell whether the local player is viewing
    /// this chest.
    /// </summary>
    protected Guid InventoryId;

    private EntitySpacAnimationStateMachine _animationStateMachine = null!;
    private AudioEvent _unlockingAudioEvent = null!;

    public bool IsPlayerUsingChest =>
        PlayerUi.SecondaryInventoryWindow?.IsOpen == true &&
        PlayerUi.SecondaryInventoryWindow.InventoryId == InventoryId;

    private string _openChestSoundEvent = "";

    /// <summary>
    /// Keyed by the integer value of ChestStyle; a style missing here makes the dictionary lookup
    /// in EntityInitialize throw. Boss chests use 48-pixel frames on one or both axes, the rest 32
    /// by 32.
    /// </summary>
    public static readonly Dictionary<int, SpriteSheet> ChestStyleMap = new()
    {
        { (int)ChestStyle.Castle, Content.SpriteSheet("media/sprites/objects/chest_dungeon", 32, 32) },
        { (int)ChestStyle.GoldRwone, Content.SpriteSheet("media/sprites/objects/chest_desert", 32, 32) },
        { (int)ChestStyle.Generic, Content.SpriteSheet("media/sprites/objects/chest_furniture", 32, 32) },
        { (int)ChestStyle.Siceno, Content.SpriteSheet("media/sprites/objects/chest_plains", 32, 32) },
        { (int)ChestStyle.Reekon, Content.SpriteSheet("media/sprites/objects/chest_volcano", 32, 32) },
        { (int)ChestStyle.People, Content.SpriteSheet("media/sprites/constructions/buildings/materialstorage/lv1/materialstorage_1_chest", 32, 32) },
        { (int)ChestStyle.Cyclops, Content.SpriteSheet("media/sprites/objects/boss_chests_cyclops", 48, 48) },
        { (int)ChestStyle.Medusa, Content.SpriteSheet("media/sprites/objects/boss_chests_medusa", 32, 48) },
        { (int)ChestStyle.Owl, Content.SpriteSheet("media/sprites/objects/boss_chests_owl", 32, 48) },
        { (int)ChestStyle.Phoenix, Content.SpriteSheet("media/sprites/objects/boss_chests_phoenix", 32, 48) },
        { (int)ChestStyle.Satyr, Content.SpriteSheet("media/sprites/objects/boss_chests_satyr", 32, 48) },
        { (int)ChestStyle.Talos, Content.SpriteSheet("media/sprites/objects/boss_chests_talos", 48, 48) },
    };

    public override void EntityInitialize()
    {
        base.EntityInitialize();

        var style = Parameters.GetEnum("style", ChestStyle.Castle);
        var spriteSheet = ChestStyleMap[(int)style];
        // Lifts the animation by half the frame height minus 16, so a 32-high sheet gets 0 and a
        // 48-high sheet gets 8.
        var positionOffset = new Vector3(0, 0, spriteSheet.SpriteHeight / 2f - 16);
        // The restyled animation copy is cached under "chest:" plus the style number, so all
        // chests of one style share one copy built on first use.
        var spac = SpacCopyManager.GetCachedSkin($"chest:{(int)style}", () =>
            SpacDataBase
                .GetSpacOrCrash("chest_animations")
                .GetCopyWithOtherSpriteSheets(ChestStyleMap[(int)style]));

        switch (style)
        {
            case ChestStyle.GoldRwone or ChestStyle.Reekon:
                _openChestSoundEvent = "event:/items/chests/chest_stone_open";
                break;
            default:
                _openChestSoundEvent = "event:/items/chests/chest_open";
                break;
        }

        // Transitions between open_glowing and open follow State directly (4 drops the glow, 2
        // restores it). The rest fire from the flags set in Update, and each opening or closing
        // state has an always-true transition to its end state.
        _animationStateMachine = new EntitySpacAnimationStateMachine(spac,
            new[]
            {
                new State("closed", true),
                new State("opening_glowing"),
                new State("open_glowing", true),
                new State("closing_glowing"),
                new State("opening"),
                new State("open", true),
                new State("closing"),
            },
            new[]
            {
                new Transition("open_glowing", "open", () => State == 4),
                new Transition("open", "open_glowing", () => State == 2),
                new Transition("closed", "opening_glowing", () => _shouldBeOpen && _glowing),
                new Transition("opening_glowing", "open_glowing", () => true),
                new Transition("open_glowing", "closing_glowing", () => !_shouldBeOpen && _glowing),
                new Transition("open_glowing", "closing", () => !_shouldBeOpen && !_glowing),
                new Transition("closing_glowing", "closed", () => true),
                new Transition("closed", "opening", () => _shouldBeOpen && !_glowing),
                new Transition("opening", "open", () => true),
                new Transition("open", "closing", () => !_shouldBeOpen && !_glowing),
                new Transition("open", "closing_glowing", () => !_shouldBeOpen && _glowing),
                new Transition("closing", "closed", () => true),
            });
        // Chooses a starting pose without playing an opening animation: States 1 and 2 start open
        // and glowing, 4 starts open, and 0, 3 or any other value start closed.
        string stateName = State switch
        {
            2 => "open_glowing",
            1 => "open_glowing",
            4 => "open",
            _ => "closed"
        };

        _animationStateMachine.SetState(stateName, false);
        Entity.UsesSpac = true;
        _animationStateMachine.Args = SpacRenderingArgs.Default;
        _animationStateMachine.Args.SetDefaultEntityOffset(Entity);
        _animationStateMachine.Args.Offset += positionOffset;
    }

    private bool _shouldBeOpen;
    private bool _glowing;

    public override void EntityUnload()
    {
        _unlockingAudioEvent?.Unload();
        base.EntityUnload();
    }

    public override void OnInteract(EntityWrapper otherEntity)
    {
        // Reread on each interaction so the IsPlayerUsingChest check compares against the current
        // parameter; interacting while this chest's window is already open does nothing.
        InventoryId = Parameters.GetGuid("inventory_id");
        if (IsPlayerUsingChest) return;
        if (InventoryId == Guid.Empty) return;

        //Skip Progress if Placed or not glowing
        if (PlacedByPlayer || !_glowing || State == 1)
        {
            PlayerUi.ShowItemStorage(InventoryId, Entity, 40f, 5, false, true, PlacedByPlayer);
            SoundPlayer.Play3DEventOneShot(_openChestSoundEvent, Entity.Position);
            return;
        }

        const float defaultTime = 50;
        // The looping unlock sound plays only for a State 0 chest. It is built once and reused,
        // and stoploop 0 keeps it looping until a callback below sets stoploop to 1.
        if (State == 0)
        {
            _unlockingAudioEvent ??= AudioEventFactory.CreateAudioEvent(
                new AudioEventArgs("event:/items/chests/chest_unlock", false, 1f, 1f),
                false,
                false,
                Entity);
            _unlockingAudioEvent.PlayIfStopped(new FmodParameter("stoploop", 0));
        }

        // Runs the unlock as an action in progress on the interacting entity with defaultTime 50.
        // The first callback opens the storage, and both callbacks end the unlock loop. The final
        // rate function passes f through while State is 0 and multiplies it by 10 in any other
        // state, such as 2.
        otherEntity.Controller.DoActionInProgress(new OpenObjectActionInProgress(
            [],
            otherEntity,
            this,
            ActionInProgressAnimation.MiningKneeled,
            new StandardOpenObjectActionInProgressController(() =>
            {
                PlayerUi.ShowItemStorage(InventoryId, Entity, 40f, 5);

                _unlockingAudioEvent?.SetFmodParameter(new FmodParameter("stoploop", 1));

                // Chests flagged "special_chest" get their own open sound in place of the style's
                // stone or regular one.
                if (Parameters.GetBool("special_chest"))
                {
                    SoundPlayer.Play3DEventOneShot("event:/items/chests/chest_special_open", Entity.Position);
                }
                else
                {
                    SoundPlayer.Play3DEventOneShot(_openChestSoundEvent, Entity.Position);
                }
            }, () =>
            {
                _unlockingAudioEvent?.SetFmodParameter(new FmodParameter("stoploop", 1));
            }, Entity.Id, f => State == 0
                ? f
                : f * 10f), defaultTime, 1));
    }

    public override void Update(GameTime gt)
    {
        base.Update(gt);
        // Captured before the flags are recomputed so the close sound below fires only on the
        // frame _shouldBeOpen goes from true to false.
        var wasOpen = _shouldBeOpen;
        if (State == 2) // glowing
        {
            _shouldBeOpen = true;
            _glowing = true;
        }
        else if (State == 4) // open
        {
            _shouldBeOpen = true;
            _glowing = false;
        }
        else if (State == 3) // open for rustbee
        {
            // A player-placed chest in State 3 stays open only while the local player views its
            // inventory; any other chest in State 3 stays open.
            _shouldBeOpen = IsPlayerUsingChest || !PlacedByPlayer;
            _glowing = false;
        }
        else if (State == 1) // Opening
        {
            _shouldBeOpen = true;
            _glowing = true;
        }
        else
        {
            // State 0 and any unlisted value: glowing, and open only while the local player has
            // this inventory open.
            _glowing = true;
            _shouldBeOpen = IsPlayerUsingChest;
        }

        // If the glow is lost mid-opening, this jumps to the plain opening animation at the same
        // fraction of its length rather than restarting it; for example, 0.4 progress advances the
        // new state by 0.4 of its base duration.
        if (_animationStateMachine.CurrentState.StateName == "opening_glowing" && !_glowing)
        {
            float animationProgress = _animationStateMachine.CurrentState.GetAnimationProgress();
            _animationStateMachine.SetState("opening", false);
            _animationStateMachine.CurrentState.Update(_animationStateMachine.CurrentState.GetBaseDuration() *
                                                       animationProgress);
        }

        // Transitions are evaluated here against the flags just set above.
        _animationStateMachine.Update(Entity, Entity.Fdt);
        _unlockingAudioEvent?.SetPosition(Entity.Position);
        _unlockingAudioEvent?.Update(Entity.Fdt);
        if (wasOpen && !_shouldBeOpen) Entity.EmitSoundOneShot("event:/items/chests/chest_close");
    }

    public override void BeforeRender()
    {
        _animationStateMachine.Draw(Entity);
    }


    public override void OnDamaged(DamageResult damageResult)
    {
        // Damage is nullified unless State is 3 or 4, or the chest is player-placed and in State
        // 0. In the nullified case, no damage number appears, and the hit also stops counting
        // unless its source type is UserActionBlocked.
        if (State != 4 && State != 3 && (!PlacedByPlayer || State != 0))
        {
            damageResult.TotalDamageTaken = 0;
            if (damageResult.DamageInfo.DamageSourceType != DamageSourceType.UserActionBlocked)
            {
                damageResult.CountAsHit = false;
            }

            damageResult.DamageInfo.ShowDamageText = false;
            return;
        }

        base.OnDamaged(damageResult);
        // After normal damage, a number is shown only when the local player damages a
        // player-placed chest while in furniture mode.
        if (damageResult.TotalDamageTaken > 0 && PlacedByPlayer &&
            PlayerHelper.IsLocalPlayer(damageResult.SourceEntity) && GameState.FurnitureMode)
        {
            damageResult.DamageInfo.ShowDamageText = true;
        }
    }

    public override (string? text, Color? color) GetToolTip(StringBuilder tooltipBuilder)
    {
        tooltipBuilder.Clear();
        // A "name" parameter wins; otherwise "inventory_name" is used as a string key, falling
        // back to the abandoned-chest string when both are empty.
        string? name = Parameters.GetStringNullIfEmpty("name");
        if (name != null)
        {
            tooltipBuilder.AppendLine(InventoryNameHelper.GetInventoryName(name));
        }
        else
        {
            string? inventoryName = Parameters.GetStringNullIfEmpty("inventory_name");
            tooltipBuilder.AppendLine(inventoryName == null
                ? StringDefinitions.GetString("Object_AbandonedChest")
                : StringDefinitions.GetString(inventoryName));
        }

        if (Entity.Mask.HasFlags(Component.Damagable))
        {
            // Health is capped at MaxHealth and rounded up, so 12.3 of 20 shows as 13/20.
            tooltipBuilder.AppendLine(
                $"{Math.Ceiling(MathHelper.Min(Entity.Health, Entity.MaxHealth))}/{Entity.MaxHealth}");
        }

        return (tooltipBuilder.ToString(), null);
    }
}
