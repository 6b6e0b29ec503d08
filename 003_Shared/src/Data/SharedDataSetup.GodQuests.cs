/*
 * Builds the table of god-related quests: SetupGodQuests appends one QuestData per quest to a list
 * the caller supplies, and does nothing else. Quests link to each other only through string ids.
 * Each PreQuestRequirement names the Id of another quest in this same list, so renaming an Id
 * means updating every requirement that mentions it. Most chains lead back to minerva:tier:1,
 * which has an empty requirement list. Each quest pairs keyed objectives with requirements and
 * usually a RewardId. Several item counts come from the shared constant ToolHelper.BaseLevelNumber
 * rather than from literals.
 */
using Shared.Models;
using Shared.Models.Items;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;
using Shared.Models.Stats;
using Shared.Text;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Only appends. It neither clears the list nor checks for Ids already present, so the
        /// caller decides what the list holds beforehand and how often this runs. A null list
        /// throws at the first Add. Entries go in the order written. Prerequisites are named by Id
        /// rather than by position, so nothing here needs a quest to be added after the ones it
        /// requires.
        /// </summary>
        private static void SetupGodQuests(List<QuestData> quests)
        {
            // Minerva
            quests.Add( new QuestData
            {
                Id = "minerva:tier:1",
                Description = "You have been asked to slay the Giant Owl that circles above. Once this is done, take one of its eyes and offer it upon an altar.\r\n\r\nThe altar you can make yourself with the help of a /c[yellow]Workbench/cd. As for the Owl, it must have a nest nearby.",
                Name = "The Giant Owl",
                QuestType = QuestType.World,
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:owl_eye",1)),
                ],
                Requirements = [ ],
                QuestTargetBoss = "boss:minervas_owl",
                RewardPlayerCraftingRecipeIds = ["consumable:owl_effigy","food:scorpion_meat"],
                RewardId = "reward:minerva:tier:1"
            });
            // Uses a raw string literal. The indentation of the closing quotes is stripped from
            // every line, and the blank line becomes the paragraph break. Its line endings
            // therefore follow the source file, unlike the explicit \r\n pairs in the quest above.
            // The objective passes "*any*" where other code would name a god id such as "minerva".
            // This is the one quest in the method with neither a RewardId nor a recipe list, so it
            // carries no reward reference.
            quests.Add(new()
            {
                Id = "minerva:discover:gods",
                Description = """
                You brought me back, but I am a single voice in a pantheon that has fallen silent. If they lost their powers and memories as I did, then perhaps they may be restored as I was.

                Make offerings upon the altar and, if I am right, you may receive signs that show signs of their favour. With enough faith and devotion, they may return to us.
                """,
                Name = "Worshipping the Gods",
                QuestType = QuestType.World,
                AssociatedGodId = "minerva",
                Objectives =
                [
                    ("1",new DiscoverGodObjective("*any*"))
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1")
                ],
                IconId = "minerva",
            });
            // Requires only minerva:tier:1, not the god-discovery quest added just before it, so
            // both quests can be open at once. Completing it links to a RewardId and four crafting
            // recipe ids. Several later quests (ceres:3, diana:1, mercury:1, vulcan:2) name this
            // Id as a prerequisite, so they all wait on it.
            quests.Add(new()
            {
                Id = "minerva:tier:2",
                Description = """
                As my memories return, so do my powers. I sense that an ancient creature long buried has awoken, hidden beneath the desert sands. It is familiar yet I cannot place it, yet even in my diminished state I feel a searing hostility.

                Find it and offer a trophy upon my altar so that we may learn the truth of this, a tooth would be enough. Follow the road to the desert and look to the altars there for clues, they no longer offer devotion to the gods.
                """,
                IconId = "minerva",
                Name = "Virgil's Poem",
                QuestType = QuestType.World,
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:cyclops_tooth",1)),
                ],
                Requirements = [new PreQuestRequirement("minerva:tier:1")],
                RewardPlayerCraftingRecipeIds = ["consumable:cyclops_effigy", "wardeclaration:gorgons", "food:salamander_jerky", "food:phoenix_wing"],
                RewardId = "reward:minerva:tier:2",
                AssociatedGodId = "minerva"
            });
            // Completes the linear Minerva chain tier:1 → tier:2 → tier:3, each step naming only
            // the one before it. Trailing spaces inside a raw string literal are kept, so the
            // space after the last sentence is part of Description. The reward is again a RewardId
            // plus recipe ids; only the Minerva tier quests set RewardPlayerCraftingRecipeIds.
            quests.Add(new()
            {
                Id = "minerva:tier:3",
                Description = """
                I am renewed with every offering, you have my gratitude young mortal.

                A darkness obscures my vision, hiding in the shadows of the volcano that has burned and scarred the land. Thousands of souls cry out, unable to pass to the underworld and suspended in a state of agony and despair.

                You must find the source of this anathema, claim whatever artifact holds these spirits captive and offer them upon the altar so I may free them from their cage. 
                """,
                IconId = "minerva",
                Name = "Profane Artifice",
                QuestType = QuestType.World,
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:talos_core",1)),
                ],
                Requirements = [new PreQuestRequirement("minerva:tier:2")],
                RewardPlayerCraftingRecipeIds = ["wardeclaration:fallen:3","wardeclaration:cyclopelli"],
                RewardId = "reward:minerva:tier:3",
                AssociatedGodId = "minerva"
            });


            // Ceres
            quests.Add(new()
            {
                Id = "ceres:0",
                Description = """
                My child, I have awoken in large measure due to your kindness, your devotion has done much but I would ask more of you. To everything a time and season, and the land must now be renewed through your offerings.

                Lay wheat upon the altar in my name so that I may strengthen the land against corruption. Help me in this before further damage is done, in turn share my knowledge with you.
                """,
                IconId = "ceres",
                Name = "Honoring the Soil",
                QuestType = QuestType.World,
                AssociatedGodId = "ceres",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:wheat",40)),
                ],
                Requirements =
                [
                    new GodLevelRequirement("ceres",1)

                ],
                RewardId = "reward:ceres:farmstead:0"
            });
            // Five separate objectives, keyed "1" to "5", each asking for 5 of a different item.
            // Keys restart at "1" in every quest, so they only tell objectives apart within one
            // quest. The requirements mix two quest Ids with a god-level check. Along the Ceres
            // chain the level passed rises from 1 (ceres:0) to 2 here and in ceres:2, then to 4 in
            // ceres:3.
            quests.Add(new()
            {
                Id = "ceres:1",
                Description = """
                You have done well my child and I would ask for your service once more. I once taught Romans how to cultivate wheat, but many are the treasures that the land shall yield with diligent hand and care.

                Offer these upon the altar in my name so that I may remember the true extent of my generous nature and I shall be generous unto you in return.
                """,
                IconId = "ceres",
                Name = "Fruits of the Harvest",
                QuestType = QuestType.World,
                AssociatedGodId = "ceres",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("food:olive",5)),
                    ("2",new OfferItemQuestObjective("food:pine_nuts",5)),
                    ("3",new OfferItemQuestObjective("food:cabbage",5)),
                    ("4",new OfferItemQuestObjective("material:herb:mint",5)),
                    ("5",new OfferItemQuestObjective("material:herb:bay_leaf",5)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new PreQuestRequirement("ceres:0"),
                    new GodLevelRequirement("ceres",2),
                ],
                RewardId = "reward:ceres:bakery:0"
            });
            // The bread count is ToolHelper.BaseLevelNumber rather than a literal. Changing that
            // constant also changes the grape count in venus:1 and the plank and stick counts in
            // vulcan:0. This quest names only ceres:1 as a prior quest. It reaches minerva:tier:1
            // indirectly, because ceres:1 lists it.
            quests.Add(new()
            {
                Id = "ceres:2",
                Description = """
                You have seen to it that the people shall survive, my child, but that is not the same as living. My gifts may be turned into food that is fit for the people, true bread for true Romans. Prove yourself once again, and I shall grant you a boon worthy of your efforts.
                """,
                IconId = "ceres",
                Name = "Honoring the Craft",
                QuestType = QuestType.World,
                AssociatedGodId = "ceres",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("food:globi",2)),
                    ("2",new OfferItemQuestObjective("food:libum",2)),
                    ("3",new OfferItemQuestObjective("food:bread",ToolHelper.BaseLevelNumber)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("ceres:1"),
                    new GodLevelRequirement("ceres",2),
                ],
                RewardId = "reward:ceres:watermill:0"
            });
            // Joins two chains. It needs ceres:2 and also minerva:tier:2, so finishing the Ceres
            // line alone is not enough. The god-level value jumps to 4 here, while ceres:2 used 2.
            quests.Add(new()
            {
                Id = "ceres:3",
                Description = """
                I am glad to call upon you once more, favoured child, now venture into lands blessed by the ash of Vulcan's fires that leave it fertile and ripe. Offer to me the fruits of the land and I shall repay you in turn.
                """,
                IconId = "ceres",
                Name = "Honoring the Art",
                QuestType = QuestType.World,
                AssociatedGodId = "ceres",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("food:scorpion_skewer",5)),
                    ("2",new OfferItemQuestObjective("food:moretum",5)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("ceres:2"),
                    new PreQuestRequirement("minerva:tier:2"),
                    new GodLevelRequirement("ceres",4),
                ],
                RewardId = "reward:ceres:garum_dolium"
            });


            // Diana
            quests.Add(new()
            {
                Id = "diana:0",
                Description = """
                You've proven yourself a true hunter, you act rather than wait. I have a hunt worthy of you.

                In a dungeon nearby, the Moonstring is hidden. Part of an artefact crafted by Vulcan's hands. Seek it out, offer it upon this altar. Do this and I will grant you knowledge of the land.
                """,
                IconId = "diana",
                Name = "The Moonstring",
                QuestType = QuestType.World,
                AssociatedGodId = "diana",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("quest:moonstring",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("diana",1),
                ],
                FetchQuest = new()
                {
                    FetchItems = [new("quest:moonstring",1)]
                },
                RewardId = "reward:diana:well"
            });
            // Its requirements name minerva:tier:2 and a Diana level of 3, but not diana:0. As
            // listed, the Moonstring quest is not a prerequisite. Objectives "3" and "4" are stack
            // counts of 999 and 300 arrows. The two weapon objectives ask for 1 each.
            quests.Add(new()
            {
                Id = "diana:1",
                Description = """
                You have proven you can hunt, but it is a poor hunter who cannot fashion tools worthy of them. Either by your own hand or by that of those who follow you, you must show that you are worthy.
                """,
                IconId = "diana",
                Name = "Hunting Armaments",
                QuestType = QuestType.World,
                AssociatedGodId = "diana",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("weapon:bronze:bow",1)),
                    ("2",new OfferItemQuestObjective("weapon:bronze:crossbow",1)),
                    ("3",new OfferItemQuestObjective("ammo:flint:arrow",999)),
                    ("4",new OfferItemQuestObjective("ammo:bronze:arrow",300)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:2"),
                    new GodLevelRequirement("diana",3),
                ],
                RewardId = "reward:diana:leatherworker:1"
            });
            // Follows the same fetch pattern as diana:0. The FetchQuest item id and count match
            // objective "1" exactly, so a change to one should be mirrored in the other to keep
            // them in step. The reward is a single RewardId with no recipe list.
            quests.Add(new()
            {
                Id = "mars:0",
                Description = """
                Warrior! Your offerings strengthen my memories and I have need of you. Long ago I fought with Vulcan, I do not remember why but my blood was shed.  

                Some fell to mortal lands. A crystal formed from this is in a dungeon nearby. Find it, return, offer it upon the altar. Do this before another takes it. Be quick and be victorious, warrior!
                """,
                IconId = "mars",
                Name = "Sanguis Celeste",
                QuestType = QuestType.World,
                AssociatedGodId = "mars",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("quest:crystallized_blood",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("mars",1),
                ],
                FetchQuest = new()
                {
                    FetchItems = [new("quest:crystallized_blood",1)]
                },
                RewardId = "reward:mars:pottery:0"
            });
            // Unlike the item offerings around it, the objective takes only a count, so it is met
            // by one raid victory, not by placing an item on the altar. The quest requires mars:0
            // and repeats the level-1 Mars check that mars:0 already had.
            quests.Add(new()
            {
                Id = "mars:1",
                Description = """
                You've survived, warrior! Now you must seek true conquest, and you must instigate a battle. Use a /c[yellow]Declaration of War/cd and emerge victorious, and I shall know you are ready for the campaigns ahead.
                """,
                IconId = "mars",
                Name = "Declaration of War",
                QuestType = QuestType.World,
                AssociatedGodId = "mars",
                Objectives =
                [
                    ("1",new RaidVictoryObjective(1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("mars:0"),
                    new GodLevelRequirement("mars",1),
                ],
                RewardId = "reward:mars:clay_pit:0"
            });
            // The single objective asks for 1 of the item id "money:1". Requirements follow the
            // usual entry pattern for a god's first quest: minerva:tier:1 plus a level-1 check for
            // that god.
            quests.Add(new()
            {
                Id = "mercury:0",
                Description = """
                This is a disaster! People are surviving when they need to be living. We need to fix this and you will help. You can't have Rome without coin, and I need a coin to remember what that looked like. Get me a coin, a denarius, offer it upon the altar. Cross my palm with money and I'll show you how to make people listen and money talk.
                """,
                IconId = "mercury",
                Name = "Art of Trade",
                QuestType = QuestType.World,
                AssociatedGodId = "mercury",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("money:1",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("mercury",1),
                ],
                RewardId = "reward:mercury:market:0"
            });
            // Does not list mercury:0. It depends on minerva:tier:2 and a Mercury level of 3
            // instead, so it can open without the earlier Mercury quest being done. Both
            // objectives must be offered as separate keyed entries, one item each.
            quests.Add(new()
            {
                Id = "mercury:1",
                Description = """
                Money is valuable. Knowledge is power. You'll need both if you ever want to be safe but you won't get that by waiting. Search, seek, discover, if you keep your eyes open you'll see what you need. What you can't find, money might buy for you.
                """,
                IconId = "mercury",
                Name = "Significant Pursuit",
                QuestType = QuestType.World,
                AssociatedGodId = "mercury",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("consumable:travelers_coin",1)),
                    ("2",new OfferItemQuestObjective("material:research_paper",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:2"),
                    new GodLevelRequirement("mercury",3),
                ],
                RewardId = "reward:mercury:university:0"
            });
            // Another fetch quest. The FetchItems entry repeats the quest:perfume id and count of
            // 1 from objective "1". The reward is the single RewardId; no recipes are granted.
            quests.Add(new()
            {
                Id = "venus:0",
                Description = """
                While many thought only of their own survival, it was you that saved me from oblivion. I owe you a debt, darling, but I would impose on your generous nature once more.

                I have lost much, but one memory plays in my mind again and again that I desire greatly. A scent, a promise of renewal, a perfume that is at the heart of who I am. Seek out the amor redivivus and offer it in my name and you will have more than just my favor.
                """,
                IconId = "venus",
                Name = "The Scent of Memory",
                QuestType = QuestType.World,
                AssociatedGodId = "venus",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("quest:perfume",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("venus",1),
                ],
                FetchQuest = new()
                {
                    FetchItems = [new("quest:perfume",1)]
                },
                RewardId = "reward:venus:beer_dolium"
            });
            // Lists minerva:tier:1 directly as well as through venus:0. Dropping that requirement
            // from venus:0 alone would not change what venus:1 needs. The grape count comes from
            // ToolHelper.BaseLevelNumber. The other three objectives use literals (5 beer, 1 drum,
            // 1 lyre).
            quests.Add(new()
            {
                Id = "venus:1",
                Description = """
                Where there is no wine, there is no love. I would share the former so the latter may blossom, but you must do something for me first. Offer to me grapes from the vine so I know you are ready and I will share with you the secret.
                """,
                IconId = "venus",
                Name = "In vino veritas",
                QuestType = QuestType.World,
                AssociatedGodId = "venus",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("food:grape",ToolHelper.BaseLevelNumber)),
                    ("2",new OfferItemQuestObjective("food:beer",5)),
                    ("3",new OfferItemQuestObjective("furniture:drum",1)),
                    ("4",new OfferItemQuestObjective("furniture:lyre",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("venus:0"),
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("venus",2),
                ],
                RewardId = "reward:venus:wine_dolium"
            });
            // Has no prior-quest requirement at all, only a level-1 Vulcan check. Like ceres:0, it
            // can open without minerva:tier:1. Two of its three counts use
            // ToolHelper.BaseLevelNumber. The trailing comma after RewardId is legal in a C#
            // object initializer.
            quests.Add(new()
            {
                Id = "vulcan:0",
                Description = """
                I am aware but I am still weak, the flame within is smothered and I must burn bright. Offer upon the altar that which shall feed the fire, from its light I shall see and remember. As I am made whole, so shall I make Rome whole once more.
                """,
                IconId = "vulcan",
                Name = "Fueling the Fires",
                QuestType = QuestType.World,
                AssociatedGodId = "vulcan",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:coal",5)),
                    ("2",new OfferItemQuestObjective("material:wood_plank",ToolHelper.BaseLevelNumber)),
                    ("3",new OfferItemQuestObjective("material:wood_stick",ToolHelper.BaseLevelNumber)),
                ],
                Requirements =
                [
                    new GodLevelRequirement("vulcan",1),
                ],
                RewardId = "reward:vulcan:ballista:0",
            });
            // Independent of vulcan:0. Both sit at Vulcan level 1, but this one also needs
            // minerva:tier:1, so the two Vulcan quests can be done in either order. The objective
            // asks for 6 copper bars in one keyed entry.
            quests.Add(new()
            {
                Id = "vulcan:1",
                Description = """
                I am forged anew with your devotion, but I am incomplete. Much is missing and must be restored, I must remember everything or I will remain flawed.

                Bring me ingots of copper, shaped by flame and diligent hand, offer them to me upon the altar. I was the smith and the flame, they shall remind me of both. As you restore my mind as a whetstone sharpens the blade, I shall reward you in turn.
                """,
                IconId = "vulcan",
                Name = "The Copper Consistency",
                QuestType = QuestType.World,
                AssociatedGodId = "vulcan",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("material:copper_bar",6)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("minerva:tier:1"),
                    new GodLevelRequirement("vulcan",1),
                ],
                RewardId = "reward:vulcan:quarry:0",

            });
            // The only quest here that needs two quests from the same god, vulcan:0 and vulcan:1,
            // on top of minerva:tier:2 and Vulcan level 3. Its four objectives are three bronze
            // armour pieces and one placeable cart, each with a count of 1.
            quests.Add(new()
            {
                Id = "vulcan:2",
                Description = """
                You fed the flame, but a flame must have purpose and so must you. The flame can help shape, mould and temper metals. Use the flame and offer me proof of your craft, if it is worthy then I shall teach you how to refine your art.
                """,
                IconId = "vulcan",
                Name = "Proving your worth",
                QuestType = QuestType.World,
                AssociatedGodId = "vulcan",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("armor:bronze:head",1)),
                    ("2",new OfferItemQuestObjective("armor:bronze:chest",1)),
                    ("3",new OfferItemQuestObjective("armor:bronze:legs",1)),
                    ("4",new OfferItemQuestObjective("placeable:cart:1",1)),
                ],
                Requirements =
                [
                    new PreQuestRequirement("vulcan:0"),
                    new PreQuestRequirement("vulcan:1"),
                    new PreQuestRequirement("minerva:tier:2"),
                    new GodLevelRequirement("vulcan",3),
                ],
                RewardId = "reward:vulcan:blacksmith:1",
            });
            // Gated only by a world flag. With the Equals strategy, pyzifax_raid_beaten must have
            // the value 1. No quest Id or god level is checked, so this Minerva quest does not
            // depend on the Minerva tier chain. It still sets AssociatedGodId and IconId to
            // minerva.
            quests.Add(new()
            {
                Id = "minerva:pyzifax:0",
                Description = """
                The horn that you have found is most peculiar, its malformation is unique. Offer it upon the altar and I am certain I may use it to discover where it has come from. If we are lucky, this may reveal the way to Pyzifax and allow us to learn why the satyrs have taken up arms against Rome.
                """,
                IconId = "minerva",
                Name = "The Malfomed Satyr Horn",
                QuestType = QuestType.World,
                AssociatedGodId = "minerva",
                Objectives =
                [
                    ("1",new OfferItemQuestObjective("quest:desert_satyr_horn",1)),
                ],
                Requirements =
                [
                    new WorldFlagRequirement("pyzifax_raid_beaten",1,WorldFlagRequirementStrategy.Equals)
                ],
                RewardId = "reward:minerva:pyzifax",
            });
        }
    }
}
