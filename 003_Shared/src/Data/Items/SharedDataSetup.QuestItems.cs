/*
 * Appends six quest item definitions to a list the caller supplies, in the order written here.
 * Every entry has a stack size of one, tier 6 and the Quest flag. Four of them are tied to a god
 * id through an ItemWorshipData with a Value of zero. One entry is usable and starts a raid
 * through a spell id and StartRaidSpellArgs.
 */
using Shared.Combat.Spells.Parameters;
using Shared.Models.Items;
using Shared.Text;
using System.Collections.Generic;

namespace Shared.Data.Items
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Only appends, so the caller owns the list and whatever it already holds. Nothing here
        /// checks for existing Ids, so calling this twice adds all six entries again. A null list
        /// throws on the first Add.
        /// </summary>
        public static void SetupQuestItems(List<ItemData> items)
        {
            // Each of the first three items differs only in its id, text, icon and
            // AssociatedGodId, and each is added straight into the list without a local variable.
            items.Add(new ItemData
            {
                Id = "quest:moonstring",
                Name = "The Moonstring",
                Description = "The glowing string is said to be made from the glow of the moon, granted as a gift from a father to his daughter as she came of age.",
                Icon = "fishing_reel",
                MaxStackSize = 1,
                Tier = 6,
                Worship = new ItemWorshipData
                {
                    AssociatedGodId = "diana",
                    Value = 0
                },
                Flags = ItemFlag.Quest
            });

            items.Add(new ItemData
            {
                Id = "quest:crystallized_blood",
                Name = "Crystallized Blood",
                Description = "The crystallized blood from a god, also known as \"Sanguis Celeste.\"",
                Icon = "red_stone",
                MaxStackSize = 1,
                Tier = 6,
                Worship = new ItemWorshipData
                {
                    AssociatedGodId = "mars",
                    Value = 0
                },
                Flags = ItemFlag.Quest
            });

            items.Add(new ItemData
            {
                Id = "quest:perfume",
                Name = "Amor Redivivus",
                Description = "This perfume is said to capture the moment when two souls connect with each other.",
                Icon = "square_small:pink",
                MaxStackSize = 1,
                Tier = 6,
                Worship = new ItemWorshipData
                {
                    AssociatedGodId = "venus",
                    Value = 0
                },
                Flags = ItemFlag.Quest
            });

            // The description is a raw string literal, so the line breaks and the inner double
            // quotes around the letter become part of the text. The Usable block allows one use
            // (UsesMax = 1) and casts "spell:start_raid", passing the raid id and a required
            // reward id as typed arguments.
            var pyzifaxQuestionnaire = new ItemData()
            {
                Id = "quest:wardeclaration:pyzifax",
                Name = "Declaration of War - Pyzifax",
                Description = """
"Fellow Mediterraneans, I am Pyzifax - Leader of the Desert Satyrs. You have been encroaching on satyr lands for far too long. My scouts have located one of your settlements, and I have readied my troops for an attack.

Please accept this declaration of war so we may proceed with the attack.

All the best,
Pyzifax, the Almighty Conqueror"
""",
                Icon = "war_declaration",
                MaxStackSize = 1,
                Tier = 6,
                Usable = new UsableItem
                {
                    Type = UsableItem.UsableType.Special,
                    UsesMax = 1,
                    Cooldown = 120,
                    SpellId = "spell:start_raid",
                    SpellTypeArgs = new StartRaidSpellArgs
                    {
                        RaidId = "raid:pyzifax",
                        RequiredRewardId = "reward:minerva:tier:1",
                    },
                },
                Flags = ItemFlag.Quest
            };

            items.Add(pyzifaxQuestionnaire);

            // No Description is set here, so this item keeps whatever default ItemData gives that
            // property.
            ItemData desertSatyrHorn = new ItemData()
            {
                Id = "quest:desert_satyr_horn",
                Name = "Malformed Satyr Horn",
                Icon = "horn_ridges",
                MaxStackSize = 1,
                Tier = 6,
                Worship = new ItemWorshipData
                {
                    AssociatedGodId = "minerva",
                    Value = 0
                },
                Flags = ItemFlag.Quest
            };

            items.Add(desertSatyrHorn);

            // Unlike the other non-usable items, this one has no Worship block, so it is not
            // linked to any god id.
            ItemData phoenixAsh = new ItemData()
            {
                Id = "quest:phoenix_ash",
                Name = "Phoenix Ash Sample",
                Description = "A smoldering pile of ash left behind after the Great Phoenix. Someone might be interested in this.",
                Icon = "phoenix_sample",
                MaxStackSize = 1,
                Tier = 6,
                Flags = ItemFlag.Quest
            };

            items.Add(phoenixAsh);
        }
    }
}
