/*
 * Appends consumable item definitions to the list the caller passes in: foods, drinks, instant
 * potions, health potions, dishes, boss-reset effigies, raid declarations and a few special-use
 * items. A Ctx value holds the consume spell ids, the four well-fed aura ids, the potion cooldown
 * aura and that same list. The local builders Health, Drink, HealthPotion, Damage and CreateItem
 * pass it by reference to the partial class's builder methods, so ctx has to exist before the
 * first CreateItem call. ConsumeInstant and the trailing items.Add blocks skip that path and build
 * UsableItem or ItemData inline. The items.Add calls append in call order and never check whether
 * an id is already present.
 */
using System.Collections.Generic;
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;

namespace Shared.Data.Items;

public partial class SharedDataSetup {
    /// <summary>
    /// Fills the caller's list in place and returns nothing. The list is not cleared first, so
    /// calling this twice on the same list appends every directly added entry a second time.
    /// </summary>
    public static void SetupConsumableItems(List<ItemData> items) {
        // Builds a single-use Special item with a 0.5 cooldown. It applies one aura through
        // InstantSingleTargetSpellArgs.ApplyAura. isDrink picks the spell: true gives
        // "item:auras:drink" and false gives "item:auras:eat". Every call below passes true, so
        // all instant potions use the drink spell. These spell ids are separate from the food:*
        // spell ids that ctx carries.
        UsableItem ConsumeInstant(string aura, bool isDrink) {
            // A fresh UsableItem and args object is made on every call, so no two potions share
            // one instance.
            return new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0.5f,
                SpellId = isDrink ? "item:auras:drink" : "item:auras:eat",
                SpellTypeArgs = new InstantSingleTargetSpellArgs {
                    ApplyAura = aura
                }
            };
        }
        
        // NONE is used for most drinks, the instant potions and the health potions. Wine is the
        // only drink that takes FOOD_INGR instead.
        const ItemFlag NONE = ItemFlag.NoFlags;
        // Food on its own, with no Material flag. This is mostly used for cooked meats and the
        // premium dishes.
        const ItemFlag FOOD_MIN = ItemFlag.Food;
        // Food that also counts as a material, such as apples, berries, fish, bread and wine.
        const ItemFlag FOOD_INGR = ItemFlag.Food | ItemFlag.Material;
        // Adds Millable on top of Food and Material. Only olives and grapes use this combination.
        const ItemFlag FOOD_INGR_CRUSH = ItemFlag.Food | ItemFlag.Material | ItemFlag.Millable;
        // Material without the Food flag. It is given to the poison mushroom, egg, crab meat and
        // honey.
        const ItemFlag MAT = ItemFlag.Material;
        
        // These four ids reach the builders only through ctx. The wellFedTier arguments in the
        // calls below (0 to 4) are interpreted by those builders, not here.
        var wellFedAuraIds = new[] { "aura:well_fed:1", "aura:well_fed:2", "aura:well_fed:3", "aura:well_fed:4" };
        // This one-element array is stored in ctx next to the well-fed ids, and the HealthPotion
        // builder receives that ctx.
        var potionCooldownAura = new[] { "aura:special:potion_cooldown" };
        
        // These three spell ids travel in ctx to the partial class's builders. ConsumeInstant and
        // the items.Add blocks do not use them.
        var startConsumeSpell = "food:start";
        var eatSpell = "food:eat";
        var drinkSpell = "food:drink";

        // The item builders of this partial class, with the ids above and the caller's list.
        var ctx = new Ctx
        {
            startConsumeSpell = startConsumeSpell, drinkSpell = drinkSpell, eatSpell = eatSpell,
            wellFedAuraIds = wellFedAuraIds, potionCooldownAura = potionCooldownAura, items = items
        };
        // The arguments in order are instant heal, slow heal, slow-heal time, eat time, well-fed
        // tier and an optional bonus aura. Each call passes a fixed false and UsableType.Healing.
        // For example, Cooked Meat Cut's Health(10, 15, 5, 170, 1) means 10 instant, 15 slow over
        // 5, an eat time of 170 and well-fed tier 1.
        UsableItem Health(float instantHeal, float slowHeal, float slowHealTime, float eatTime, int wellFedTier, string? bonusAura = null) =>
            UsableItemPartialFillEnhanced(instantHeal, slowHeal, slowHealTime, eatTime, wellFedTier, bonusAura, false, UsableItem.UsableType.Healing, ref ctx);
        // This uses the same first five arguments as Health, but routes to UsableItemDrink with a
        // null bonus aura. A drink therefore cannot carry a bonus aura through this helper.
        UsableItem Drink(float instantHeal, float slowHeal, float slowHealTime, float eatTime, int wellFedTier) =>
            UsableItemDrink(instantHeal, slowHeal, slowHealTime, eatTime, wellFedTier, null, UsableItem.UsableType.Healing, ref ctx);
        // The third positional argument is cd, not a duration. HealthPotion(35f, 5, 5) means slow
        // heal 5 and cd 5. Leaving cd out gives -1, the same value the :0 potions pass explicitly.
        UsableItem HealthPotion(float amount, float slowHeal = 0f, float cd = -1f) => UsableItemPotion(amount, slowHeal, cd, ref ctx);
        // Takes the usable type, eat time and aura, plus a fixed false. The poison mushroom is its
        // only caller.
        UsableItem Damage(UsableItem.UsableType type, float eatTime, string aura) => UsableItemPartialFill(type, eatTime, aura, false, ref ctx);
        // Both arguments are optional. simpleFoodConsume passes only an amount, while wine passes
        // only auraOverride and so leaves amount null.
        CitizenConsumableItem ConsumeBuff(float? amount = null, string? auraOverride = null) => CitizenConsumableItemPartialFill(amount, auraOverride);
        // value, materialTier and valuable default to 0, 0 and false. Fish and eel pass only a god
        // id and take all three defaults.
        ItemWorshipData Veneration(string godId, float value = 0, float materialTier = 0, bool valuable = false) =>
            ItemWorshipDataPartialFill(godId, value, materialTier, valuable);
        // The parameters are reordered on the way to AddItem, which takes description before
        // voidValue. That is why description can be written anywhere as a named argument. Items
        // that omit consume or worshipData pass null for them.
        void CreateItem(string id, string name, string? icon, UsableItem? usable, CitizenConsumableItem? consume = null, ulong voidValue = 0,
            int stackSize = 1, int minTier = 0, ItemFlag flags = ItemFlag.NoFlags, ItemWorshipData? worshipData = null, string? description = null) =>
            AddItem(id, name, icon, usable, consume, description, voidValue, stackSize, minTier, flags, worshipData, ref ctx);
        // Built once and passed to every plain food that uses a 0.5 amount, instead of calling
        // ConsumeBuff per item.
        var simpleFoodConsume = ConsumeBuff(0.5f);
        
