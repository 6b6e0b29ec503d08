/*
 * Builds the fixed quest definitions for the tutorial chain, one citizen quest and one NPC quest,
 * and appends them to a list the caller passes in. Each of the three static methods only calls Add
 * on that list and never reads it, so the caller decides the order and how many times each runs,
 * and running one twice adds duplicate Ids. The tutorial quests are linked by PreQuestRequirement
 * entries that name the Id of the quest before them. Objectives are listed as pairs of a string
 * key and an objective object.
 */
using System;
using System.Collections.Generic;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Adds eight PlayerCharacter quests in chain order, each with AutoTrackWhenAdded set to true:
    /// sharpen_flint, get_sticks, gear_up, obtain_planks, place_workbench, create_town_core,
    /// build_housing and interact_with_citizen. Every quest after the first holds one
    /// PreQuestRequirement naming the quest added just before it. Renaming an Id therefore means
    /// updating the requirement in the next quest, or that link will name an Id that no quest has.
    /// </summary>
    private static void SetupPersonalQuests(
        List<QuestData> quests)
    {
        // This is the only quest in the chain without Requirements, so it is the entry point. In a
        // raw string literal, the indentation of the closing quotes is removed from every line, so
        // each content line must be indented at least that far or the code will not compile. The
        // blank line inside is kept as a paragraph break.
        quests.Add(new QuestData()
        {
            Id = "sharpen_flint",
            Description =
                StringId.From(
                    """
                                          To craft your first set of tools you will need /c[yellow]Flint Shards/cd. 
                                          Pick up some Flint with /i[k_2] and throw it using the /i[k_0] on a Rock to generate some shards.

                                          Flint is usually found near pools of water.
                                          $Mmedia/interface/quests/flint_on_stone_quest$r
                                          """),
            Name = StringId.From("Acquiring Materials"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerCollectItemsObjective("material:flint_shard", 6))],
            AutoTrackWhenAdded = true
        });
        
        // The Name repeats "Acquiring Materials" from sharpen_flint, so only the Id tells the two
        // quests apart. The reward gives four flint recipe ids. The gear_up quest that follows
        // asks the player to equip a pickaxe, a lumber axe and a weapon, and these are the items
        // those recipes name.
        quests.Add(new QuestData()
        {
            Id = "get_sticks",
            Description =
                StringId.From(
                    """
                                          You will also require some /c[yellow]Wood Sticks/cd which can be acquired by destroying bushes or skinny trees.
                                          They can also be acquired by throwing objects into large trees.
                                          """),
            Name = StringId.From("Acquiring Materials"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerCollectItemsObjective("material:wood_stick", 3))],
            RewardPlayerCraftingRecipeIds =
            [
               
                "pickaxe:flint", "axe:flint", "weapon:flint:sword", "weapon:flint:spear"
            ],
            AutoTrackWhenAdded = true,
            Requirements =
            [
                new PreQuestRequirement("sharpen_flint")
            ]
        });

        // Three objectives with keys "1" to "3" each wait for an item of a given EquipmentType to
        // be equipped. The reward list adds the wooden shield, bow and crossbow recipes, plus
        // flint arrows as ammo.
        quests.Add(new QuestData()
        {
            Id = "gear_up",
            Description =
                StringId.From(
                    """
                                          Use the sticks and the flint shards to craft tools and weapons.

                                          The player crafting menu can be found in the inventory view.

                                          Equip items with /i[k_43] or by dragging and dropping the item into the correct equipment slot.
                                          """),
            Name = StringId.From("Weapons and tools"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerEquipItemTypeObjective(EquipmentType.Pickaxe)),
                ("2", new PlayerEquipItemTypeObjective(EquipmentType.LumberAxe)),
                ("3", new PlayerEquipItemTypeObjective(EquipmentType.Weapon)),
            ],
            RewardPlayerCraftingRecipeIds = [
               "weapon:wood:shield",
                "weapon:wood:bow", "weapon:wood:crossbow",
                "ammo:flint:arrow"
            ],
            AutoTrackWhenAdded = true,
            Requirements =
            [
                new PreQuestRequirement("get_sticks")
            ]
        });
        
        // Needs 4 wood planks. The reward unlocks the workbench recipe, which place_workbench then
        // asks the player to build and place. It also unlocks a wood stick recipe, so sticks can
        // be crafted as well as gathered.
        quests.Add(new QuestData()
        {
            Id = "obtain_planks",
            Description =
                StringId.From(
                    """
                                          With a /c[yellow]Lumber Axe/cd equipped, your attacks can damage trees based on your /c[yellow]Lumber Axe Power/cd.

                                          Chop down a large tree by attacking it. Place one of the logs on top of its tree stump and chop it with /i[k_4] to produce /c[yellow]Wood Planks/cd.
                                          $Mmedia/interface/quests/tutorial_correct_tree_quest$r
                                          """),
            Name = StringId.From("Obtain Wood Planks"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerCollectItemsObjective("material:wood_plank", 4))],
            RewardPlayerCraftingRecipeIds =
            [
                "placeable:workbench",
                "material:wood_stick"
            ],
            AutoTrackWhenAdded = true,
            Requirements =
            [
                new PreQuestRequirement("gear_up")
            ]
        });
        
        // The objective passes a count of 1 and the construction id "workbench:0", so placing one
        // workbench completes it. Its reward unlocks the campfire recipe.
        quests.Add(new QuestData()
        {
            Id = "place_workbench",
            Description =
                StringId.From(
                    """
                                          Craft a /c[yellow]Workbench/cd /i[media/pictures/tutorial/tutorial_workbench]

                                          Place the workbench on the ground to start constructing your town.

                                          To place objects in the world you can either place them in your hotbar, or /i[k_1] to begin placing in the world. When you're happy with the location, press /i[k_0] to confirm and place the object.
                                          """),
            Name = StringId.From("The Workbench"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new SpawnConstructionObjective(1, "workbench:0"))],
            RewardPlayerCraftingRecipeIds =
            [
                "placeable:campfire"
            ],
            AutoTrackWhenAdded = true,
            Requirements =
            [
                new PreQuestRequirement("obtain_planks")
            ]
        });

        // Two interaction objectives, one for the town core and one for the altar. No crafting
        // recipes are rewarded here. The trailing comma after the last pair is allowed in a
        // collection expression.
        quests.Add(new QuestData()
        {
            Id = "create_town_core",
            Description =
                StringId.From(
                    """
                                          In order to start crafting items, you need to create a town. Interact with the workbench to get started.

                                          Interact with both buildings once constructed:
                                          """),
            Name = StringId.From("Town Core and Altar"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerInteractObjective(PlayerObjectiveInteractionType.TownCore)),
                ("2", new PlayerInteractObjective(PlayerObjectiveInteractionType.Altar)),],
            Requirements =
            [
                new PreQuestRequirement("place_workbench")
            ],
            AutoTrackWhenAdded = true
        });
        
        // The leatherworker objective takes a building type id and a separate StringId display
        // name built from a "leatherworker*building_type:name" key. The food storage objective is
        // an interaction, not a construction. Completing it unlocks the barricade furniture
        // recipe.
        quests.Add(new QuestData()
        {
            Id = "build_housing",
            Description =
                StringId.From(
                    """
                                          Before bringing citizens to your town, you must provide a place for them to live, a /c[yellow]Food Storage/cd for them to eat, and a place for them to work - like a /c[yellow]Leatherworker/cd.

                                          It is also recommended to construct an /c[yellow]Insula/cd before heading out, but most buildings have at least one citizen slot. 
                                          """),
            Name = StringId.From("Populating Your Town I"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new ConstructBuildingObjective("leatherworker", StringId.From("leatherworker*building_type:name"))),
                ("2", new PlayerInteractObjective(PlayerObjectiveInteractionType.FoodStorage)),
                
            ],
            RewardPlayerCraftingRecipeIds =
            [
                "furniture:barricade"
            ],
            Requirements =
            [
                new PreQuestRequirement("create_town_core")
            ],
            AutoTrackWhenAdded = true
        });

        // The last link in the chain, with a single objective to interact with a citizen. It sets
        // no RewardPlayerCraftingRecipeIds.
        quests.Add(new QuestData()
        {
            Id = "interact_with_citizen",
            Description =
                StringId.From(
                    """
                                          Most buildings require a /c[yellow]citizen/cd assigned to them in order to be able to do their jobs.

                                          Citizens can be found all across the world in some kind of shelter, or at the end of some dungeons.

                                          Interact with a citizen in the wild, and recruit them to your town:
                                          """),
            Name = StringId.From("Populating Your Town II"),
            QuestType = QuestType.PlayerCharacter,
            Objectives = [
                ("1", new PlayerInteractObjective(PlayerObjectiveInteractionType.Citizen))
            ],
            Requirements =
            [
                new PreQuestRequirement("build_housing")
            ],
            AutoTrackWhenAdded = true
        });
    }

    /// <summary>
    /// Adds one Npc-type quest that is not part of the tutorial chain. It sets no Requirements and
    /// no AutoTrackWhenAdded.
    /// </summary>
    private static void SetupCitizenQuests(List<QuestData> quests)
    {
        // It names an icon, a target dungeon room and a RewardId instead of crafting recipes. The
        // kill objective takes a Guid, a count of 1 and a display name. Guid.Parse throws a
        // FormatException at setup time if the literal is not a valid Guid, so editing that string
        // carelessly breaks the whole setup call.
        quests.Add(new QuestData()
        {
            Id = "blacksmith:kill:medusa",
            Description =
                StringId.From(
                    "A blacksmith has warned you of the danger posed by Medusa, hiding somewhere in the desert. Slaying it is no simple challenge due to her stony gaze, a way to protect yourself from her curse may be possible on reflection."),
            IconId = "blacksmith",
            Name = StringId.From("Medusa's Lair"),
            QuestType = QuestType.Npc,
            QuestTargetDungeonRoomId = "medusa_lair",
            RewardId = "reward:kill:medusa",
            Objectives = [
                ("1", new KillEntityQuestObjective(Guid.Parse("5e1f1aaa-2e8c-403d-8398-3d56f45eb3b3"), 1, "Medusa"))
            ]
        });
    }

    /// <summary>
    /// Adds one Npc-type quest that points at a boss through QuestTargetBoss rather than at a
    /// dungeon room.
    /// </summary>
    private static void SetupNpcQuests(List<QuestData> quests)
    {
        // The description is an ordinary string literal, so its paragraph break is written as the
        // \r\n escape instead of the real blank line the raw literals above use. The single
        // objective hands in 1 item with the id "quest:phoenix_ash". No RewardId or recipe reward
        // is set.
        quests.Add(new QuestData()
        {
            Id = "solinus:phoenix",
            Description = StringId.From("My hunt for the Phoenix of Arabia has led me to you and this volcano. It has come to lay its egg which means it shall stay in this place until the egg hatches to protect it, dying in the process so the next Phoenix may live. Another chance like this will not come for five hundred years!\r\n\r\nIts ashes would be perfect for study, evidence that may help us understand how it renews itself with every cycle of life and death. Do me this service, in turn I shall serve you faithfully."),
            Name = StringId.From("The Phoenix of Arabia"),
            QuestType = QuestType.Npc,
            QuestTargetBoss = "boss:phoenix",
            Objectives = [
                ("1", new HandInItemObjective("quest:phoenix_ash", 1))
            ]
        });
    }
}
