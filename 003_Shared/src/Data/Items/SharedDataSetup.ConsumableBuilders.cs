/*
 * Builds item definitions for consumables and appends them to a shared list. The Ctx struct
 * carries the spell ids, the aura id tables and the output item list. It is passed by scoped
 * reference into each builder, so all of them read the same settings and write to the same list.
 * Most UsableItem helpers wrap their effect in an in-progress spell that runs for a given time
 * before a finishing spell applies auras or healing, while potions and vanity items cast directly.
 * AddItem combines that behaviour with price, stack size and worship data into an ItemData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;
using Shared.Text;

namespace Shared.Data.Items;

public partial class SharedDataSetup
{
    /// <summary>
    /// Shared build settings; items is the list that every AddItem call appends to, so the order of
    /// calls sets the order of items.
    /// </summary>
    private struct Ctx
    {
        public string startConsumeSpell;
        public string drinkSpell;
        public string eatSpell;

        public string[] wellFedAuraIds;
        public string[] potionCooldownAura;
        
        public List<ItemData> items;
    }
    
    public SharedDataSetup()
    {
        
    }
    
    /// <summary>
    /// The consume spell runs for eatTime and then casts the eat or drink aura spell, which applies
    /// the single given aura.
    /// </summary>
    private static UsableItem UsableItemPartialFill(UsableItem.UsableType type, float eatTime, string aura, bool isDrink, scoped ref Ctx ctx)
    {
        return new UsableItem
        {
            Type = type,
            UsesMax = 1,
            Cooldown = 0.5f,
            SpellId = ctx.startConsumeSpell,
            SpellTypeArgs = new ActionInProgressSpellArgs
            {
                RequiredProgress = eatTime,
                InProgressStringKey = "Spell_Eating",
                StartSoundEvent = "event:/items/player_charge_eat",
                OnFinishedSpellCastId = isDrink ? "item:auras:drink" : "item:auras:eat",
                OverrideSpellTypeArgs = new InstantSingleTargetSpellArgs
                {
                    ApplyAura = aura
                },
            },
        };
    }
    
    /// <summary>
    /// Uses the same in-progress wrapper, but the finishing spell comes from ctx and carries
    /// healing plus aura ids; isDrink picks the drink spell, text and sound instead of the eating
    /// ones.
    /// </summary>
    private static UsableItem UsableItemPartialFillEnhanced(float instantHeal, float slowHeal, float slowHealTime, float eatTime, int wellFedTier,
        [Optional, DefaultParameterValue(null)] string? bonusAura,
        [Optional, DefaultParameterValue(false)] bool isDrink,
        [Optional, DefaultParameterValue(UsableItem.UsableType.Healing)] UsableItem.UsableType type,
        scoped ref Ctx ctx)
    {
        var spellTypeArgs = new HealSpellArgs
        {
            InstantHeal = instantHeal,
            SlowHeal = slowHeal,
            SlowHealTime = slowHealTime,
        };

        var actionInProgressArgs = isDrink ?
            new ActionInProgressSpellArgs
            {
                RequiredProgress = eatTime,
                OverrideSpellTypeArgs = spellTypeArgs,
                OnFinishedSpellCastId = ctx.drinkSpell,
                InProgressStringKey = "Spell_Drinking",
                StartSoundEvent = "event:/items/player_charge_drink",
            } :
            new ActionInProgressSpellArgs
            {
                RequiredProgress = eatTime,
                OnFinishedSpellCastId = ctx.eatSpell,
                OverrideSpellTypeArgs = spellTypeArgs,
                InProgressStringKey = "Spell_Eating",
                StartSoundEvent = "event:/items/player_charge_eat",
            };
        
        var item = new UsableItem
        {
            Type = type,
            UsesMax = 1,
            Cooldown = 0.5f,
            SpellId = ctx.startConsumeSpell,
            SpellTypeArgs = actionInProgressArgs
        };

        // wellFedTier is 1-based into ctx.wellFedAuraIds: tier 2 selects index 1, tier 0 or below
        // adds no well-fed aura, and a tier above the array length throws. A bonus aura is listed
        // after the well-fed one.
        if (wellFedTier > 0)
        {
            var wellFedAuraId = ctx.wellFedAuraIds[wellFedTier - 1];
            if (bonusAura != null)
                spellTypeArgs.ApplyAuraIds = [wellFedAuraId, bonusAura];
            else
                spellTypeArgs.ApplyAuraIds = [wellFedAuraId];
        }
        else if (bonusAura != null)
        {
            spellTypeArgs.ApplyAuraIds = [bonusAura];
        }

        return item;
    }
    
    private static UsableItem UsableItemDrink(float instantHeal, float slowHeal, float slowHealTime, float eatTime, int wellFedTier,
        [Optional, DefaultParameterValue(null)] string? bonusAura,
        [Optional, DefaultParameterValue(UsableItem.UsableType.Healing)] UsableItem.UsableType type,
        scoped ref Ctx ctx) =>
        UsableItemPartialFillEnhanced(instantHeal, slowHeal, slowHealTime, eatTime, wellFedTier, bonusAura, true, type, ref ctx);
    
    /// <summary>
    /// Potions skip the in-progress wrapper: the heal spell applies ctx.potionCooldownAura and
    /// names the potion cooldown aura as its blocking aura.
    /// </summary>
    private static UsableItem UsableItemPotion(float amount,
        [Optional, DefaultParameterValue(0f)] float slowHeal,
        [Optional, DefaultParameterValue(-1f)] float slowHealTime,
        scoped ref Ctx ctx) => new()
    {
        Type = UsableItem.UsableType.Special,
        UsesMax = 1,
        Cooldown = 1,
        SpellId = "spell:potion_heal",
        SpellTypeArgs = new HealSpellArgs
        {
            InstantHeal = amount,
            ApplyAuraIds = ctx.potionCooldownAura,
            BlockingAuraId = "aura:special:potion_cooldown",
            SlowHeal = slowHeal,
            SlowHealTime = slowHealTime
        }
    };

    /// <summary>
    /// The explicit cast truncates toward zero, so 2.7 becomes 2 and null stays null.
    /// </summary>
    internal static CitizenConsumableItem CitizenConsumableItemPartialFill(float? amount, string? auraId = null) => new()
    {
        FoodAmount = (int?)amount,
        CitizenAuraId = auraId
    };
    
    /// <summary>
    /// ValueMultiplier is fixed at 1 whatever the other arguments are.
    /// </summary>
    internal static ItemWorshipData ItemWorshipDataPartialFill(string godId, float value = 0, float tier = 0, bool valuable = false) => new()
    {
        AssociatedGodId = godId,
        Value = value,
        WorshipTier = tier,
        ValueMultiplier = 1,
        IsValuableLoot = valuable
    };

    private static void AddItem(string id, string name, string? icon, UsableItem? usable, CitizenConsumableItem? citizenConsumableItem, string? description, ulong price, 
        int stackSize, int tier, ItemFlag flags, [Optional] ItemWorshipData? worshipData, scoped ref Ctx ctx)
    {
        var item = new ItemData
        {
            Id = id,
            Name = name,
            Icon = icon,
            MaxStackSize = stackSize,
            Tier = tier,
            Flags = flags,
            Tradable = new TradableItem
            {
                Price = price
            },
            Usable = usable,
            CitizenConsumable = citizenConsumableItem
        };

        // Description and Worship are set only when given; otherwise ItemData keeps its own
        // defaults for them.
        if (description != null)
            item.Description = description;
        
        if (worshipData != null)
            item.Worship = (ItemWorshipData)worshipData;
        
        ctx.items.Add(item);
    }

    /// <summary>
    /// Casts the eat or drink aura spell directly with both auras and no in-progress phase or
    /// healing; nothing is added to ctx.
    /// </summary>
    internal static UsableItem AddVanityConsumableItem(string aura1, string aura2, bool isDrink)
    {
        var usableItem = new UsableItem
        {
            Type = UsableItem.UsableType.Special,
            UsesMax = 1,
            Cooldown = 1,
        };
        usableItem.SpellId = isDrink ? "item:auras:drink" : "item:auras:eat";
        usableItem.SpellTypeArgs = new InstantSingleTargetSpellArgs
        {
            ApplyAuras =
            [
                aura1,
                aura2
            ]
        };
        
        return usableItem;
    }
}
