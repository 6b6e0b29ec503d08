/*
 * Builds the server's drop tables as a list of ServerDropTableData. Each one comes from the
 * private DropTable helper, which takes a name and spawn entries that DropTableSystem converts.
 * Entries come from helpers that take an item id (Item, Slotted) or another table's name
 * (Droptable, DroptableSlotted), and the slotted forms also carry a slot number. Tables link only
 * through those name strings, so a table can name one built further down, and renaming a table
 * means updating every string that points at it. The affix dictionaries feed the trinket entries,
 * and the final return list decides which tables leave the method.
 */
using Shared;
using Shared.Models.Auras;
using Shared.Models.DropTables;

namespace ObteRa.Data.ServerDataSetups{
    public partial class ServerDataSetup{
        

        /// <summary>
        /// Builds one named table. The entries are copied into a new list, so later changes to the
        /// caller's list do not reach the table.
        /// </summary>
        private static ServerDropTableData DropTable(string name,List<DropTableItemSpawnModel> items){
            // A new object per call, so no two returned tables share an instance, even when their
            // entries nearly match, as plains:supplies and forest:supplies do.
            ServerDropTableData data = new();

            // This Id is the string that other entries pass to Droptable and DroptableSlotted.
            data.Id = name;
            // The DropTableModel only carries the list into DropTableSystem.FromDropTableModel.
            // The data object keeps the converted table, not the model.
            data.DropTable = DropTableSystem.FromDropTableModel(new DropTableModel { DropTableItemSpawns = new(items) });

            return data;
        }
        // Creates drop tables
        public List<ServerDropTableData> SetupServerDropTables(){
            // Affix pools per quality tier, keyed by ItemAuraTier. Some tiers map to null rather
            // than to an empty list, so any code that reads these dictionaries gets null for those
            // tiers. Only trinketAffixes is passed to entries in this method; the armor, melee and
            // ranged dictionaries are built here but not referenced below.
            Dictionary<ItemAuraTier, List<string>> defaultAffixes = new(){
                { ItemAuraTier.Damaged, ["item_aura:armor:damaged"] },
                { ItemAuraTier.Weak, ["item_aura:armor:weak"] },
                { ItemAuraTier.Tier2, ["item_aura:armor:weak"] },
                { ItemAuraTier.Tier3, null },
                { ItemAuraTier.Superior, ["item_aura:armor:pristine", "item_aura:armor:bulwark", "item_aura:armor:hardened"] },
                { ItemAuraTier.Maximum, ["item_aura:armor:pristine", "item_aura:armor:bulwark", "item_aura:armor:hardened"] }
            };
            // The literal "none" is stored as an ordinary pool entry beside real aura ids, so it
            // counts toward the pool's size. The Weak pool here has three entries, one of them
            // "none".
            Dictionary<ItemAuraTier, List<string>> meleeAffixes = new(){
                { ItemAuraTier.Damaged, ["item_aura:melee:damaged", "item_aura:melee:rusted"] },
                { ItemAuraTier.Weak, ["item_aura:melee:rusted", "item_aura:melee:blunt", "none"] },
                { ItemAuraTier.Tier2, null },
                { ItemAuraTier.Tier3, null },
                { ItemAuraTier.Superior, ["item_aura:melee:sharpened", "item_aura:melee:swift", "item_aura:melee:precise", "item_aura:melee:reaching", "item_aura:melee:forceful"] },
                { ItemAuraTier.Maximum, ["item_aura:melee:sharpened", "item_aura:melee:swift", "item_aura:melee:precise", "item_aura:melee:reaching", "item_aura:melee:forceful"] }
            };
            // The Tier2 ranged pool holds "none" as one of its two entries.
            Dictionary<ItemAuraTier, List<string>> rangedAffixes = new(){
                { ItemAuraTier.Damaged, ["item_aura:ranged:rotted"] },
                { ItemAuraTier.Weak, ["item_aura:ranged:weak"] },
                { ItemAuraTier.Tier2, ["item_aura:ranged:weak", "none"] },
                { ItemAuraTier.Tier3, null },
                { ItemAuraTier.Superior, ["item_aura:ranged:sharpened", "item_aura:ranged:swift", "item_aura:ranged:forceful"] },
                { ItemAuraTier.Maximum, ["item_aura:ranged:sharpened", "item_aura:ranged:swift", "item_aura:ranged:forceful"] }
            };
            // Trinket pools cover four tiers only. Damaged and Weak have no key at all, which is
            // not the same as a key mapped to null, so any lookup for those tiers must tolerate a
            // missing key. Tier2 and Tier3 share one list of 13 ids, and Superior and Maximum
            // share another list of 13 ids.
            Dictionary<ItemAuraTier, List<string>> trinketAffixes = new(){
                { ItemAuraTier.Tier2, ["item_aura:trinket:angry", "item_aura:trinket:pointy", "item_aura:trinket:blessed", "item_aura:trinket:enduring", "item_aura:trinket:lively", "item_aura:trinket:hasty", "item_aura:trinket:hearty", "item_aura:trinket:guarding", "item_aura:trinket:protecting", "item_aura:trinket:lucky", "item_aura:trinket:exact", "item_aura:trinket:grasping", "item_aura:trinket:fast"] },
                { ItemAuraTier.Tier3, ["item_aura:trinket:angry", "item_aura:trinket:pointy", "item_aura:trinket:blessed", "item_aura:trinket:enduring", "item_aura:trinket:lively", "item_aura:trinket:hasty", "item_aura:trinket:hearty", "item_aura:trinket:guarding", "item_aura:trinket:protecting", "item_aura:trinket:lucky", "item_aura:trinket:exact", "item_aura:trinket:grasping", "item_aura:trinket:fast"] },
                { ItemAuraTier.Superior, ["item_aura:trinket:violent", "item_aura:trinket:piercing", "item_aura:trinket:sacred", "item_aura:trinket:surefooted", "item_aura:trinket:energetic", "item_aura:trinket:swift", "item_aura:trinket:resilient", "item_aura:trinket:defending", "item_aura:trinket:warding", "item_aura:trinket:precise", "item_aura:trinket:assassins", "item_aura:trinket:reaching", "item_aura:trinket:quick"] },
                { ItemAuraTier.Maximum, ["item_aura:trinket:violent", "item_aura:trinket:piercing", "item_aura:trinket:sacred", "item_aura:trinket:surefooted", "item_aura:trinket:energetic", "item_aura:trinket:swift", "item_aura:trinket:resilient", "item_aura:trinket:defending", "item_aura:trinket:warding", "item_aura:trinket:precise", "item_aura:trinket:assassins", "item_aura:trinket:reaching", "item_aura:trinket:quick"] }
            };

            // Slotted takes the slot number first and the chance second, then the quantity range.
            // ("material:wood_plank", 1, 100, 2, 4) is slot 1, chance 100, quantity 2 to 4.
            // Entries given only an id use the helper's defaults.
            ServerDropTableData startSuppliesTable = DropTable("start:supplies",
            [
                Slotted("placeable:bucket"),
                Slotted("placeable:campfire"),
                Slotted("material:wood_plank", 1, 100, 2, 4),
                Slotted("potion:health:minor:0", 1, 15, 1, 1)
            ]);

            // The three bread entries are separate rolls: one at 33 and two at 66, each for 2 to 4
            // bread. Merging them into one entry would change both the odds and the possible
            // totals.
            ServerDropTableData startPOITable = DropTable("start:poi",
            [
                Item("material:coal", 100, 1, 3),
                Item("ammo:flint:arrow", 66, 10, 15),
                Item("food:bread", 33, 2, 4),
                Item("food:bread", 66, 2, 4),
                Item("food:bread", 66, 2, 4)
            ]);

            // Every entry listed in slot 1 shares that slot, and the rare tools and trinkets sit
            // there at chance 1 next to the 100-chance planks. Changing one chance in the slot
            // shifts how often the others come up.
            ServerDropTableData plainsSuppliesTable = DropTable("plains:supplies",
            [
                Slotted("material:coal"),
                Slotted("food:bread", 1, 50, 1, 1),
                Slotted("food:apple", 1, 50, 3, 4),
                Slotted("material:wood_plank", 1, 100, 2, 4),
                Slotted("potion:health:minor:0", 1, 15, 1, 1),

                DroptableSlotted("worship:tier:0", 1, 5, 1, 1),

                Slotted("pickaxe:rusted", 1, 1, 1, 1),
                Slotted("axe:rusted", 1, 1, 1, 1),
                Slotted("trinket:cart_wheel", 1, 1, 1, 1, null, trinketAffixes),
                Slotted("misc:stone_heart", 1, 1, 1, 1)
            ]);

            // Each of the three slots holds exactly two entries at 50, so every slot totals 100.
            // The standalone entries include worship:tier:0 at 33 and money at 75 for 2 to 5.
            ServerDropTableData plainsPOITable = DropTable("plains:poi",
            [
                Item("consumable:energy:minor", 33, 1, 2),
                Item("food:apple", 50, 2, 4),
                Item("food:beer", 33, 1, 2),
                Item("food:bread", 33, 2, 3),
                Item("ammo:aqua:arrow", 20, 10, 15),
                Item("money", 75, 2, 5),
                Droptable("worship:tier:0", 33),
                DroptableSlotted("general:uncommon_items:0", 1, 50),
                Slotted("potion:health:minor:0", 1, 50, 1, 1),
                Slotted("material:leather", 2, 50, 1, 3),
                Slotted("material:wool", 2, 50, 1, 3),
                Slotted("material:coal", 3, 50, 2, 3),
                Slotted("material:wheat", 3, 50, 2, 4)
            ]);

            // The variable name and the table name differ here; other code finds tables only by
            // the string "plains:minor".
            ServerDropTableData plainsMajorTable = DropTable("plains:minor",
            [
                Item("consumable:energy:minor", 50, 1, 2),
                Item("food:apple", 50, 2, 4),
                Item("food:beer", 66, 1, 3),
                Item("food:bread", 33, 2, 3),
                Item("ammo:flint:arrow", 66, 15, 25),
                Item("food:globi", 20, 1, 1),
                Item("ammo:aqua:arrow", 20, 10, 15),
                Item("money", 75, 4, 9),
                Droptable("worship:tier:0", 50),
                Droptable("general:uncommon_items:0", 100),
                Item("potion:health:minor:0", 100, 1, 2),
                Slotted("material:leather", 2, 50, 2, 4),
                Slotted("material:wool", 2, 50, 2, 4),
                Slotted("material:coal", 3, 50, 3, 4),
                Slotted("material:wheat", 3, 50, 3, 5)
            ]);

            // The variable name and the table name differ here; other code finds tables only by
            // the string "plains:major".
            ServerDropTableData plainsMaxTable = DropTable("plains:major",
            [
                Droptable("general:rare_items:0", 100),
                Item("material:copper_bar", 100, 3, 4),
                Item("gem:amethyst", 100, 1, 2),
                Item("money", 100, 12, 18),
                Droptable("worship:tier:0", 100),
                Slotted("material:olive_oil", 1, 100, 1, 2),
                Slotted("material:garum", 1, 100, 1, 2)
            ]);

            // Same ten-entry layout and values as plains:supplies. Only the last two items differ:
            // the pinecone trinket and the pretty feather take the place of the cart wheel and the
            // stone heart. A change meant for both supplies tables has to be made in both lists.
            ServerDropTableData forestSuppliesTable = DropTable("forest:supplies",
            [
                Slotted("material:coal"),
                Slotted("food:bread", 1, 50, 1, 1),
                Slotted("food:apple", 1, 50, 3, 4),
                Slotted("material:wood_plank", 1, 100, 2, 4),
                Slotted("potion:health:minor:0", 1, 15, 1, 1),

                DroptableSlotted("worship:tier:0", 1, 5, 1, 1),

                Slotted("pickaxe:rusted", 1, 1, 1, 1),
                Slotted("axe:rusted", 1, 1, 1, 1),
                Slotted("trinket:pinecone", 1, 1, 1, 1, null, trinketAffixes),
                Slotted("misc:pretty_feather", 1, 1, 1, 1)
            ]);

            // Here beer and bread sit together in slot 3, at chances 66 and 33.
            ServerDropTableData forestPOITable = DropTable("forest:poi",
            [
                Item("consumable:energy:minor", 33, 1, 2),
                Item("food:apple", 50, 2, 4),
                Slotted("food:beer", 3, 66, 1, 2),
                Slotted("food:bread", 3, 33, 1, 2),
                Item("ammo:aqua:arrow", 20, 10, 15),
                Item("money", 75, 12, 20),
                Droptable("worship:tier:0", 40),
                DroptableSlotted("general:uncommon_items:0", 1, 50),
                Slotted("potion:health:minor:0", 1, 50, 1, 1),
                Slotted("material:leather", 2, 50, 2, 3),
                Slotted("material:wool", 2, 50, 2, 3)
            ]);

            // The variable name and the table name differ here; other code finds tables only by
            // the string "forest:minor".
            ServerDropTableData forestMajorTable = DropTable("forest:minor",
            [
                Item("consumable:energy:minor", 50, 1, 2),
                Item("food:apple", 50, 2, 4),
                Slotted("food:beer", 3, 66, 1, 3),
                Slotted("food:bread", 3, 33, 2, 3),
                Item("ammo:flint:arrow", 66, 15, 25),
                Item("food:globi", 20, 1, 1),
                Item("ammo:aqua:arrow", 20, 10, 15),
                Item("money", 75, 13, 24),
                Item("potion:health:minor:0", 75, 1, 2),
                Droptable("worship:tier:0", 55),
                Droptable("general:uncommon_items:0", 100),
                Slotted("material:leather", 2, 50, 1, 4),
                Slotted("material:wool", 2, 50, 1, 4),
                Slotted("material:copper_bar", 2, 20, 1, 3),
                Item("trinket:clay_face", 7, 1, 1, null, trinketAffixes)
            ]);

            // The variable name and the table name differ here; other code finds tables only by
            // the string "forest:major". The three armor_recipes tables referenced at 100 are
            // defined further down and are looked up by name.
            ServerDropTableData forestMaxTable = DropTable("forest:major",
            [
                Droptable("general:rare_items:0", 100),
                Item("material:copper_bar", 100, 4, 5),
                Slotted("gem:amethyst", 1, 70, 1, 3),
                Slotted("gem:sapphire", 1, 30, 1, 1),
                Slotted("material:olive_oil", 2, 100, 1, 2),
                Slotted("material:garum", 2, 100, 1, 2),
                Item("money", 100, 20, 35),
                Droptable("forest:armor_recipes:melee", 100),
                Droptable("forest:armor_recipes:caster", 100),
                Droptable("forest:armor_recipes:ranged", 100),
                Item("trinket:walking_stick", 10, 1, 1, null, trinketAffixes),
                Item("trinket:archers_gloves", 10, 1, 1, null, trinketAffixes)
            ]);

            // Every entry except the last is at 100, and worship:tier:1 is listed twice as two
            // separate entries. The waterskin is the only entry in slot 1, at 25, and takes
            // trinketAffixes.
            ServerDropTableData desertStart = DropTable("desert:start",
            [
                Item("material:meat_scorpion", 100, 3, 5),
                Item("food:wine", 100, 3, 4),
                Item("consumable:antidote", 100, 2, 3),
                Item("money", 100, 50, 90),
                Droptable("worship:tier:1", 100),
                Droptable("worship:tier:1", 100),
                Item("material:wood_plank", 100, 12, 17),
                Item("placeable:bucket", 100, 2, 2),
                Slotted("trinket:blessed_waterskin", 1, 25, 1, 1, null, trinketAffixes)
            ]);

            // Like the other supplies tables, slot 1 puts the common supplies next to the rare
            // trinkets at chance 1.
            ServerDropTableData desertSupplies = DropTable("desert:supplies",
            [
                Slotted("material:coal"),
                Slotted("material:wood_plank", 1, 100, 2, 4),
                Slotted("material:meat_scorpion", 1, 50, 1, 1),
                Slotted("food:wine", 1, 50, 1, 1),
                Slotted("potion:health:base:0", 1, 10, 1, 1),
                Slotted("consumable:antidote", 1, 10, 1, 1),
                DroptableSlotted("worship:tier:1", 1, 5, 1, 1),
                Slotted("trinket:dino_tooth", 1, 1, 1, 1, null, trinketAffixes),
                Slotted("misc:desert_rose", 1, 1, 1, 1),
                Slotted("trinket:horseshoe_crab", 1, 1, 1, 1, null, trinketAffixes),
                Slotted("trinket:ivory_charm", 1, 1, 1, 1, null, trinketAffixes)
            ]);

            // The cured_hide chance of 160 is higher than the 100 used elsewhere for a sure drop.
            // How a value over 100 is read depends on the slot and roll logic, which is not part
            // of this file.
            ServerDropTableData desertPOITable = DropTable("desert:poi", 
            [
                Item("consumable:energy:minor", 33, 1, 1),
                Item("consumable:antidote", 55, 1, 2),
                Item("ammo:fire:arrow", 20, 10, 15),
                Item("ammo:copper:arrow", 50, 10, 15),
                Droptable("worship:tier:1", 33),
                Item("money", 100, 12, 33),
                DroptableSlotted("general:uncommon_items:1", 1, 50, 1, 1),
                Slotted("potion:health:base:0", 1, 50, 1, 1),
                Slotted("material:cured_hide", 2, 160, 1, 2),
                Slotted("material:chitin", 2, 30, 1, 2),
                Slotted("material:linen", 2, 40, 1, 1)
            ]);

            // Slot 2 totals 190 here: cured_hide 110, chitin 30 and linen 50. cured_hide again
            // goes past 100, as in desert:poi. desert:major names this table, and boss:pyzifax
            // names desert:major, so edits here reach both of them.
            ServerDropTableData desertMinorTable = DropTable("desert:minor",
            [
                Item("consumable:energy:minor", 33, 1, 2),
                Item("consumable:antidote", 60, 1, 2),
                Item("ammo:fire:arrow", 20, 10, 15),
                Item("food:isicia_marina", 20, 1, 1),
                Item("food:wine", 50, 1, 2),
                Item("material:copper_bar", 50, 2, 3),
                Droptable("worship:tier:1", 40),
                Item("money", 100, 28, 38),
                Droptable("general:uncommon_items:1", 100),
                Item("potion:health:base:0", 100, 1, 2),
                Slotted("material:cured_hide", 2, 110, 2, 3),
                Slotted("material:chitin", 2, 30, 1, 3),
                Slotted("material:linen", 2, 50, 1, 3)
            ]);

            // The last entry rolls the whole "desert:minor" table through Droptable with only a
            // name, so any change to desert:minor also changes this table.
            ServerDropTableData desertMajorTable = DropTable("desert:major",
            [
                Droptable("general:rare_items:1", 100),
                Item("material:tin_bar", 100, 2, 4),
                Item("money", 100, 40, 80),
                Item("money:1", 100, 1, 3),
                Item("food:wine", 30, 1, 1),
                Droptable("desert:minor")
            ]);

            // The variable name and the table name differ here; other code finds tables only by
            // the string "volcanic:supplies".
            ServerDropTableData volcanicStart = DropTable("volcanic:supplies",
            [
                Slotted("material:wood_plank", 1, 100, 2, 4),
                Slotted("material:cured_hide", 1, 66, 1, 2),
                Slotted("material:meat_salamander", 1, 30, 1, 1),
                Slotted("food:mead", 1, 50, 1, 1),
                Slotted("potion:health:major:0", 1, 10, 1, 1),
                Slotted("consumable:aloe_salve", 1, 10, 1, 1),
                Slotted("material:ember_cloth", 1, 25, 1, 1),
                DroptableSlotted("worship:tier:2", 1, 5, 1, 1),
                Slotted("trinket:strange_machinery", 1, 1, 1, 1, null, trinketAffixes),
                Slotted("material:iron_bar", 1, 1, 1, 1),
                Slotted("misc:old_phoenix_feather", 1, 1, 1, 1),
                Slotted("trinket:smoldering_ring", 1, 1, 1, 1, null, trinketAffixes)
            ]);

            // "(empty)" is an item id like any other and shares slot 2 with a chance of 300,
            // against 70 and 30 for the two real materials.
            ServerDropTableData volcanicCrater = DropTable("volcanic_edge:poi",
            [
                DroptableSlotted("general:uncommon_items:2", 1, 30),
                Slotted("potion:health:base:0", 1, 70, 1, 1),
                Slotted("material:firescale", 2, 70, 1, 2),
                Slotted("material:ember_cloth", 2, 30, 1, 2),
                Slotted("(empty)", 2, 300, 1, 1),
                Slotted("consumable:aloe_salve", 3, 45, 1, 1),
                Slotted("material:research_paper", 3, 55, 2, 3),
                Droptable("worship:tier:2", 20),
                Item("material:ember_orchid", 33, 1, 1),
                Item("money:1", 33, 1, 3),
                Item("money", 75, 40, 60)
            ]);

            // Five numbered slots, each with two entries. Their totals are 100 (45 + 55), 100 (75
            // + 25), 86 (66 + 20), 99 (66 + 33) and 99 (33 + 66), so not every pair adds up to
            // 100.
            ServerDropTableData volcanicEdge = DropTable("volcanic_edge:minor",
            [
                DroptableSlotted("general:uncommon_items:2", 1, 45),
                Slotted("material:iron_bar", 1, 55, 1, 1),
                Slotted("potion:health:major:0", 2, 75, 1, 2),
                Slotted("consumable:energy:minor", 2, 25, 1, 1),
                Slotted("food:mead", 3, 66, 1, 2),
                Slotted("food:patina_de_malis", 3, 20, 1, 1),
                Slotted("ammo:bronze:arrow", 4, 66, 12, 25),
                Slotted("ammo:iron:arrow", 4, 33, 14, 20),
                Slotted("consumable:aloe_salve", 5, 33, 1, 1),
                Slotted("material:research_paper", 5, 66, 3, 5),
                Item("money:1", 100, 2, 3),
                Item("money", 100, 20, 80)
            ]);

            // "general:uncommon_items:2" is rolled twice, once at 20 and once at 100.
            ServerDropTableData volcanicCraterCore = DropTable("volcanic_edge:major",
            [
                Droptable("general:uncommon_items:2", 20),
                Droptable("general:uncommon_items:2", 100),
                Slotted("potion:health:major:0", 1, 75, 2, 2),
                Slotted("consumable:energy:major", 1, 25, 1, 2),
                Item("material:iron_bar", 100, 2, 4),
                Item("material:research_paper", 100, 4, 7),
                Item("money:1", 100, 3, 4),
                Item("money", 100, 12, 99)
            ]);

            // Droptable here has no chance argument and relies on the helper's default.
            ServerDropTableData volcanicPOI = DropTable("volcanic:poi",
            [
                Droptable("general:uncommon_items:2"),
                Slotted("material:firescale", 2, 70, 1, 2),
                Slotted("material:ember_cloth", 2, 30, 1, 2),
                Slotted("consumable:aloe_salve", 3, 25, 1, 1),
                Slotted("material:research_paper", 3, 75, 2, 4),
                Droptable("worship:tier:2", 66),
                Item("material:ember_orchid", 15, 1, 1),
                Item("money:1", 55, 1, 3),
                Item("money", 90, 40, 60)
            ]);

            // Holds the potion, food, arrow and salve pairs of volcanic_edge:minor one slot number
            // lower, with energy:major in place of energy:minor. The bronze and iron arrow values
            // are swapped: 33 and 66 here, 66 and 33 there. iron_bar moves out of the slots into a
            // standalone entry at 25.
            ServerDropTableData volcanicMinor = DropTable("volcanic:minor",
            [
                Droptable("general:uncommon_items:2"),
                Item("material:iron_bar", 25, 2, 3),
                Slotted("potion:health:major:0", 1, 75, 1, 2),
                Slotted("consumable:energy:major", 1, 25, 1, 1),
                Slotted("food:mead", 2, 60, 2, 3),
                Slotted("food:patina_de_malis", 2, 20, 1, 1),
                Slotted("ammo:bronze:arrow", 3, 33, 12, 25),
                Slotted("ammo:iron:arrow", 3, 66, 14, 20),
                Slotted("consumable:aloe_salve", 4, 33, 1, 1),
                Slotted("material:research_paper", 4, 66, 4, 6),
                Item("money:1", 100, 2, 3),
                Item("money", 100, 20, 80)
            ]);

            // The epic table is rolled at chance 1, and "general:rare_items:2" can reach
            // "general:epic_items:2" on its own roll as well.
            ServerDropTableData volcanicMajor = DropTable("volcanic:major",
            [
                Droptable("general:epic_items:2", 1),
                Droptable("general:rare_items:2"),
                Droptable("general:uncommon_items:2", 25),
                Slotted("potion:health:major:0", 1, 75, 2, 3),
                Slotted("consumable:energy:major", 1, 25, 2, 2),
                Item("food:patina_de_malis", 30, 1, 1),
                Item("material:iron_bar", 100, 3, 5),
                Item("material:research_paper", 100, 4, 7),
                Item("money:1", 100, 4, 6),
                Item("money", 100, 12, 99)
            ]);

            // This table's only entry is "dev:warning_item".
            ServerDropTableData ghostTownSupplies = DropTable("ghost_town:supplies",
            [
                Item("dev:warning_item", 100)
            ]);

            // Trinket-only Item overload with no quantity: chance, then null for the fixed aura,
            // then the pools.
            ServerDropTableData druidGrove = DropTable("dungeon:druid_grove",
            [
                Item("trinket:wicker_man", 100, null, trinketAffixes),
                Item("weapon:druid:scroll", 100)
            ]);

            // A single bearserker cloak recipe at 100. The bearserker head, legs and chest recipes
            // come only from forest:armor_recipes:melee.
            ServerDropTableData paths = DropTable("dungeon:path_of_strife",
            [
                Item("recipe:bearserker:cloak", 100)
            ]);

            // The velites quiver at 100 with no quantity given. The velites armor recipes are in
            // forest:armor_recipes:ranged.
            ServerDropTableData satyrFortress = DropTable("dungeon:gray_satyr_stronghold",
            [
                Item("weapon:velites:quiver", 100)
            ]);

            // A table with no entries. It is still registered so the name
            // "dungeon:hidden_chambers" resolves.
            ServerDropTableData hiddenChambers = DropTable("dungeon:hidden_chambers",
            []);

            // One trinket in the shape most dungeon tables below share: chance 100, null fixed
            // aura, trinketAffixes as the pools. Lookups use "dungeon:altar_of_orcus", not the
            // variable name.
            ServerDropTableData DIAltar = DropTable("dungeon:altar_of_orcus",
            [
                Item("trinket:orcus_idol", 100, null, trinketAffixes)
            ]);

            // The variable is forgottenCrypt but the table name is "dungeon:large_crypt". The
            // sinew bowstring appears nowhere else in this method.
            ServerDropTableData forgottenCrypt = DropTable("dungeon:large_crypt",
            [
                Item("trinket:sinew_bowstring", 100, null, trinketAffixes)
            ]);

            // trinket:fascinus is listed only here, with the usual 100 and trinketAffixes.
            ServerDropTableData desertCrypt = DropTable("dungeon:desert_crypt",
            [
                Item("trinket:fascinus", 100, null, trinketAffixes)
            ]);

            // Two entries at 100. The schematic trinket takes trinketAffixes, while the bow gets
            // no aura arguments at all.
            ServerDropTableData fortifiedCrypt = DropTable("dungeon:fortified_crypt",
            [
                Item("trinket:mechanicus_schematic", 100, null, trinketAffixes),
                Item("weapon:scorpio:bow", 100)
            ]);

            // The cornucopia trinket is listed only here.
            ServerDropTableData hiddenLagoon = DropTable("dungeon:hidden_lagoon",
            [
                Item("trinket:cornucopia", 100, null, trinketAffixes)
            ]);

            // trinket:giants_gloves is also in slot 1 of general:rare_items:2, so this dungeon
            // table is not its only source.
            ServerDropTableData theMaw = DropTable("dungeon:the_maw",
            [
                Item("trinket:giants_gloves", 100, null, trinketAffixes)
            ]);

            // The hook is given no aura arguments, and onager armor recipes are in
            // desert:armor_recipes.
            ServerDropTableData fallenBarracks = DropTable("dungeon:fallen_barracks",
            [
                Item("weapon:onager:hook", 100)
            ]);

            // trinket:mirror also sits in slot 1 of general:uncommon_items:1, where it takes
            // trinketAffixes as well.
            ServerDropTableData medusasLair = DropTable("dungeon:medusas_lair",
            [
                Item("trinket:mirror", 100, null, trinketAffixes)
            ]);

            // trinket:abacus is listed only here.
            ServerDropTableData mechanicusFoundry = DropTable("dungeon:mechanicus_foundry",
            [
                Item("trinket:abacus", 100, null, trinketAffixes)
            ]);

            // trinket:cinder_leaf also comes from expertise:lumberyard:volcano at
            // infrequentChance.
            ServerDropTableData overrunMine = DropTable("dungeon:overrun_mineshaft",
            [
                Item("trinket:cinder_leaf", 100, null, trinketAffixes)
            ]);

            // The incense box trinket is listed only here.
            ServerDropTableData moltenCrypt = DropTable("dungeon:molten_crypt",
            [
                Item("trinket:incense_box", 100, null, trinketAffixes)
            ]);

            // trinket:community_symbol is listed only here.
            ServerDropTableData ashenCrypt = DropTable("dungeon:ashen_crypt", 
            [
                Item("trinket:community_symbol", 100, null, trinketAffixes)
            ]);

            // The variable is forgottenMachinery, matching the "dungeon:forgotten_machinery" name.
            ServerDropTableData forgottenMachinery = DropTable("dungeon:forgotten_machinery",
            [
                Item("trinket:grandiose_plans", 100, null, trinketAffixes)
            ]);

            // The variable is volcanicLair and the table name is "dungeon:volcanic_lair"; its
            // cloak trinket is listed only here.
            ServerDropTableData volcanicLair = DropTable("dungeon:volcanic_lair",
            [
                Item("trinket:cloak_of_protection", 100, null, trinketAffixes)
            ]);

            // Armor recipes
            ServerDropTableData rangedRecipes = DropTable("forest:armor_recipes:ranged",
            new List<DropTableItemSpawnModel> {
                Slotted("recipe:velites:head", 1, 100),
                Slotted("recipe:velites:legs", 1, 100),
                Slotted("recipe:velites:chest",1, 100) });
            
            // Same three-piece pattern as the ranged list: head, legs and chest all in slot 1 at
            // 100, so the slot totals 300. These three recipe tables pass an explicit new List
            // instead of a collection expression, and DropTable copies both forms the same way.
            ServerDropTableData meleeRecipes = DropTable("forest:armor_recipes:melee",
            new List<DropTableItemSpawnModel> {
                Slotted("recipe:bearserker:head", 1, 100),
                Slotted("recipe:bearserker:legs", 1, 100),
                Slotted("recipe:bearserker:chest",1, 100) });

            // forest:major names this table at 100, next to the melee and ranged recipe tables.
            ServerDropTableData casterRecipes = DropTable("forest:armor_recipes:caster",
            new List<DropTableItemSpawnModel> {
                Slotted("recipe:druid:head", 1, 100),
                Slotted("recipe:druid:legs", 1, 100),
                Slotted("recipe:druid:chest",1, 100) });

            // Nine recipes from three sets, all in slot 1 at 100, so the slot totals 900. The
            // pieces here run head, chest, legs, while the forest recipe tables run head, legs,
            // chest.
            ServerDropTableData desertRecipes = DropTable("desert:armor_recipes",
            [
                Slotted("recipe:scorpio:head", 1, 100),
                Slotted("recipe:scorpio:chest", 1, 100),
                Slotted("recipe:scorpio:legs", 1, 100),
                Slotted("recipe:mirage:head", 1, 100),
                Slotted("recipe:mirage:chest", 1, 100),
                Slotted("recipe:mirage:legs", 1, 100),
                Slotted("recipe:onager:head", 1, 100),
                Slotted("recipe:onager:chest", 1, 100),
                Slotted("recipe:onager:legs", 1, 100)
            ]);

            // Same layout as desert:armor_recipes: three sets of three pieces in slot 1 at 100, so
            // the slot totals 900.
            ServerDropTableData volcanicRecipes = DropTable("volcanic:armor_recipes",
            [
                Slotted("recipe:basalt:head", 1, 100),
                Slotted("recipe:basalt:chest", 1, 100),
                Slotted("recipe:basalt:legs", 1, 100),
                Slotted("recipe:pyroclast:head", 1, 100),
                Slotted("recipe:pyroclast:chest", 1, 100),
                Slotted("recipe:pyroclast:legs", 1, 100),
                Slotted("recipe:crystalline:head", 1, 100),
                Slotted("recipe:crystalline:chest", 1, 100),
                Slotted("recipe:crystalline:legs", 1, 100)
            ]);

            // Minions

            ServerDropTableData satyr_minion = DropTable("enemy:satyr_barbarian", [
                Item("weapon:satyr:dagger", 3)
            ]);

            // The pilum ammo is a separate roll at 100 for 2 to 5 pilums.
            ServerDropTableData fallen_javelin = DropTable("enemy:fallen_javelin", [
                Item("weapon:fallen:quiver", 4),
                Item("ammo:flint:javelin", 100, 2, 5)
            ]);

            // Only a chance of 2 is given, so quantity comes from the helper's defaults.
            ServerDropTableData fallen_sword = DropTable("enemy:fallen_sword", [
                Item("weapon:fallen:sword", 2)
            ]);

            // The stinger spear at 5, with no quantity or aura arguments.
            ServerDropTableData scorpion = DropTable("enemy:scorpion", [
                Item("weapon:stinger:spear", 5)
            ]);

            // One scroll at 4, in the same single-entry form as the other minion tables.
            ServerDropTableData snake = DropTable("enemy:snake", [
                Item("weapon:snakeskin:scroll", 4)
            ]);

            // skeleton_warrior and skeleton_archer both use 5, each for its own weapon.
            ServerDropTableData skeleton_melee = DropTable("enemy:skeleton_warrior", [
                Item("weapon:skeleton:sword", 5)
            ]);
            
            // The bow counterpart of the skeleton warrior's sword, also at 5.
            ServerDropTableData skeleton_ranged = DropTable("enemy:skeleton_archer", [
                Item("weapon:skeleton:bow", 5)
            ]);

            // enemy:master_engineer lists the same hammer at 10, against 4 here.
            ServerDropTableData engineer = DropTable("enemy:engineer", [
                Item("weapon:cyclopelli:hammer", 4)
            ]);

            // cyclopelli_tools gets no affix pools here, while general:uncommon_items:2 lists the
            // same id with trinketAffixes.
            ServerDropTableData masterEngineer = DropTable("enemy:master_engineer", [
                Item("trinket:cyclopelli_tools", 20),
                Item("weapon:cyclopelli:hammer", 10)
            ]);

            // "enemy:phoenix" is a different table from "boss:phoenix". The cape gets no pools
            // here, but general:rare_items:2 gives it trinketAffixes.
            ServerDropTableData phoenix = DropTable("enemy:phoenix", [
                Item("trinket:phoenix_feather_cape", 10)
            ]);

            // trinket:elemental_core at 17 with no pools. general:uncommon_items:2 lists it with
            // trinketAffixes.
            ServerDropTableData fire_elemental = DropTable("enemy:fire_elemental", [
                Item("trinket:elemental_core", 17)
            ]);

            // The cape at 2, the same value as fallen_sword. general:uncommon_items:2 lists this
            // cape with trinketAffixes.
            ServerDropTableData burning_fallen = DropTable("enemy:burning_fallen", [
                Item("trinket:burning_fallen_cape", 2)
            ]);

            // The ashen sword at 6. ashen_archer below uses the same value for its bow.
            ServerDropTableData ashen_warrior = DropTable("enemy:ashen_warrior", [
                Item("weapon:ashen:sword", 6)
            ]);

            // Two separate entries, 6 for the bow and 3 for the bowstring. The bowstring gets
            // trinketAffixes only in general:uncommon_items:2.
            ServerDropTableData ashen_archer = DropTable("enemy:ashen_archer", [
                Item("weapon:ashen:bow", 6),
                Item("trinket:flaming_bowstring", 3)
            ]);

            // Bronze bars at 100 for 1 to 2 sit beside the shield at 13, so bronze comes with
            // every use of this table while the shield is a separate, lower value.
            ServerDropTableData lava_construct = DropTable("enemy:lava_construct", [
                Item("material:bronze_bar", 100, 1, 2),
                Item("weapon:construct:shield", 13)
            ]);

            // The three scroll-dropping magus tables each use 33.
            ServerDropTableData magus_minerva = DropTable("enemy:magus_minerva", [
                Item("weapon:magus_minerva:scroll", 33)
            ]);

            // Same 33 as the other magus tables, for the mars scroll.
            ServerDropTableData magus_mars = DropTable("enemy:magus_mars", [
                Item("weapon:magus_mars:scroll", 33)
            ]);

            // Same 33 as the other magus tables, for the ceres scroll.
            ServerDropTableData magus_ceres = DropTable("enemy:magus_ceres", [
                Item("weapon:magus_ceres:scroll", 33)
            ]);

            // This magus drops a cape trinket at 33 with no pools. general:rare_items:2 lists the
            // same cape with trinketAffixes.
            ServerDropTableData magus_vulcan = DropTable("enemy:magus_vulcan", [
                Item("trinket:magus_vulcan_cape", 33)
            ]);

            // Worship Chests
            
            ServerDropTableData worshipTier0 = DropTable("worship:tier:0",
            [
                Slotted("trinket:diana:worship:0", 1, 50),
                Slotted("trinket:mars:worship:0", 1, 100),
                Slotted("trinket:mercury:worship:0", 1, 250),
                Slotted("trinket:venus:worship:0", 1, 150),
                Slotted("trinket:vulcan:worship:0", 1, 25)
            ]);

            // Tier 1 lists four deities; there is no vulcan entry at this tier.
            ServerDropTableData worshipTier1 = DropTable("worship:tier:1",
            [
                Slotted("trinket:diana:worship:1", 1, 50),
                Slotted("trinket:mars:worship:1", 1, 100),
                Slotted("trinket:mercury:worship:1", 1, 250),
                Slotted("trinket:venus:worship:1", 1, 150)
            ]);

            // The list ends with a trailing comma, which is legal in a C# collection expression.
            ServerDropTableData worshipTier2 = DropTable("worship:tier:2",
            [
                Slotted("trinket:diana:worship:2", 1, 75),
                Slotted("trinket:mars:worship:2", 1, 75),
                Slotted("trinket:mercury:worship:2", 1, 200),
                Slotted("trinket:venus:worship:2", 1, 100),
                Slotted("trinket:vulcan:worship:2", 1, 50),
            ]);

            // Placeables

            ServerDropTableData veliteTrapTable = DropTable("velites_javelin_table", [
                Slotted("ammo:copper:javelin", 1, 100, 10, 15),
                Slotted("ammo:bronze:javelin", 1, 100, 10, 15)
            ]);

            // Miscellaneous
            
            ServerDropTableData barbequeDrop = DropTable("droptable:barbeque", [
                Slotted("food:meat_small", 1, 100),
                Slotted("food:meat_large", 10, 100),
                Slotted("food:meat_medium", 1, 40, 1, 2)
            ]);
            // Grapes appear twice in slot 1: one entry at 100 with the default quantity and one at
            // 60 for 2 to 5.
            ServerDropTableData feastTable = DropTable("droptable:feast_table", [
                Slotted("food:grape", 1, 100),
                Slotted("food:grape", 1, 60, 2, 5),
                Slotted("food:wine", 1, 120, 1, 2)
            ]);
            // Its first two grape entries match droptable:feast_table. The third slot-1 entry is
            // grape seeds at 40 for 1 to 4 instead of wine, so slot 1 totals 200 here against 280
            // at the feast table.
            ServerDropTableData grapevineDrop = DropTable("droptable:grapevine", [
                Slotted("food:grape", 1, 100),
                Slotted("food:grape", 1, 60, 2, 5),
                Slotted("seed:grape", 1, 40, 1, 4)
            ]);

            // One entry alone in slot 1, at 40, for 1 to 2 bronze bars.
            ServerDropTableData volcanicForge = DropTable("droptable:volcanic_forge", [Slotted("material:bronze_bar", 1, 40, 1, 2)]);
            // Slot 1 rolls the "armour:iron" table, the tutorial armor set defined just below, at
            // 100. The three iron_bar entries are separate rolls at 33 each.
            ServerDropTableData sulfurVent = DropTable("volcanic:sulfur_vent", [
                DroptableSlotted("armour:iron", 1, 100),
                Item("material:iron_bar", 33),
                Item("material:iron_bar", 33),
                Item("material:iron_bar", 33),
                Droptable("general:uncommon_items:2", 100)
            ]);
            // The variable is tutorial_axe_stump and the table is "droptable:axe_stump". The
            // Slotted call gives no quantity, so the helper's default applies.
            ServerDropTableData tutorial_axe_stump = DropTable("droptable:axe_stump", [
                Slotted("axe:rusted", 1, 100)
            ]);

            // Slotted's third argument is a fixed aura id here, so each piece drops as
            // "item_aura:armor:rusted".
            ServerDropTableData tutorial_chest = DropTable("armour:iron", [
                Slotted("armor:iron:head", 1, 100, "item_aura:armor:rusted"), 
                Slotted("armor:iron:chest", 1, 100, "item_aura:armor:rusted"), 
                Slotted("armor:iron:legs", 1, 100, "item_aura:armor:rusted")
            ]);

            // General Tables
            
            ServerDropTableData generalUncommon = DropTable("general:uncommon_items:0", [
                Slotted("trinket:brittonic_ring", 1, 100, null, trinketAffixes),
                Slotted("trinket:gold_leaf", 1, 100, null, trinketAffixes),
                Slotted("trinket:lucky_dice", 1, 100, null, trinketAffixes),
                Slotted("trinket:lobber_wristguard", 1, 100, null, trinketAffixes),
                Slotted("trinket:mercury:scales", 1, 100),
                Slotted("trinket:carved_antler", 1, 100, null, trinketAffixes),
                Slotted("trinket:birch_idol", 1, 100, null, trinketAffixes),
                Slotted("weapon:copper:sword", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:copper:bow", 1, 100, "item_aura:ranged:rotted"),
                Slotted("weapon:copper:spear", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:copper:hammer", 1, 100, "item_aura:melee:rusted")
            ]);

            // Six entries in slot 1 at 100, none with aura or pool arguments. plains:major and
            // forest:major both name this table at 100.
            ServerDropTableData generalRare = DropTable("general:rare_items:0", [
                Slotted("weapon:bronze:hook", 1, 100),
                Slotted("weapon:unique:basher", 1, 100),
                Slotted("weapon:diana:scroll", 1, 100),
                Slotted("armor:root_boots:legs", 1, 100),
                Slotted("consumable:venus_perfume", 1, 100),
                Slotted("weapon:velites:spear", 1, 100)
            ]);

            // Thirteen slot-1 entries at 100 (total 1300) plus the travelers coin on its own at 8.
            // Weapons get fixed auras, rusted for melee and rotted for ranged, while the trinkets
            // get trinketAffixes. desert:poi names this table in its slot 1 at 50, and
            // desert:minor names it at 100.
            ServerDropTableData generalUncommon1 = DropTable("general:uncommon_items:1", [
                Slotted("trinket:mirror", 1, 100, null, trinketAffixes),
                Slotted("trinket:crab_fossil", 1, 100, null, trinketAffixes),
                Slotted("trinket:ivory_charm", 1, 100, null, trinketAffixes),
                Slotted("trinket:dino_tooth", 1, 100, null, trinketAffixes),
                Slotted("trinket:potman_charm", 1, 100, null, trinketAffixes),
                Slotted("trinket:heatproof_sandals", 1, 100, null, trinketAffixes),
                Slotted("trinket:bracelet_of_rage", 1, 100, null, trinketAffixes),
                Slotted("trinket:broken_fibulae", 1, 100, null, trinketAffixes),
                Slotted("misc:desert_rose", 1, 100),
                Slotted("weapon:bronze:sword", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:bronze:bow", 1, 100, "item_aura:ranged:rotted"),
                Slotted("weapon:bronze:spear", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:bronze:hammer", 1, 100, "item_aura:melee:rusted"),
                Item("consumable:travelers_coin", 8, 1, 1)
            ]);

            // Six slot-1 entries at 100, and the travelers coin on its own at 25 against 8 in
            // general:uncommon_items:1. desert:major names this table at 100.
            ServerDropTableData generalRare1 = DropTable("general:rare_items:1", [
                Slotted("weapon:vulcan:scroll", 1, 100),
                Slotted("trinket:physicians_robe", 1, 100, null, trinketAffixes),
                Slotted("trinket:gardener_gloves", 1, 100, null, trinketAffixes),
                Slotted("trinket:lobster", 1, 100, null, trinketAffixes),
                Slotted("trinket:fools_gold", 1, 100, null, trinketAffixes),
                Slotted("weapon:assassin:scroll", 1, 100),
                Item("consumable:travelers_coin", 25, 1, 1)
            ]);

            // Fifteen slot-1 entries at 100 (total 1500) plus the coin at 11. It is the most-named
            // table in this method: volcanic_edge:poi, volcanic_edge:minor, volcanic_edge:major
            // (twice), volcanic:poi, volcanic:minor, volcanic:major and volcanic:sulfur_vent all
            // point at it, so a change here reaches all of them.
            ServerDropTableData generalUncommon2 = DropTable("general:uncommon_items:2", [
                Slotted("consumable:hot_spring_bottle", 1, 100),
                Slotted("weapon:iron:sword", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:iron:bow", 1, 100, "item_aura:ranged:rotted"),
                Slotted("weapon:iron:crossbow", 1, 100, "item_aura:ranged:rotted"),
                Slotted("weapon:iron:spear", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:iron:hammer", 1, 100, "item_aura:melee:rusted"),
                Slotted("weapon:iron:dagger", 1, 100, "item_aura:melee:rusted"),
                Slotted("trinket:obsidian_necklace", 1, 100, null, trinketAffixes),
                Slotted("trinket:obsidian_shards", 1, 100, null, trinketAffixes),
                Slotted("trinket:cyclopelli_tools", 1, 100, null, trinketAffixes),
                Slotted("trinket:flammable_oil", 1, 100, null, trinketAffixes),
                Slotted("trinket:elemental_core", 1, 100, null, trinketAffixes),
                Slotted("trinket:mechanicus_fibulae", 1, 100, null, trinketAffixes),
                Slotted("trinket:burning_fallen_cape", 1, 100, null, trinketAffixes),
                Slotted("trinket:flaming_bowstring", 1, 100, null, trinketAffixes),
                Item("consumable:travelers_coin", 11, 1, 1)
            ]);

            // This table can pull the epic table at chance 22 in slot 1, so it shares that slot
            // with the six items at 100.
            ServerDropTableData generalRare2 = DropTable("general:rare_items:2", [
                Slotted("trinket:blacksmiths_gloves", 1, 100, null, trinketAffixes),
                Slotted("trinket:giants_gloves", 1, 100, null, trinketAffixes),
                Slotted("trinket:phoenix_feather_cape", 1, 100, null, trinketAffixes),
                Slotted("trinket:magus_vulcan_cape", 1, 100, null, trinketAffixes),
                Slotted("weapon:lucky:hook", 1, 100),
                Slotted("weapon:unique:vulcans_fire_iron", 1, 100),
                DroptableSlotted("general:epic_items:2", 1, 22),
                Item("consumable:travelers_coin", 25, 1, 1)
            ]);

            // Reached two ways: volcanic:major names it at 1, and general:rare_items:2 names it in
            // slot 1 at 22. That slot totals 622 (six entries at 100 plus 22), so the epic table
            // holds 22 of those 622.
            ServerDropTableData generalEpic = DropTable("general:epic_items:2", [
                Slotted("trinket:pyromancers_ring", 1, 100, null, trinketAffixes),
                Slotted("armor:mercury_helmet:head", 1, 100),
                Slotted("potion:rage", 1, 100),
                Slotted("weapon:unique:victoria_bow", 1, 100)
            ]);

            // "general:legendary_items:3" is built and returned, but no entry in this method
            // refers to it.
            ServerDropTableData generalLegend = DropTable("general:legendary_items:3", [
                Slotted("weapon:unique:gladius_divinus", 1, 100)
            ]);

            // Trees

            ServerDropTableData fire_tree = DropTable("tree_fire", [
                Item("material:coal", 100, 2, 3)
            ]);

            // Bosses

            ServerDropTableData minerva = DropTable("boss:minervas_owl", [
                Item("material:owl_eye", 100),
                Item("material:guardians_feather", 100, 2, 3),
                Item("material:guardians_talon", 100),
                Item("material:guardians_talon", 43),
                Item("material:copper_bar", 100, 3, 5),
                Item("money", 100, 10, 70),
                Item("money:1", 100),
                Item("money:1", 62),
                Slotted("armor:feathered:chest", 1, 100),
                Slotted("armor:feathered:head", 1, 100),
                Slotted("armor:feathered:legs", 1, 100),
                Slotted("misc:pretty_feather", 2, 40),
                Slotted("ammo:poison:arrow", 2, 60, 12, 18)
            ]);

            // Uses ItemIds constants rather than literal strings, then rolls the whole
            // "desert:major" table on top.
            ServerDropTableData pyzifax = DropTable("boss:pyzifax", [
                Item(ItemIds.PyzifaxCape, 100),
                Item("schematic:logistics_tent:0", 100),
                Droptable("desert:major")
            ]);

            // Same shape as boss:minervas_owl: one material listed twice (nail at 100 and 33) and
            // a three-piece armor set in slot 1 totalling 300. Slot 2 totals 200 here: bronze 100,
            // linen 50 and chitin 50.
            ServerDropTableData cyclops = DropTable("boss:cyclops", [
                Item("material:cyclops_tooth", 100),
                Item("material:cyclops_shard", 100, 2, 3),
                Item("material:cyclops_nail", 100),
                Item("material:cyclops_nail", 33),
                Slotted("material:bronze_bar", 2, 100, 3, 6),
                Slotted("material:linen", 2, 50, 3, 6),
                Slotted("material:chitin", 2, 50, 3, 6),
                Item("money", 100, 25, 30),
                Item("money:1", 100, 6, 9),
                Item("consumable:travelers_coin", 100, 3, 4),
                Slotted("armor:tectonic:head", 1, 100),
                Slotted("armor:tectonic:chest", 1, 100),
                Slotted("armor:tectonic:legs", 1, 100)
            ]);

            // Two adds tables put "(empty)" in slot 1 with a large value: 300 here against five
            // entries at 100, and 7200 on the talos adds table against values of 100 to 200.
            ServerDropTableData cyclopsAdds = DropTable("boss:cyclops:adds", [
                Slotted("potion:health:minor:0", 1, 100),
                Slotted("potion:health:base:0", 1, 100),
                Slotted("consumable:energy:minor", 1, 100),
                Slotted("food:scorpion_meat", 1, 100),
                Slotted("consumable:antidote", 1, 100),
                Slotted("(empty)", 1, 300)
            ]);

            // quest:phoenix_ash is the only slot-1 entry, and the feather id comes from an ItemIds
            // constant. The whole volcanic:major table is named as well, and it in turn names
            // general:rare_items:2 and general:epic_items:2.
            ServerDropTableData phoenix_boss = DropTable("boss:phoenix", [
                Slotted("quest:phoenix_ash", 1, 100),
                Item(ItemIds.PhoenixFeather, 100),
                Droptable("volcanic:major")
            ]);

            // Item with only an id uses the helper's default chance and quantity. Talos bolt then
            // gets a second roll at 33.
            ServerDropTableData di_inferi = DropTable("boss:talos_prototype", [
                Item("material:talos_core"),
                Item("material:talos_plate", 100, 4, 6),
                Item("material:talos_bolt"),
                Item("material:talos_bolt", 33),
                Slotted("material:research_paper", 3, 100, 5, 8),
                Slotted("placeable:explosive_pot", 3, 40, 1, 2),
                Item("money:1", 100, 12, 18),
                Item("consumable:travelers_coin", 100, 3, 4)
            ]);

            // Slot 1 totals 7800. The five real items make up 600 of that, salamander jerky alone
            // 200, and "(empty)" the other 7200.
            ServerDropTableData diInferiAdds = DropTable("boss:talos:adds", [
                Slotted("potion:health:major:0", 1, 100),
                Slotted("consumable:energy:major", 1, 100),
                Slotted("food:phoenix_wing", 1, 100),
                Slotted("food:salamander_jerky", 1, 200),
                Slotted("consumable:aloe_salve", 1, 100),
                Slotted("(empty)", 1, 7200)
            ]);

            // The salve stands alone at 75 with no quantity given. Slot 2 is not used; slot 1
            // totals 225 (100 + 50 + 75) and slot 3 totals 224 (75 + 66 + 33 + 50).
            ServerDropTableData di_inferi_bonus = DropTable("boss:talos:bonus", [
                Item("consumable:aloe_salve", 75),
                Slotted("potion:health:base:0", 1, 100),
                Slotted("potion:health:major:0", 1, 50),
                Slotted("food:patina_de_malis", 1, 75),
                Slotted("gem:amethyst", 3, 75),
                Slotted("gem:sapphire", 3, 66),
                Slotted("gem:ruby", 3, 33),
                Slotted("ammo:explosive:arrow", 3, 50, 10, 15)
            ]);

            // The name "boss:di_inferi" differs from the talos table names above, and callers have
            // to use this exact string.
            ServerDropTableData di_inferi_minion = DropTable("boss:di_inferi", [
                Item("potion:health:minor:0")
            ]);

            // Raid
            ServerDropTableData raidTier0 = DropTable("droptable:raid:tier:0", [
                Slotted("trinket:mars:worship:0", 1, 100)
            ]);

            // Each raid tier holds one slot-1 entry, the mars worship trinket of that tier.
            // worship:tier:1 also lists this trinket at 100, out of a slot total of 550.
            ServerDropTableData raidTier1 = DropTable("droptable:raid:tier:1", [
                Slotted("trinket:mars:worship:1", 1, 100)
            ]);

            // The tier-2 mars trinket also sits in worship:tier:2 at 75, out of a slot total of
            // 500.
            ServerDropTableData raidTier2 = DropTable("droptable:raid:tier:2", [
                Slotted("trinket:mars:worship:2", 1, 100)
            ]);

            // Quarry Tables

            float rareChance = 80.0f;
            // The six values run 80, 40, 20, 10, 5 and 1, and each of the first five is half of
            // the one before. rareChance holds the largest of them.
            float uncommonChance = 40.0f;
            // commonChance is a quarter of rareChance: 20 against 80.
            float commonChance = 20.0f;
            // Every expertise table below shares these locals, so changing one value changes every
            // quarry, lumberyard and digger table at once.
            float infrequentChance = 10.0f;
            // rareEvent is half of infrequentChance: 5 against 10.
            float rareEvent = 5.0f;
            // epicEvent is the lowest shared value, 1, used for the last entries of most expertise
            // tables.
            float epicEvent = 1.0f;

            // Expertise tables use Item with a chance only, so each entry rolls on its own and
            // more than one can drop at once.
            ServerDropTableData quarryPlains = DropTable("expertise:quarry:plains", [
                Item("misc:rock_crystal", rareChance),
                Item("material:coal", uncommonChance),
                Item("material:copper_bar", uncommonChance),
                Item("gem:amethyst", commonChance),
                Item("misc:stone_heart", commonChance),
                Item("pickaxe:rusted", commonChance),
                Item("trinket:petrified_wood", infrequentChance, null, trinketAffixes),
                Item("gem:sapphire", rareEvent),
                Item("trinket:plutonic_idol", epicEvent, null, trinketAffixes)
            ]);

            // Eleven entries. plutonic_idol uses the literal 2, between rareEvent (5) and
            // epicEvent (1), instead of one of the shared locals. petrified_wood is at
            // commonChance here but at infrequentChance in the plains quarry.
            ServerDropTableData quarryDesert = DropTable("expertise:quarry:desert", [
                Item("misc:desert_glass", rareChance),
                Item("trinket:crab_fossil", uncommonChance, null, trinketAffixes),
                Item("material:tin_bar", uncommonChance),
                Item("material:copper_bar", commonChance),
                Item("misc:fossilised_skull", commonChance),
                Item("trinket:petrified_wood", commonChance, null, trinketAffixes),
                Item("misc:desert_rose", infrequentChance),
                Item("gem:sapphire", infrequentChance),
                Item("gem:emerald", rareEvent),
                Item("material:unidentified_scripture", epicEvent),
                Item("trinket:plutonic_idol", 2, null, trinketAffixes)
            ]);

            // material:iron_bar is listed twice, at uncommonChance and at rareEvent, as two
            // separate entries.
            ServerDropTableData quarryVolcano = DropTable("expertise:quarry:volcano", [
                Item("misc:obsidian_shard", rareChance),
                Item("gem:amethyst", uncommonChance),
                Item("material:iron_bar", uncommonChance),
                Item("gem:sapphire", commonChance),
                Item("trinket:strange_machinery", commonChance, null, trinketAffixes),
                Item("trinket:warm_rock", commonChance, null, trinketAffixes),
                Item("trinket:pumice", infrequentChance, null, trinketAffixes),
                Item("gem:emerald", infrequentChance),
                Item("material:iron_bar", rareEvent),
                Item("trinket:plutonic_idol", rareEvent, null, trinketAffixes),
                Item("material:unidentified_scripture", epicEvent),
                Item("trinket:robigus_idol", epicEvent, null, trinketAffixes)
            ]);

            // trinket:plutonic_idol appears in all four quarry tables at rising values: 1 in
            // plains, 2 in desert, 5 in volcano and 10 here.
            ServerDropTableData quarryGhostTown = DropTable("expertise:quarry:ghosttown", [
                Item("material:rome_fragment", rareChance),
                Item("gem:amethyst", uncommonChance),
                Item("misc:stone_heart", uncommonChance),
                Item("gem:sapphire", commonChance),
                Item("material:silver_bar", commonChance),
                Item("trinket:spiritual_stone", commonChance, null, trinketAffixes),
                Item("trinket:plutonic_idol", infrequentChance, null, trinketAffixes),
                Item("material:unidentified_scripture", infrequentChance),
                Item("gem:emerald", infrequentChance),
                Item("gem:ruby", rareEvent),
                Item("material:gold_bar", rareEvent),
                Item("trinket:robigus_idol", rareEvent, null, trinketAffixes),
                Item("gem:diamond", epicEvent)
            ]);

            // Twenty-six entries: two at rareChance, nine at uncommonChance, and the rest lower.
            // trinket:diana:worship:0 is given at rareChance (80) with no affix pools;
            // worship:tier:0 lists the same id at 50.
            ServerDropTableData lumberyardPlains = DropTable("expertise:lumberyard:plains", [
                Item("misc:amber", rareChance),
                Item("trinket:diana:worship:0", rareChance),
                Item("food:crab_meat", uncommonChance),
                Item("seed:berry:redcurrant", uncommonChance),
                Item("seed:berry:whitecurrant", uncommonChance),
                Item("seed:berry:blackberry", uncommonChance),
                Item("seed:tree:pine", uncommonChance),
                Item("seed:tree", uncommonChance),
                Item("seed:olive", uncommonChance),
                Item("axe:rusted", uncommonChance),
                Item("food:mushroom:chanterelle", uncommonChance),
                Item("trinket:walking_stick", commonChance, null, trinketAffixes),
                Item("misc:pretty_feather", commonChance),
                Item("trinket:pinecone", commonChance, null, trinketAffixes),
                Item("trinket:birch_idol", commonChance, null, trinketAffixes),
                Item("trinket:carved_antler", commonChance, null, trinketAffixes),
                Item("consumable:resin_bottle", infrequentChance),
                Item("misc:chicken_mushroom", infrequentChance), 
                Item("consumable:suculae_trace", infrequentChance),
                Item("material:queen_bee", infrequentChance),
                Item("trinket:gold_leaf", infrequentChance, null, trinketAffixes),
                Item("trinket:pomonas_gift", rareEvent, null, trinketAffixes),
                Item("misc:ancient_amulet", rareEvent),
                Item("misc:delightful_nectar", rareEvent),
                Item("trinket:fossilised_amber", rareEvent, null, trinketAffixes),
                Item("trinket:silvanic_idol", epicEvent, null, trinketAffixes)
            ]);

            // silvanic_idol is at rareEvent here, epicEvent in the plains lumberyard and
            // infrequentChance in the ghost town one. ancient_amulet moves the other way, from
            // rareEvent in plains to epicEvent here.
            ServerDropTableData lumberyardVolcano = DropTable("expertise:lumberyard:volcano", [
                Item("misc:volcanic_amber", rareChance),
                Item("material:ember_orchid", uncommonChance),
                Item("seed:ember_orchid", uncommonChance),
                Item("misc:old_phoenix_feather", commonChance),
                Item("trinket:burnt_oak_gall", commonChance, null, trinketAffixes),
                Item("trinket:cinder_leaf", infrequentChance, null, trinketAffixes),
                Item("trinket:nitrodi_trace", infrequentChance, null, trinketAffixes),
                Item("trinket:smoldering_ring", infrequentChance, null, trinketAffixes),
                Item("consumable:hot_spring_bottle", rareEvent),
                Item("trinket:silvanic_idol", rareEvent, null, trinketAffixes),
                Item("misc:ancient_amulet", epicEvent)
            ]);

            // The withered laurel is an armor piece given no aura arguments. pomonas_gift is at
            // infrequentChance here but at rareEvent in the plains lumberyard.
            ServerDropTableData lumberyardGhostTown = DropTable("expertise:lumberyard:ghosttown", [
                Item("material:rome_fragment", rareChance),
                Item("food:mushroom:poison", uncommonChance),
                Item("trinket:decayed_pinecone", commonChance, null, trinketAffixes),
                Item("misc:bare_feather", commonChance),
                Item("trinket:cursed_walking_stick", commonChance, null, trinketAffixes),
                Item("trinket:fallen_star", infrequentChance, null, trinketAffixes),
                Item("trinket:silvanic_idol", infrequentChance, null, trinketAffixes),
                Item("armor:withered_laurel:head", infrequentChance),
                Item("trinket:pomonas_gift", infrequentChance, null, trinketAffixes),
                Item("trinket:ghostly_ring", rareEvent, null, trinketAffixes),
                Item("misc:ancient_amulet", epicEvent)
            ]);

            // Baits sit at rareChance, commonChance and rareEvent. Two entries share epicEvent,
            // and trinket:clay_face uses rareEvent.
            ServerDropTableData digPlains = DropTable("expertise:digger:plains", [
                Item("bait:worm", rareChance),
                Item("placeable:bucket", uncommonChance),
                Item("bait:larvae", commonChance),
                Item("trinket:cart_wheel", infrequentChance, null, trinketAffixes),
                Item("bait:juicy_worm", rareEvent),
                Item("trinket:clay_face", rareEvent, null, trinketAffixes),
                Item("misc:sarritoris_gift", epicEvent),
                Item("consumable:clay_tablet", epicEvent)
            ]);

            // trinket:dino_tooth is at infrequentChance here. It also appears at 1 in
            // desert:supplies and in slot 1 of general:uncommon_items:1.
            ServerDropTableData digDesert = DropTable("expertise:digger:desert", [
                Item("bait:sand_worm", rareChance),
                Item("misc:fossil", uncommonChance),
                Item("trinket:horseshoe_crab", commonChance, null, trinketAffixes),
                Item("trinket:ivory_charm", commonChance, null, trinketAffixes),
                Item("trinket:dino_tooth", infrequentChance, null, trinketAffixes), 
                Item("consumable:clay_tablet", rareEvent),
                Item("trinket:clay_face", rareEvent, null, trinketAffixes),
                Item("misc:sarritoris_gift", epicEvent),
                Item("material:unidentified_scripture", epicEvent),
                Item("trinket:potman_charm", epicEvent, null, trinketAffixes)
            ]);

            // Seven entries. Each shared value is used once, except epicEvent, which is used
            // twice.
            ServerDropTableData digVolcano = DropTable("expertise:digger:volcano", [
                Item("bait:ember_worm", rareChance),
                Item("misc:smoking_bracelet", uncommonChance),
                Item("trinket:petrified_finger", commonChance, null, trinketAffixes),
                Item("trinket:ashen_ring", infrequentChance, null, trinketAffixes),
                Item("misc:sarritoris_gift", rareEvent),
                Item("material:unidentified_scripture", epicEvent),
                Item("consumable:ash_tablet", epicEvent)
            ]);

            // material:unidentified_scripture is listed twice, at infrequentChance and at
            // epicEvent. The four pots are each at uncommonChance, and clay_face is at
            // infrequentChance here but at rareEvent in the plains and desert digger tables.
            ServerDropTableData digGhostTown = DropTable("expertise:digger:ghosttown", [
                Item("bait:ghost_worm", rareChance),
                Item("bait:larvae", uncommonChance),
                Item("placeable:explosive_pot", uncommonChance),
                Item("placeable:incendiary_pot", uncommonChance),
                Item("placeable:poison_pot", uncommonChance),
                Item("placeable:lightning_pot", uncommonChance),
                Item("bait:juicy_worm", commonChance),
                Item("trinket:cloudy_bead", commonChance, null, trinketAffixes),
                Item("material:unidentified_scripture", infrequentChance),
                Item("trinket:clay_sword", infrequentChance, null, trinketAffixes),
                Item("trinket:clay_face", infrequentChance, null, trinketAffixes),
                Item("bait:enchanted_worm", rareEvent),
                Item("misc:sarritoris_gift", rareEvent),
                Item("trinket:potman_charm", rareEvent, null, trinketAffixes),
                Item("material:unidentified_scripture", epicEvent),
                Item("consumable:clay_tablet", epicEvent)
            ]);

            // Its first entry is "dev:warning_item" at the default chance. The list ends with a
            // trailing comma.
            ServerDropTableData temporaryTable = DropTable("droptable:temporary", [
                Item("dev:warning_item"),
                Item("potion:health:minor:0", 75),
                Item("potion:health:base:0", 33),
                Item("food:meat_small", 75, 2, 5),
                Item("food:meat_medium", 33, 2, 5),
                Item("food:meat_medium", 33, 2, 5),
            ]);

            // A table that holds only the "(empty)" id, for callers that need a valid name that
            // yields nothing useful.
            ServerDropTableData emptyTable = DropTable("droptable:empty", [Item("(empty)")]);

            // Only tables in this list are returned; a table declared above but left out here is
            // built and then dropped.
            return [ 
                startSuppliesTable, startPOITable, plainsSuppliesTable, plainsPOITable,
                plainsMajorTable, plainsMaxTable, forestSuppliesTable, forestPOITable, forestMajorTable, forestMaxTable,
                desertStart, desertSupplies, desertPOITable, desertMinorTable, desertMajorTable, volcanicStart, volcanicCrater,
                volcanicEdge, volcanicCraterCore, volcanicPOI, volcanicMinor, volcanicMajor, ghostTownSupplies, druidGrove, paths, 
                satyrFortress, hiddenChambers, DIAltar, forgottenCrypt, desertCrypt, fortifiedCrypt, hiddenLagoon, theMaw, fallenBarracks,
                medusasLair, mechanicusFoundry, overrunMine, moltenCrypt, ashenCrypt, forgottenMachinery, volcanicLair, rangedRecipes,
                meleeRecipes, casterRecipes, desertRecipes, volcanicRecipes, satyr_minion, fallen_javelin, fallen_sword, scorpion, snake,
                skeleton_melee, skeleton_ranged, engineer, masterEngineer, phoenix, fire_elemental, burning_fallen, ashen_warrior, ashen_archer,
                lava_construct, magus_minerva, magus_mars, magus_ceres, magus_vulcan, worshipTier0, worshipTier1, worshipTier2, veliteTrapTable,
                barbequeDrop,
                feastTable, grapevineDrop,
                volcanicForge, sulfurVent, tutorial_axe_stump, tutorial_chest, generalUncommon, generalRare, generalUncommon1, generalRare1, generalUncommon2,
                generalRare2, generalEpic, generalLegend, fire_tree, minerva, pyzifax, cyclops, cyclopsAdds, phoenix_boss, di_inferi, diInferiAdds, di_inferi_bonus, di_inferi_minion,
                raidTier0, raidTier1, raidTier2, quarryPlains, quarryDesert, quarryVolcano, quarryGhostTown, lumberyardPlains, lumberyardVolcano, lumberyardGhostTown,
                digPlains, digDesert, digVolcano, digGhostTown, temporaryTable, emptyTable
            ];
        }
    }
}