        //Regular foods
        CreateItem("food:olive", "Olives", "olives",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 5, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR_CRUSH,
            worshipData: Veneration("ceres", 4f));

        // This has the same Health values and crush flags as olives. Veneration("ceres", 25f, 1)
        // sets value 25 and materialTier 1.
        CreateItem("food:grape", "Grapes", "grape",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 8, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR_CRUSH,
            worshipData: Veneration("ceres", 25f, 1));

        // Health(5, 0f, 0f, 75f, 0) gives 5 instant healing with no slow heal, an eat time of 75
        // and well-fed tier 0. ConsumeBuff(2f) is a per-item buff rather than the shared 0.5 one.
        CreateItem("food:apple", "Apple", "apple:red",
            Health(5, 0f, 0f, 75f, 0),
            ConsumeBuff(2f), voidValue: 12, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 8f));

        // Cabbage takes FOOD_MIN, so unlike the fruits around it, it has no Material flag.
        CreateItem("food:cabbage", "Cabbage", "cabbage",
            Health(5f, 0, 0, 85, 0),
            ConsumeBuff(1f), voidValue: 10, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("ceres", 6f));

        // The two edible mushrooms share Health values and differ only in their Veneration value
        // for diana (12 and 16).
        CreateItem("food:mushroom:boletus", "Boletus Mushroom", "mushroom_boletus",
            Health(3f, 0, 0, 60, 0),
            ConsumeBuff(1f), voidValue: 5, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("diana", 12f));

        CreateItem("food:mushroom:chanterelle", "Chanterelle Mushroom", "mushroom_chanterelle",
            Health(3f, 0, 0, 60, 0),
            ConsumeBuff(1f), voidValue: 5, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("diana", 16f));

        // This item has no consume argument and goes through Damage, not Health. The usable is
        // therefore Special rather than Healing, takes 100 to consume and applies the weak poison
        // aura. With MAT flags it lacks the Food flag.
        CreateItem("food:mushroom:poison", "Poison Mushroom", "mushroom_poison",
            Damage(UsableItem.UsableType.Special, 100f, "aura:general:weak_poisoned"), voidValue: 1, stackSize: MassiveStack, minTier: 1,
            flags: MAT,
            worshipData: Veneration("diana", 6f));

        // The three currant and berry entries are identical apart from id, name and icon.
        CreateItem("food:berry:white_currant", "White Currant", "white_currant",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 3, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 4f));

        CreateItem("food:berry:red_currant", "Red Currant", "red_currant",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 3, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 4f));

        CreateItem("food:berry:blackberry", "Blackberry", "berry_03",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 3, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 4f));

        // The value is higher than the berries (10 against 3), while Health and veneration are the
        // same.
        CreateItem("food:pine_nuts", "Pine Nuts", "pine_nuts",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 10, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 4f));

        // Dates pass a Veneration value of 0 but still carry a worship entry for ceres.
        CreateItem("food:dates", "Dates", "dates",
            Health(3f, 0, 0, 60, 0),
            simpleFoodConsume, voidValue: 50, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 0f));

        // Apricot and pomegranate share Health(10, 0, 0, 70, 0). Pomegranate is FOOD_MIN and has a
        // void value of 200 against 50.
        CreateItem("food:apricot", "Apricot", "apricot",
            Health(10f, 0, 0, 70, 0),
            ConsumeBuff(2f), voidValue: 50, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 80f, 1f));

        CreateItem("food:pomegranate", "Pomegranate", "pomegranate",
            Health(10f, 0, 0, 70, 0),
            ConsumeBuff(2f), voidValue: 200, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("ceres", 40, 0.5f));

        // Onion uses the same Health as the berries, but with ConsumeBuff(1f) and a void value of
        // 50.
        CreateItem("food:onion", "Yellow Onion", "onion",
            Health(3f, 0, 0, 60, 0),
            ConsumeBuff(1f), voidValue: 50, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 0f));

        // Veneration("ceres", 0f, 3) gives a value of 0 and materialTier 3.
        CreateItem("food:pear", "Pear", "pear",
            Health(5f, 0, 0, 75, 0),
            ConsumeBuff(2f), voidValue: 8, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 0f, 3));
        
        // The first regular food with well-fed tier 1. It heals 15 instantly with no slow heal
        // over an eat time of 150.
        CreateItem("food:meat_small", "Cooked Small Game", "rodent_cooked",
            Health(15, 0, 0, 150, 1),
            ConsumeBuff(3), voidValue: 40, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 7f));
        
        // The first food with a slow heal: 10 instantly, then 15 over 5, with an eat time of 170.
        CreateItem("food:meat_medium", "Cooked Meat Cut", "goat_cooked",
            Health(10, 15, 5, 170, 1),
            ConsumeBuff(5), voidValue: 80, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 15f));
        
        // Compared with the medium cut, this adds 2 instant and 9 slow heal, and stretches the
        // slow heal time from 5 to 8.
        CreateItem("food:meat_large", "Cooked Meat Haunch", "venison_cooked",
            Health(12, 24, 8, 170, 1),
            ConsumeBuff(6), voidValue: 100, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 60f, 0.5f));
        
        // This uses MediumStack and minTier 2 instead of the MassiveStack and tier 1 of the other
        // cooked meats.
        CreateItem("food:scorpion_meat", "Cooked Scorpion Meat", "cooked_scorpion",
            Health(16, 24, 8, 170, 1), 
            ConsumeBuff(5), voidValue: 250, stackSize: MediumStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 240f, 1f));
        
        // Well-fed tier 2 with a single 35 instant heal and no slow heal. Veneration is worth 3200
        // at materialTier 2.
        CreateItem("food:phoenix_wing", "Phoenix Wing", "cooked_phoenix", 
            Health(35f, 0, 0, 150, 2), 
            ConsumeBuff(6f), voidValue: 700, stackSize: MediumStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 3200, 2));
        
        // Jerky heals 20 instantly plus 32 over 8, at well-fed tier 2 and an eat time of 160.
        CreateItem("food:salamander_jerky", "Salamander Jerky", "salamander_jerky", 
            Health(20f, 32, 8, 160f, 2), 
            ConsumeBuff(5f), voidValue: 350, stackSize: MediumStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 2100, 2));

        // There is no ConsumeBuff, so consume is null, and MAT leaves out the Food flag even
        // though Health gives it a healing usable.
        CreateItem("food:egg", "Egg", "egg", 
            Health(5, 0, 0, 85, 0), 
            voidValue: 10, stackSize: MassiveStack, minTier: 1,
            flags: MAT,
            worshipData: Veneration("diana", 360f, materialTier: 1));
        
        // Cheese is venerated by venus, unlike the ceres and diana staples around it.
        CreateItem("food:cheese", "Cheese", "cheese", 
            Health(5f, 0f, 0f, 85f, 0), 
            ConsumeBuff(2), voidValue: 30, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("venus", 50f));

        // Veneration("ceres") takes the defaults: value 0, materialTier 0, not valuable.
        CreateItem("food:fish", "Fish", "fish_1", 
            Health(10f, 0f, 0f, 160f, 0), 
            simpleFoodConsume, voidValue: 150, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres"));
        
        // This duplicates the fish entry field for field, apart from id, name and icon.
        CreateItem("food:eel", "Eel", "eel", 
            Health(10, 0, 0, 160, 0), 
            simpleFoodConsume, voidValue: 150, stackSize: MassiveStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres"));
        
        // This is the only regular food here with a description. It has no consume entry, and MAT
        // drops the Food flag.
        CreateItem("food:crab_meat", "Strange crab Meat", "crayfish_tail",
            Health(5, 0, 0, 100, 0),
            voidValue: 50, stackSize: MassiveStack, minTier: 1,
            flags: MAT,
            worshipData: Veneration("diana", 30f),
            description: "Used as a material in potion-making.");

        // Bread at tier 1 heals 15 instantly over 160 with ConsumeBuff(6f), and is stacked as
        // MediumStack.
        CreateItem("food:bread", "Bread", "bread",
            Health(15, 0f, 0, 160, 1),
            ConsumeBuff(6f), voidValue: 40, stackSize: MediumStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("ceres", 4f));
        
        // Honey, like egg, has no consume and only the Material flag, and uses the named
        // materialTier 0.5.
        CreateItem("food:honey", "Honey", "honey", 
            Health(5, 0, 0, 85, 0), 
            voidValue: 100, stackSize: MediumStack, minTier: 1,
            flags: MAT, 
            worshipData: Veneration("ceres", 50f, materialTier: 0.5f));
        
        // The only regular food here that passes Health's sixth argument, the bonus aura
        // "aura:item:shroom_bar".
        CreateItem("food:shroom_bar", "Shroom Bar", "shroom_bar", 
            Health(10, 0, 0, 80, 0, "aura:item:shroom_bar"), 
            ConsumeBuff(3f), voidValue: 10, stackSize: MediumStack, minTier: 1,
            flags: FOOD_MIN,
            worshipData: Veneration("diana", 30f));
        
        //Premium Foods
        
        //Tier 1
        CreateItem("food:emperors_salad", "Emperor's Salad", "fruit_salad",
            Health(10, 30, 10, 160, 1, "aura:consumable:defence_buff:micro"),
            ConsumeBuff(9),
            description: "A collection of nature's bounties.",
            voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 20f));
        
        // This premium dish omits the bonus aura, so Health receives null for it.
        CreateItem("food:mushroom_skewer", "Mushroom Skewer", "skewer",
            Health(16, 8, 4, 140, 1),
            ConsumeBuff(7), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 20f),
            description: "Perfectly grilled mushrooms, served on a spit.");
        
        // The bonus aura is an attack speed buff. The entry heals 15 instantly plus 20 over 5.
        CreateItem("food:crostata", "Berry Crostata", "pie",
            Health(15f, 20f, 5f, 150f, 1, "aura:consumable:attack_speed_buff:micro"),
            ConsumeBuff(9), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 20f),
            description: "A delightful tart, filled with creamy cheese and berries.");
        
        // Veneration value 0 for venus. The bonus aura is a minor crit buff.
        CreateItem("food:deepfried_fish", "Deep Fried Fish", "deepfried_fish",
            Health(10, 15, 5, 160, 1, "aura:consumable:crit_buff:minor"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f));
        
        // Slow heal 15 over 10, paired with a major damage buff aura.
        CreateItem("food:gustum_de_praecoquis", "Gustum de Praecoquis", "gustum_de_praecoquis",
            Health(10, 15, 10, 170, 1, "aura:consumable:damage_buff:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f, 1f),
            description: "Apricots cooked in a sauce of mint, garum, and honey.");
        
        // Positional Veneration("venus", 0, 0, true) sets valuable to true while value and
        // materialTier stay 0.
        CreateItem("food:globi", "Globi", "globi", 
            Health(18, 0, 0, 150, 1, "aura:consumable:defence_buff:minor"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 0, true),
            description: "Fried dough balls from cheese and semolina, coated in honey.");
        
        // The id is spelled "dulca_domestica" while the icon is "dulcia_domestica". Each string is
        // used exactly as written.
        CreateItem("food:dulca_domestica", "Dulcia Domestica", "dulcia_domestica", 
            Health(20, 8, 4, 150, 1, "aura:consumable:damage_buff:minor"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f),
            description: "Sweet stuffed dates, filled with nuts and honey.");
        
        // 5 instant heal and 40 slow heal over 8, with the minor attack speed aura.
        CreateItem("food:libum", "Libum", "libum",
            Health(5, 40, 8, 170, 1, "aura:consumable:attack_speed_buff:minor"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f),
            description: "A sweet and soft cake served with a drizzle of honey.");
        
        // Sausage sits under the premium heading but keeps FOOD_INGR, MediumStack and minTier 1
        // like the staple foods, and has no bonus aura.
        CreateItem("food:sausage", "Sausage", "sausage", 
            Health(18f, 0f, 0f, 160, 1),
            ConsumeBuff(4f), voidValue: 150, stackSize: MediumStack, minTier: 1,
            flags: FOOD_INGR,
            worshipData: Veneration("venus", 0));
        
        //Tier 2
        CreateItem("food:isicia_marina", "Isicia Marina", "isicia_marina",
            Health(25, 10, 5, 160, 1, "aura:consumable:nature_resistance:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f),
            description: "Crab cakes served with salad and a delicious garum dressing.");
        // The id "food:meatballs" does not match the display name or icon, so anything that looks
        // up this item has to use the id string.
        CreateItem("food:meatballs", "Isicia Omentata", "isicia_omentata",
            Health(10, 60, 10, 170, 1, "aura:consumable:crit_buff:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1),
            description: "Meat, wine-soaked bread, and garum, rolled up and fried in a pan.");
        // This shares slow heal time 8 with libum but adds 10 instant and swaps in the major
        // attack speed aura.
        CreateItem("food:moretum", "Moretum and Bread", "moretum",
            Health(15, 40, 8, 170, 1, "aura:consumable:attack_speed_buff:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1),
            description: "A type of cheese spread, eaten with a slice of bread.");
        // No bonus aura, and Veneration sets materialTier 1 with value 0.
        CreateItem("food:scorpion_skewer", "Scorpion Skewers", "scorpion_skewer",
            Health(30, 15, 5, 170, 1),
            ConsumeBuff(10), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f, 1f),
            description: "Juicy scorpion meat glazed with apricots.");
        // Well-fed tier 2, healing 40 instantly plus 60 over 10, with a void value of 350.
        CreateItem("food:salamander_skewer", "Salamander Skewer", "salamander_skewer",
            Health(40, 60, 10, 170, 2),
            ConsumeBuff(10), voidValue: 350, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0f, 2f),
            description: "Spicy Salamander cooked with herbs, roasted over lava.");
        
        // valuable is true, and the materialTier of 2 matches well-fed tier 2.
        CreateItem("food:phoenix_and_olives", "Phoenix And Olives", "chicken_olives", 
            Health(36f, 24f, 8, 150, 2),
            ConsumeBuff(10f), voidValue: 350, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 2, true),
            description: "Phoenix meat fried with olives in a sauce of spices, honey, dates, and garum.");
        // Well-fed tier 2 with the major fire resistance aura, but Veneration materialTier is 1.
        CreateItem("food:patina_de_malis", "Patina de Malis", "patina_de_malis",
            Health(25, 70, 10, 170, 2, "aura:consumable:fire_resistance:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1, true),
            description: "A sweet and sour spiced apple pudding.");
        // 40 instant and 20 slow heal over 4, with no bonus aura.
        CreateItem("food:minutal_vulcanum", "Minutal Vulcanum", "minutal_vulcanum",
            Health(40, 20, 4, 160, 2),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 2),
            description: "A spicy stew, filled with the bounty of the volcano.");
        // 20 instant plus 56 over 8, with the major defence aura.
        CreateItem("food:minutal_matianum", "Minutal Matianum", "minutal_matianum",
            Health(20, 56, 8, 170, 2, "aura:consumable:defence_buff:major"),
            ConsumeBuff(10f), voidValue: 250, stackSize: SmallStack, minTier: 2,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1),
            description: "A hearty stew made from pork and apples.");
        
        //Tier 3
        CreateItem("food:pinsa", "Pinsa", "pinsa",
            Health(10, 120, 8, 170, 3),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1),
            description: "A variety of ingredients, spread out on a dough and cooked in an oven.");
        // Tier 3 food carrying the major necrotic resistance aura, and marked valuable.
        CreateItem("food:minutal", "Minutal Ex Praecoquis", "minutal_ex_praecoquis",
            Health(25, 80, 8, 170, 3, "aura:consumable:necrotic_resistance:major"),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 1, true),
            description: "A hearty stew made from meat, fish, veggies, and apricot.");
        // 50 instant plus 20 over 4, with materialTier 3.
        CreateItem("food:patina_de_piris", "Patina de Piris", "patina_de_piris",
            Health(50, 20, 4, 160, 3),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 3),
            description: "A fresh pear pudding, topped with pepper corns.");
        // Well-fed tier 4 with a 70 instant heal and no slow heal.
        CreateItem("food:fruit_salad", "Fruit Salad", "high_tier_fruit_salad",
            Health(70, 0, 0, 160, 4),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 4),
            description: "Like your journey, it is a mix of all experiences across the world, with a drizzle of garum on top.");
        
        
        // Well-fed tier 4, healing mostly over time: 20 instant plus 80 over 8.
        CreateItem("food:delectable_platter", "Delectable Platter", "meat_platter",
            Health(20, 80, 8, 170, 4),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 4),
            description: "A wide spread of the creatures of the world, grilled to perfection.");
        
        // This has the largest slow heal among the foods: 150 over 10, with 30 instant.
        CreateItem("food:ambrosia", "Ambrosia", "ambrosia",
            Health(30, 150, 10, 170, 4),
            ConsumeBuff(10f), voidValue: 600, stackSize: SmallStack, minTier: 3,
            flags: FOOD_MIN,
            worshipData: Veneration("venus", 0, 4),
            description: "This cloudlike food is consumed by the gods.");
        
        //Drinks

        CreateItem("food:mead", "Mead", "mead",
            Drink(40, 0, 0, 140, 0), voidValue: 100, stackSize: MediumStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("venus", 1600, 2));
        
        // Drinks go through Drink and have no consume entry. Beer heals 20 with an eat time of 140
        // and well-fed tier 0.
        CreateItem("food:beer", "Beer", "beer",
            Drink(20, 0, 0, 140, 0), voidValue: 50, stackSize: MediumStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("venus", 40f));
        
        // The only drink with a consume entry, which uses an aura override and no amount. It is
        // also the only drink flagged as a food ingredient.
        CreateItem("food:wine", "Wine", "wine",
            Drink(25, 0, 0, 140, 0), ConsumeBuff(auraOverride: "citizen_aura:wine:0"), voidValue: 100, stackSize: MediumStack, minTier: 2,
            flags: FOOD_INGR,
            worshipData: Veneration("venus", 200f, 1f));

        // Piracium heals 50 instantly and has a Veneration value of 0 at materialTier 3.
        CreateItem("food:piracium", "Piracium", "piracium",
            Drink(50, 0, 0, 140, 0), voidValue: 250, stackSize: MediumStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("venus", 0f, 3f));
        
        // The only drink with a slow heal: 70 instant plus 40 over 5.
        CreateItem("food:Nectar", "Nectar", "nectar",
            Drink(70, 40, 5, 140, 0), voidValue: 600, stackSize: MediumStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("venus", 0f, 4f));
        
        //Potions
        CreateItem("potion:orcus_blood", "Orcus Blood", "skullpotion_black",
            ConsumeInstant("aura:consumable:necrotic_resistance:minor", true), voidValue: 250, stackSize: MassiveStack, minTier: 2,
            flags: NONE,
            description: "A vile concoction brewed by cultists of Orcus to protect themselves against The Fallen hordes.",
            worshipData: Veneration("venus", 0f, 0.5f));
        
        // Like every ConsumeInstant item, this is single-use with a 0.5 cooldown and is cast
        // through "item:auras:drink".
        CreateItem("consumable:antidote", "Antidote", "white_vial",
            ConsumeInstant("aura:consumable:nature_resistance", true), voidValue: 150, stackSize: MassiveStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("diana", 35, 0.5f));
        
        // The aura id has no tier suffix, unlike the minor variant used for necrotic resistance.
        CreateItem("consumable:aloe_salve", "Aloe Salve", "green_jar",
            ConsumeInstant("aura:consumable:fire_resistance", true), voidValue: 250, stackSize: MassiveStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("diana", 480, 1));
        
        // This goes through the same drink path as the protective potions but applies the strong
        // poisoned aura.
        CreateItem("consumable:poison:major", "Major Poison", "potion:skull:green",
            ConsumeInstant("aura:general:strong_poisoned", true), voidValue: 150, stackSize: MassiveStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("diana", 200, 1));
        
        // The minor and major energy potions differ in their aura id, void value (150 against 600)
        // and minTier (2 against 3).
        CreateItem("consumable:energy:minor", "Energy Potion", "potion:cone:blue",
            ConsumeInstant("aura:consumable:energy_regen", true), voidValue: 150, stackSize: MassiveStack, minTier: 2,
            flags: NONE,
            worshipData: Veneration("venus", 40f));
        
        CreateItem("consumable:energy:major", "Major Energy Potion", "potion:square:blue",
            ConsumeInstant("aura:consumable:energy_regen_major", true), voidValue: 600, stackSize: MassiveStack, minTier: 3,
            flags: NONE,
            worshipData: Veneration("venus", 0f, 2f));
        
        // Rage and Mystic share void value 700, minTier 4 and a Veneration of 12000 at
        // materialTier 2.
        CreateItem("potion:rage", "Bottled Rage", "potion:skull:orange",
            ConsumeInstant("aura:consumable:rage", true), voidValue: 700, stackSize: MassiveStack, minTier: 4,
            flags: NONE,
            worshipData: Veneration("venus", 12000f, 2f));
        
        CreateItem("potion:mystic", "Mystic Potion", "potion:moon:purple",
            ConsumeInstant("aura:consumable:major_spellpower", true), voidValue: 700, stackSize: MassiveStack, minTier: 4,
            flags: NONE,
            worshipData: Veneration("venus", 12000f, 2f));
        
        // This applies the knockback resistance aura through the same single-use drink path.
        CreateItem("consumable:resin_bottle", "Bottle of Resin", "potion:vial:orange",
            ConsumeInstant("aura:consumable:resin_knockback_resist", true), voidValue: 500, stackSize: MassiveStack, minTier: 3,
            flags: NONE,
            worshipData: Veneration("diana", 170, 0.5f));
        
        // This has the highest void value among the instant potions at 2000.
        CreateItem("consumable:hot_spring_bottle", "Bottle of Hot Spring Water", "potion:bubbling:blue", 
            ConsumeInstant("aura:consumable:spring_water_regen", true), voidValue: 2000, stackSize: MassiveStack, minTier: 3,
            flags: NONE,
            worshipData: Veneration("venus", 6800f, 2),
            description: "Blessed by the Nitrodi nymphs, the hot springs have the capability to mend wounds.");
        
        // Applies the "do_not_generate_threat" aura, again through ConsumeInstant.
        CreateItem("consumable:venus_perfume", "Venus' Perfume", "potion:perfume_flask:purple",
            ConsumeInstant("aura:consumable:do_not_generate_threat", true), voidValue: 600, stackSize: MassiveStack, minTier: 3,
            flags: NONE,
            worshipData: Veneration("venus", 360f, 0.5f),
            description: "Used by Venus to avoid conflicts, this perfume is so strong and delightful that no foe dare raise arms.");
        
        //Health Potions

        CreateItem("potion:health:minor:0", "Minor Health Potion", "potion:cone:red",
             HealthPotion(35f, cd: -1), voidValue: 300, stackSize: MassiveStack, minTier: 1,
             flags: NONE,
             worshipData: Veneration("venus", 35, 0));

        // The pattern holds for every health potion tier. :0 uses the default cd with no slow
        // heal. :1 adds a slow heal and a cd. :2 doubles that slow heal with the same cd. Minor
        // goes 5 then 10 with cd 5.
        CreateItem("potion:health:minor:1", "Minor Health Potion+", "potion:cone:red",
             HealthPotion(35f, 5, 5), voidValue: 360, stackSize: MassiveStack, minTier: 1,
             flags: NONE,
             worshipData: Veneration("venus", 40, 0));

        // Slow heal 10 is twice the 5 of Minor+. The instant amount stays 35.
        CreateItem("potion:health:minor:2", "Minor Health Potion++", "potion:cone:red",
             HealthPotion(35f, 10, 5), voidValue: 420, stackSize: MassiveStack, minTier: 1,
             flags: NONE,
             worshipData: Veneration("venus", 100, 0));
        
        // Base tier: 55 instant, cd -1, minTier 2.
        CreateItem("potion:health:base:0", "Health Potion", "potion:round_small:red",
             HealthPotion(55f, cd: -1), voidValue: 1000, stackSize: MassiveStack, minTier: 2,
             flags: NONE,
             worshipData: Veneration("venus", 450, 1));

        // Base tier: slow heal 8, cd 4.
        CreateItem("potion:health:base:1", "Health Potion+", "potion:round_small:red",
             HealthPotion(55f, 8, 4), voidValue: 1200, stackSize: MassiveStack, minTier: 2,
             flags: NONE,
             worshipData: Veneration("venus", 480, 1));

        // Base tier: slow heal 16, cd 4.
        CreateItem("potion:health:base:2", "Health Potion++", "potion:round_small:red",
             HealthPotion(55f, 16, 4), voidValue: 1400, stackSize: MassiveStack, minTier: 2,
             flags: NONE,
             worshipData: Veneration("venus", 950, 1));
        
        // Major tier: 75 instant, minTier 3.
        CreateItem("potion:health:major:0", "Major Health Potion", "potion:round_big:red",
             HealthPotion(75f, cd: -1), voidValue: 1800, stackSize: MassiveStack, minTier: 3,
             flags: NONE,
             worshipData: Veneration("venus", 4200, 2));

        // Major tier: slow heal 12, cd 4.
        CreateItem("potion:health:major:1", "Major Health Potion+", "potion:round_big:red",
             HealthPotion(75f, 12, 4), voidValue: 2100, stackSize: MassiveStack, minTier: 3,
             flags: NONE,
             worshipData: Veneration("venus", 4400, 2));

        // Major tier: slow heal 24, cd 4.
        CreateItem("potion:health:major:2", "Major Health Potion++", "potion:round_big:red",
             HealthPotion(75f, 24, 4), voidValue: 2400, stackSize: MassiveStack, minTier: 3,
             flags: NONE,
             worshipData: Veneration("venus", 9100, 2));
        
        // Superior tier: 100 instant, minTier 4. Veneration value is 0 at materialTier 3 for all
        // three superior potions.
        CreateItem("potion:health:superior:0", "Superior Health Potion", "potion:square:red",
             HealthPotion(100f, cd: -1), voidValue: 3000, stackSize: MassiveStack, minTier: 4,
             flags: NONE,
             worshipData: Veneration("venus", 0, 3));

        // Superior tier: slow heal 16, cd 4.
        CreateItem("potion:health:superior:1", "Superior Health Potion+", "potion:square:red",
             HealthPotion(100f, 16, 4), voidValue: 3600, stackSize: MassiveStack, minTier: 4,
             flags: NONE,
             worshipData: Veneration("venus", 0, 3));

        // Superior tier: slow heal 32, cd 4.
        CreateItem("potion:health:superior:2", "Superior Health Potion++", "potion:square:red",
             HealthPotion(100f, 32, 4), voidValue: 4200, stackSize: MassiveStack, minTier: 4,
             flags: NONE,
             worshipData: Veneration("venus", 0, 3));
        
        // Supreme tier: 140 instant, minTier 5, materialTier 4.
        CreateItem("potion:health:supreme:0", "Supreme Health Potion", "potion:gold:red",
             HealthPotion(140f, cd: -1), voidValue: 6000, stackSize: MassiveStack, minTier: 5,
             flags: NONE,
             worshipData: Veneration("venus", 0, 4));

        // Supreme tier goes back to cd 5, the same as minor, with slow heal 20.
        CreateItem("potion:health:supreme:1", "Supreme Health Potion+", "potion:gold:red",
             HealthPotion(140f, 20, 5), voidValue: 7200, stackSize: MassiveStack, minTier: 5,
             flags: NONE,
             worshipData: Veneration("venus", 0, 4));

        // Supreme tier: slow heal 40, the largest among the health potions.
        CreateItem("potion:health:supreme:2", "Supreme Health Potion++", "potion:gold:red",
             HealthPotion(140f, 40, 5), voidValue: 8400, stackSize: MassiveStack, minTier: 5,
             flags: NONE,
             worshipData: Veneration("venus", 0, 4));
        
        //Dishes
        CreateItem("food:pasta", "Pasta", "pasta",
            Health(35, 0, 0, 160, 1),
            ConsumeBuff(10), voidValue: 40, stackSize: MediumStack, minTier: 1,
            flags: FOOD_MIN);       
        
        // The three pasta dishes share Health, consume and stack values. None passes worshipData,
        // so each gets null.
        CreateItem("food:pasta_carbonara", "Pasta Carbonara", "pasta_carbonara",
            Health(35, 0, 0, 160, 1),
            ConsumeBuff(10), voidValue: 40, stackSize: MediumStack, minTier: 1,
            flags: FOOD_MIN);       
        
        // Identical to the other pasta dishes apart from id, name and icon.
        CreateItem("food:pasta_bolognese", "Pasta Bolognese", "pasta_bolognese",
            Health(35, 0, 0, 160, 1),
            ConsumeBuff(10), voidValue: 40, stackSize: MediumStack, minTier: 1,
            flags: FOOD_MIN);   

        // From here on, ItemData is written out in full and appended directly, bypassing AddItem
        // and ctx. Each effigy is single-use with a 120 cooldown and casts "spell:reset_boss",
        // with the boss id given in ResetBossSpellArgs.
        items.Add(new ItemData {
            Id = "consumable:owl_effigy",
            Name = "Feathered Effigy",
            Icon = "guardian_effigy",
            Description = "The great owl has lost its connection to its master, leaving behind nothing but a feral, ravenous fury. For a beast consumed by such madness, there is only one cure.",
            MaxStackSize = SmallStack,
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:reset_boss",
                SpellTypeArgs = new ResetBossSpellArgs {
                    BossId = "boss:minervas_owl"
                }
            }
        });

        // Same shape as the owl effigy. Only the text fields, icon and BossId differ.
        items.Add(new ItemData {
            Id = "consumable:cyclops_effigy",
            Name = "Granite Effigy",
            Icon = "cyclops_effigy",
            Description = "Tasked with creating the walls of Rome, the Cyclops sought to achieve its goal by any means necessary. Banished to the underground for its recklessness, the task was completed.",
            MaxStackSize = SmallStack,
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:reset_boss",
                SpellTypeArgs = new ResetBossSpellArgs {
                    BossId = "boss:cyclops"
                }
            }
        });

        // Each war declaration has MaxStackSize 1, no Tradable entry, and worship for mars at
        // value 5. It casts "spell:start_raid", with the raid chosen by StartRaidSpellArgs.RaidId.
        items.Add(new ItemData {
            Id = "wardeclaration:fallen",
            Name = "Declaration of War - The Fallen",
            Icon = "war_declaration",
            Description = "The Fallen hordes began their march from the great city. Something terrible must have occured there.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:fallen:1"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // This reuses the war declaration shape with RaidId "raid:fallen:3".
        items.Add(new ItemData {
            Id = "wardeclaration:fallen:3",
            Name = "Declaration of War - The Burning Fallen",
            Icon = "war_declaration",
            Description = "Some Fallen are cursed to forever burn.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:fallen:3"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // RaidId "raid:satyr" is paired with the id suffix "satyr:desert". The RaidId is what
        // selects the raid.
        items.Add(new ItemData {
            Id = "wardeclaration:satyr:desert",
            Name = "Declaration of War - The Desert Satyrs",
            Icon = "war_declaration",
            Description = "Once contained within their own separate territories, the desert satyrs are growing bolder and expanding.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:satyr"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // This reuses the war declaration shape with RaidId "raid:gorgons".
        items.Add(new ItemData {
            Id = "wardeclaration:gorgons",
            Name = "Declaration of War - The Gorgons",
            Icon = "war_declaration",
            Description = "The gorgons are out for revenge for the murder of their sister.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:gorgons"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // The id is "satyr:forest" but the RaidId is "raid:grey_satyr". Each string is used as
        // written.
        items.Add(new ItemData {
            Id = "wardeclaration:satyr:forest",
            Name = "Declaration of War - The Grey Satyrs",
            Icon = "war_declaration",
            Description = "We were not aware of the Forest Satyrs until it was too late. Their terrible grip around our lands must cease.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:grey_satyr"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // This reuses the war declaration shape with RaidId "raid:potmen".
        items.Add(new ItemData {
            Id = "wardeclaration:potmen",
            Name = "Declaration of War - The Potmen",
            Icon = "war_declaration",
            Description = "We do not know from whence they came, but their constant theft of our resources must come to an end.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:potmen"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });
        
        // This reuses the war declaration shape with RaidId "raid:rats".
        items.Add(new ItemData {
            Id = "wardeclaration:rats",
            Name = "Declaration of War - The Rats",
            Icon = "war_declaration",
            Description = "Something stirs below ground. Vermin the size of carts are surfacing and are threatening the very food supplies of our towns. They must be destroyed.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:rats"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });

        // The last war declaration, with RaidId "raid:cyclopelli".
        items.Add(new ItemData {
            Id = "wardeclaration:cyclopelli",
            Name = "Declaration of War - The Cyclopelli",
            Icon = "war_declaration",
            Description = "The Cyclopelli kept working, undisturbed by the fall of Rome. Now their hammer falls on you.",
            MaxStackSize = 1,
            Tier = 1,
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 120f,
                SpellId = "spell:start_raid",
                SpellTypeArgs = new StartRaidSpellArgs() {
                    RaidId = "raid:cyclopelli"
                }
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mars",
                Value = 5f
            }
        });

        // There are no SpellTypeArgs, so the spell id alone decides the effect. Worship sets
        // WorshipTier 1 but leaves Value at its default.
        items.Add(new ItemData {
            Id = "consumable:travelers_coin",
            Name = "Traveler's Coin",
            Icon = "sell",
            MaxStackSize = MassiveStack,
            Tier = 1,
            Tradable = new TradableItem {
                Price = 200
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "mercury",
                WorshipTier = 1
            },
            Usable = new UsableItem {
                SpellId = "item:teleport_home:start",
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 30f
            }
        });

        // This is the only item here that sets Flags explicitly, to NoFlags. Its 0 cooldown is
        // passed with a ScriptedSpellArgs script name.
        items.Add(new ItemData {
            Id = "consumable:firescale_satchel",
            Name = "Firescale Satchel",
            Icon = "satchel",
            MaxStackSize = 1,
            Tier = 3,
            Flags = ItemFlag.NoFlags,
            Tradable = new TradableItem {
                Price = 115
            },
            Worship = new ItemWorshipData {
                AssociatedGodId = "diana",
                WorshipTier = 2,
                Value = 6400f
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 0f,
                SpellId = "item:bag-space-increase-lvl1",
                SpellTypeArgs = new ScriptedSpellArgs() {
                    Script = "player-bag-space-increase-lvl1",
                }
            }
        });

        // Duration is written as 20f * 60f, which evaluates to 1200. Radius is 1600, and the
        // weather chosen is "rainy".
        items.Add(new ItemData {
            Id = "consumable:suculae_trace",
            Name = "Trace of Suculae",
            Icon = "suculae_trace",
            Description = "A trace of the nymphs of rain, turned to stars by Jupiter.",
            MaxStackSize = SmallStack,
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 60f,
                SpellId = "spell:start-weather",
                SpellTypeArgs = new WeatherSpellArgs {
                    WeatherId = "rainy",
                    Duration = 20f * 60f,
                    Radius = 1600
                }
            }
        });

        // Single-use, with a 5 cooldown and no spell args. Only the summon spell id differs from
        // the ash tablet.
        items.Add(new ItemData {
            Id = "consumable:clay_tablet",
            Name = "Ancient Clay Tablet",
            Description = "The origins of the Potmen are unknown, and so are their apparent attraction to resources.",
            Icon = "clay_tablet",
            MaxStackSize = MassiveStack,
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 5f,
                SpellId = "item:summon_potman"
            }
        });
        
        // Same shape as the clay tablet, but casting "item:summon_ashman".
        items.Add(new ItemData {
            Id = "consumable:ash_tablet",
            Name = "Ash-covered Tablet",
            Description = "The aggressive siblings to the potmen seem bent on destruction. What could have caused their ire?",
            Icon = "ashen_tablet",
            MaxStackSize = MassiveStack,
            Tier = 3,
            Tradable = new TradableItem {
                Price = 600
            },
            Usable = new UsableItem {
                Type = UsableItem.UsableType.Special,
                UsesMax = 1,
                Cooldown = 5f,
                SpellId = "item:summon_ashman"
            }
        });
    }
}
