/*
 * Builds the fixed game data lists: gods, items, jobs, offerings, player classes and quests, each
 * returned as a new list on every call. SetupItems fills one shared list through the category
 * helpers of the SharedDataSetup class in the Shared.Data.Items namespace. It then runs
 * AutomaticGodAssign over that list, which fills in a worship value and a god id for items that
 * have none. Jobs set AssociatedGodId, and AutomaticGodAssign writes it, using the plain Id
 * strings from SetupGods. Those links are not checked here, so renaming a god Id means updating
 * every literal in this file.
 */
using Shared.Data.DataModels;
using Shared.Data.Items;
using Shared.Models;
using Shared.Models.Gods;
using Shared.Models.Items;
using Shared.Models.Quests;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Returns seven gods, each with the same lowercase string as Id and IconId. AutomaticGodAssign
    /// only ever picks mars, vulcan, diana, mercury or ceres. Venus is referenced only by the
    /// potter job, and minerva by nothing in this file.
    /// </summary>
    public static List<GodData> SetupGods()
    {
        return new List<GodData>
        {
            new GodData
            {
                // Minerva is the only entry that sets NoUnlocks; every other god keeps the
                // property's default.
                Id = "minerva",
                Name = "Minerva",
                IconId = "minerva",
                NoUnlocks = true
            },
            new GodData()
            {
                Id = "ceres",
                Name = "Ceres",
                IconId = "ceres"
            },
            new GodData()
            {
                Id = "diana",
                Name = "Diana",
                IconId = "diana"
            },
            new GodData()
            {
                Id = "mars",
                Name = "Mars",
                IconId = "mars"
            },
            new GodData()
            {
                Id = "mercury",
                Name = "Mercury",
                IconId = "mercury"
            },
            new GodData()
            {
                Id = "venus",
                Name = "Venus",
                IconId = "venus"
            },
            new GodData()
            {
                Id = "vulcan",
                Name = "Vulcan",
                IconId = "vulcan"
            }
        };
    }

    /// <summary>
    /// Each category helper appends to the same list, so the list order follows the call order
    /// below. Nothing here checks for duplicate item ids.
    /// </summary>
    public static List<ItemData> SetupItems()
    {
        var items = new List<ItemData>();
        Shared.Data.Items.SharedDataSetup.SetupCheatItems(items);
        Shared.Data.Items.SharedDataSetup.SetupConsumableItems(items);
        Shared.Data.Items.SharedDataSetup.SetupEquipmentItems(items);
        Shared.Data.Items.SharedDataSetup.SetupFurnitureItems(items);
        Shared.Data.Items.SharedDataSetup.SetupMaterialItems(items);
        Shared.Data.Items.SharedDataSetup.SetupMiscItems(items);
        Shared.Data.Items.SharedDataSetup.SetupQuestItems(items);
        Shared.Data.Items.SharedDataSetup.SetupSeedItems(items);
        Shared.Data.Items.SharedDataSetup.SetupWeaponItems(items);
        Shared.Data.Items.SharedDataSetup.SetupSchematicsItems(items);
        // Must run after every helper, because it only sees items already in the list. It changes
        // the Worship data of those same objects in place.
        AutomaticGodAssign(items);
        return items;
    }

    /// <summary>
    /// Works in two independent passes per item. First, an item whose Worship.Value is zero gets
    /// base tier value, times an item-type factor, times a loot factor. Second, an item with no
    /// AssociatedGodId gets a god by the first matching rule, in this order. Sword, spear, dagger
    /// or unarmed goes to mars. Shield, sledgehammer, axe, pickaxe or shovel goes to vulcan.
    /// Crossbow, arrow, bow, javelin, quiver, quiver ammo, ammo box or back gear goes to diana.
    /// Trinket, spell tome, or Flags exactly equal to Money goes to mercury. The Food flag goes to
    /// ceres. Anything else keeps an empty god id.
    /// </summary>
    private static void AutomaticGodAssign(List<ItemData> items)
    {
        // Maps WorshipTier to a starting value, then scales it by ValueMultiplier when that is
        // positive. For example, tier 2 with multiplier 1.5 gives 1000 × 1.5 = 1500.
        float GetBaseTierValue(ItemData item)
        {
            // Matches exact float constants, so a tier such as 1.5 or 5 falls to the default of 0.
            // That zero stays zero through every later factor, so the item is skipped.
            float baseValue = item.Worship.WorshipTier switch
            {
                0 => 5,
                0.5f => 50,
                1 => 100,
                2 => 1000,
                3 => 10000,
                4 => 100000,
                _ => 0
            };

            // A multiplier of zero or below counts as unset and leaves the base value as it is.
            if (item.Worship.ValueMultiplier > 0)
                baseValue *= item.Worship.ValueMultiplier;

            // Always non-negative here, since every tier value is non-negative and only a positive
            // multiplier is applied.
            return baseValue;
        }

        // Equippable is checked before Usable, so an item with both gets only the equipment
        // factor. An item with neither, or whose type has no branch below, keeps worshipValue
        // unchanged.
        float ModifyWorshipValueFromItemType(ItemData item, float worshipValue)
        {
            var returnValue = worshipValue;
            
            if (item.Equippable != null)
            {
                // A weapon is priced by its class type alone. Its EquipmentType is never consulted
                // once WeaponStats is present.
                if (item.Equippable.WeaponStats != null)
                {
                    switch (item.Equippable.WeaponStats.Class.Type)
                    {
                        case WeaponTypeEnum.Sword:
                        case WeaponTypeEnum.Spear:
                            // A tier 1 sword gives 100 × 3 = 300 before the loot factor.
                            returnValue = worshipValue * 3;
                            break;
                        case WeaponTypeEnum.Sledgehammer:
                            returnValue = worshipValue * 8.5f;
                            break;
                        case WeaponTypeEnum.Dagger:
                            returnValue = worshipValue * 2.5f;
                            break;
                        case WeaponTypeEnum.Bow:
                            returnValue = worshipValue * 3;
                            break;
                        case WeaponTypeEnum.Crossbow:
                            returnValue = worshipValue * 2;
                            break;
                        case WeaponTypeEnum.Shield:
                            returnValue = worshipValue * 5.5f;
                            break;
                        case WeaponTypeEnum.Undefined:
                        case WeaponTypeEnum.Unarmed:
                        case WeaponTypeEnum.GrapplingHook:
                        case WeaponTypeEnum.Quiver:
                            returnValue = worshipValue * 1.2f;
                            break;
                        case WeaponTypeEnum.Arrow:
                            // Ammunition is divided rather than multiplied. A tier 1 arrow gives
                            // 100 / 100 = 1, and a tier 0 arrow gives 0.05, which is still
                            // positive and so is stored.
                            returnValue = worshipValue / 100;
                            break;
                        case WeaponTypeEnum.SpellTome:
                            returnValue = worshipValue * 3;
                            break;
                        case WeaponTypeEnum.Javelin:
                            // A tier 1 javelin gives 100 / 10 = 10.
                            returnValue = worshipValue / 10;
                            break;
                        default:
                            // A weapon type not listed above ends at zero. The caller then skips
                            // the item entirely, including its god assignment.
                            returnValue = 0;
                            break;
                    }
                }
                else if (item.Equippable is { EquipmentType: EquipmentType.QuiverAmmo or EquipmentType.AmmoBox })
                {
                    // Reached only when WeaponStats is null, so these EquipmentType branches cover
                    // non-weapon gear.
                    returnValue = worshipValue * 1.2f;
                }
                else if (item.Equippable is { EquipmentType: EquipmentType.Helmet })
                {
                    returnValue = worshipValue * 8.5f;
                }
                else if (item.Equippable is { EquipmentType: EquipmentType.Armor })
                {
                    // A tier 1 armor piece gives 100 × 12.5 = 1250, the largest equipment factor
                    // here.
                    returnValue = worshipValue * 12.5f;
                }
                else if (item.Equippable is { EquipmentType: EquipmentType.Boots })
                {
                    returnValue = worshipValue * 10.5f;
                }
                else if (item.Equippable!.EquipmentType == EquipmentType.Trinket)
                {
                    returnValue = worshipValue * (8.4f);
                }
                else if (item.Equippable!.EquipmentType == EquipmentType.Back)
                {
                    // Any other EquipmentType, such as the tool types tested later for vulcan,
                    // matches none of these branches and keeps the tier value.
                    returnValue = worshipValue * (11.2f);
                }
            }
            else if (item.Usable != null)
            {
                // Within Healing, the Material flag separates ingredients from finished goods. A
                // tier 1 healing material gives 50, and a tier 1 non-material healing item gives
                // 750.
                if (item.Usable.Type == UsableItem.UsableType.Healing)
                {
                    if (item.Flags.HasFlag(ItemFlag.Material))
                        returnValue = worshipValue / 2;
                    else
                        returnValue = worshipValue * 7.5f;
                }
                else if (item.Flags.HasFlag(ItemFlag.Seed))
                {
                    // Tested only after Healing, so a healing seed takes the healing factor
                    // instead. A tier 1 seed gives 100 / 50 = 2.
                    returnValue = worshipValue / 50;
                }
                else if (item.Usable.Type == UsableItem.UsableType.Poison)
                {
                    // Usable items of any other type, without the Seed flag, keep the tier value.
                    returnValue = worshipValue * 5;
                }
            }

            return returnValue;
        }

        float ModifyWorshipValueFromLootType(ItemData item, float worshipValue)
        {
            // Valuable loot doubles whatever the type step produced. A tier 1 valuable sword gives
            // 300 × 2 = 600.
            if (item.Worship.IsValuableLoot)
                return worshipValue * 2;
            
            return worshipValue;
        }

        // Items with a non-zero Worship.Value skip the calculation and keep their value, but still
        // go through god assignment.
        foreach (var itemData in items)
        {
            // We don't assume values for items that already have them
            if (itemData.Worship.Value == 0)
            {
                // 1. Based on worship tier, we get a base value number
                var val = GetBaseTierValue(itemData);
                
                // 2. Based on some item type, we assume a change to this value
                val = ModifyWorshipValueFromItemType(itemData, val);
                
                // 3. Based on item rarity inside a type, we assume a change to this value
                val = ModifyWorshipValueFromLootType(itemData, val);
                
                // The continue skips the rest of this iteration, so a zero or negative result
                // leaves Value at zero. It also leaves AssociatedGodId untouched, even when a god
                // rule would have matched.
                if (val <= 0)
                    continue;

                // Stored only when positive. A later call would therefore see a non-zero Value and
                // leave it alone.
                itemData.Worship.Value = val;
            }

            // We assume a value for which god this item should be associated with.
            if (string.IsNullOrEmpty(itemData.Worship.AssociatedGodId))
            {
                // Mars, God of Agression, no ranged items
                if (itemData.Equippable is { WeaponStats.Class.Type: WeaponTypeEnum.Sword or WeaponTypeEnum.Spear or WeaponTypeEnum.Dagger or WeaponTypeEnum.Unarmed })
                    itemData.Worship.AssociatedGodId = "mars";
                
                // Vulcan, God of Crafting, tools, meshing items etc
                else if (itemData.Equippable is { WeaponStats.Class.Type: WeaponTypeEnum.Shield or WeaponTypeEnum.Sledgehammer } or { EquipmentType: EquipmentType.Axe or EquipmentType.Pickaxe or EquipmentType.Shovel })
                    itemData.Worship.AssociatedGodId = "vulcan";
                
                // Diana, God of the Hunt, ranged items
                else if (itemData.Equippable is { WeaponStats.Class.Type: WeaponTypeEnum.Crossbow or WeaponTypeEnum.Arrow or WeaponTypeEnum.Bow or WeaponTypeEnum.Javelin or WeaponTypeEnum.Quiver } or { EquipmentType: EquipmentType.QuiverAmmo or EquipmentType.AmmoBox or EquipmentType.Back } )
                    itemData.Worship.AssociatedGodId = "diana";
                
                // Mercury, God of Trade, trinkets, tomes and money
                else if (itemData.Equippable is {EquipmentType: EquipmentType.Trinket} or {WeaponStats.Class.Type: WeaponTypeEnum.SpellTome } || itemData.Flags == ItemFlag.Money)
                    itemData.Worship.AssociatedGodId = "mercury";
                
                // Ceres, Goddess of Agriculture, food items
                else if (itemData.Flags.HasFlag(ItemFlag.Food))
                    itemData.Worship.AssociatedGodId = "ceres";
            }
        }
    }


    /// <summary>
    /// Returns fifteen jobs whose Ids start with "job:". MName and FName differ only for the
    /// priest. In MaxLevelUpgradeSteps, each array rises and ends at 10, except the unemployed
    /// job's single 0.
    /// </summary>
    public static List<JobData> SetupJobs()
    {
        var retVal = new List<JobData>();
        // The blacksmith's three steps, 4, 7 and 10, recur for the baker, farmer, leatherworker,
        // merchant and carrier. Other jobs use four steps or fewer.
        retVal.Add(new JobData()
        {
            Id = "job:blacksmith",
            MName = "Blacksmith",
            FName = "Blacksmith",
            UiJobControlFlags = UiJobControls.BlacksmithControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "vulcan",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "blacksmith"
        });
        // The lumberjack is tied to diana, while the lumber yard icon and LumberjackControls flags
        // are shared with other gathering jobs.
        retVal.Add(new JobData()
        {
            Id = "job:lumberjack",
            MName = "Lumberjack",
            FName = "Lumberjack",
            UiJobControlFlags = UiJobControls.LumberjackControls,
            MaxLevelUpgradeSteps = new int[]{ 3, 6, 8, 10 },
            AssociatedGodId = "diana",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "lumber_yard"
        });
        // The miner reuses LumberjackControls rather than its own control set. It is tied to mars,
        // which the item rules also pair with melee weapons.
        retVal.Add(new JobData()
        {
            Id = "job:miner",
            MName = "Miner",
            FName = "Miner",
            UiJobControlFlags = UiJobControls.LumberjackControls,
            MaxLevelUpgradeSteps = new int[]{ 3, 6, 8, 10 },
            AssociatedGodId = "mars",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "quarry"
        });
        // The carpenter uses BlacksmithControls with the four-step upgrade array and is tied to
        // ceres.
        retVal.Add(new JobData()
        {
            Id = "job:carpenter",
            MName = "Carpenter",
            FName = "Carpenter",
            UiJobControlFlags = UiJobControls.BlacksmithControls,
            MaxLevelUpgradeSteps = new int[]{ 3, 6, 8, 10 },
            AssociatedGodId = "ceres",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "carpenter"
        });
        retVal.Add(new JobData()
        {
            Id = "job:baker",
            MName = "Baker",
            FName = "Baker",
            UiJobControlFlags = UiJobControls.BlacksmithControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "ceres",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "bakery"
        });
        // Ceres is the god for three jobs: carpenter, baker and farmer.
        retVal.Add(new JobData()
        {
            Id = "job:farmer",
            MName = "Farmer",
            FName = "Farmer",
            UiJobControlFlags = UiJobControls.LumberjackControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "ceres",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "farmstead"
        });
        retVal.Add(new JobData()
        {
            Id = "job:leatherworker",
            MName = "Leatherworker",
            FName = "Leatherworker",
            UiJobControlFlags = UiJobControls.BlacksmithControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "diana",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "leatherworker"
        });
        // The merchant is the only job with UiJobControls.Shop.
        retVal.Add(new JobData()
        {
            Id = "job:merchant",
            MName = "Merchant",
            FName = "Merchant",
            UiJobControlFlags = UiJobControls.Shop,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "mercury",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "market"
        });
        // Digger and blacksmith are the two jobs tied to vulcan.
        retVal.Add(new JobData()
        {
            Id = "job:digger",
            MName = "Digger",
            FName = "Digger",
            UiJobControlFlags = UiJobControls.LumberjackControls,
            MaxLevelUpgradeSteps = new int[]{ 3, 6, 8, 10 },
            AssociatedGodId = "vulcan",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "clay_pit"
        });
        // Philosopher and potter have only two upgrade steps, 4 and 10.
        retVal.Add(new JobData()
        {
            Id = "job:philosopher",
            MName = "Philosopher",
            FName = "Philosopher",
            UiJobControlFlags = UiJobControls.LumberjackControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 10 },
            AssociatedGodId = "mercury",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "university"
        });
        // The only place in this file that references the venus god id.
        retVal.Add(new JobData()
        {
            Id = "job:potter",
            MName = "Potter",
            FName = "Potter",
            UiJobControlFlags = UiJobControls.BlacksmithControls,
            MaxLevelUpgradeSteps = new int[]{ 4, 10 },
            AssociatedGodId = "venus",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = true,
            Icon = "pottery"
        });
        // The carrier is the only job that sets PartOfCitizenGeneration to false explicitly. It
        // also has no UI controls.
        retVal.Add(new JobData()
        {
            Id = "job:carrier",
            MName = "Carrier",
            FName = "Carrier",
            UiJobControlFlags = UiJobControls.None,
            MaxLevelUpgradeSteps = new int[]{ 4, 7, 10 },
            AssociatedGodId = "mercury",
            WorshipPerLevel = 10,
            PartOfCitizenGeneration = false,
            Icon = "trading_post"
        });
        // Sculptor, priest and unemployed set no AssociatedGodId, WorshipPerLevel or
        // PartOfCitizenGeneration. They keep whatever defaults JobData gives those members. The
        // sculptor is the only job using Furniture controls.
        retVal.Add(new JobData()
        {
            Id = "job:sculptor",
            MName = "Sculptor",
            FName = "Sculptor",
            UiJobControlFlags = UiJobControls.Furniture,
            MaxLevelUpgradeSteps = new int[]{ 10 },
            Icon = "sculptor"
        });
        // The only job whose FName differs from its MName.
        retVal.Add(new JobData()
        {
            Id = "job:priest",
            MName = "Priest",
            FName = "Priestess",
            UiJobControlFlags = UiJobControls.None,
            MaxLevelUpgradeSteps = new int[]{ 10 },
            Icon = "temple"
        });
        // A single upgrade step of 0 sets this job apart from every other job, whose step lists
        // end at 10.
        retVal.Add(new JobData()
        {
            Id = "job:unemployed",
            MName = "Otiosus",
            FName = "Otiosus",
            UiJobControlFlags = UiJobControls.None,
            MaxLevelUpgradeSteps = new int[]{0},
            Icon = "insula"
        });
        return retVal;
    }

    /// <summary>
    /// Returns two repeatable offerings. Each asks for RequirementAmount of the item named by
    /// RequirementId in exchange for WorshipRewardAmount.
    /// </summary>
    public static List<Offering> SetupOfferings()
    {
        return new List<Offering>
        {
            new()
            {
                // Ten planks, or six bones in the next entry, each yield one worship. The
                // RequirementId strings use the same "material:" form as item ids.
                Id = "offering:r:planks:0",
                Type = OfferingType.Repeatable,
                IconId = "wood_plank",
                Name = "Planks",
                RequirementAmount = 10,
                RequirementId = "material:wood_plank",
                RequirementType = OfferingRequirementType.Items,
                WorshipRewardAmount = 1
            },
            new()
            {
                Id = "offering:r:bone:0",
                Type = OfferingType.Repeatable,
                IconId = "bone",
                Name = "Bones",
                RequirementAmount = 6,
                RequirementId = "material:bone",
                RequirementType = OfferingRequirementType.Items,
                WorshipRewardAmount = 1
            },
        };
    }

    /// <summary>
    /// Returns eight player classes. Each lists starting clothes by item id, starts with one class
    /// item plus five food:meat_small, and names one bonus skill.
    /// </summary>
    public static List<PlayerClassModel> SetupPlayerClasses()
    {
        var retVal = new List<PlayerClassModel>();
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:woodcutter",
            DisplayName = "Woodcutter",
            StartingClothes = new()
            {
                "armor:civilian:1",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    // Class items and clothes are given as id strings only. Nothing here checks
                    // them against the list SetupItems builds.
                    ItemId = "axe:flint",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:woodcutting"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:miner",
            DisplayName = "Miner",
            StartingClothes = new()
            {
                "armor:civilian:2",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    ItemId = "pickaxe:flint",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:mining"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:mechanicus",
            DisplayName = "Mechanicus",
            StartingClothes = new()
            {
                "armor:civilian:8",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    // The Mechanicus starts with a placeable workbench rather than a tool or
                    // weapon, paired with the construction skill.
                    ItemId = "placeable:workbench",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:construction"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:gladiator",
            DisplayName = "Gladiator",
            StartingClothes = new()
            {
                "armor:civilian:3",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    ItemId = "weapon:flint:sword",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:swords"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:legionary",
            DisplayName = "Legionary",
            StartingClothes = new()
            {
                "armor:civilian:4",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    ItemId = "weapon:flint:spear",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:spears"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:phalanx",
            DisplayName = "Phalanx",
            StartingClothes = new()
            {
                "armor:civilian:7",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    // The shield is the Phalanx's only starting weapon. AutomaticGodAssign would
                    // link such an item to vulcan unless it already has a god.
                    ItemId = "weapon:wood:shield",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:shields"
        });
        // The Lobber is the only class whose StartingClothes has one entry, with no civilian legs
        // piece.
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:lobber",
            DisplayName = "Lobber",
            StartingClothes = new()
            {
                "armor:civilian:9"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    // A trinket stands in for a weapon here, paired with the throwing skill.
                    ItemId = "trinket:wrist_wraps",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:throwing"
        });
        retVal.Add(new PlayerClassModel()
        {
            Id = "player_class:scholar",
            DisplayName = "Scholar",
            StartingClothes = new()
            {
                "armor:civilian:6",
                "armor:civilian:legs"
            },
            StartingInventory = new()
            {
                new ItemAmount()
                {
                    // The Scholar's scroll goes with the tomes skill.
                    ItemId = "weapon:novice:scroll",
                    Amount = 1
                },
                new ItemAmount()
                {
                    ItemId = "food:meat_small",
                    Amount = 5
                }
            },
            BonusSkill = "skill:tomes"
        });
        
        return retVal;
    }

    /// <summary>
    /// The four helpers each append to the same list, so quests appear in the order personal,
    /// citizen, god, then NPC.
    /// </summary>
    public static List<QuestData> SetupQuests()
    {
        var retVal = new List<QuestData>();
        SetupPersonalQuests(retVal);
        SetupCitizenQuests(retVal);
        SetupGodQuests(retVal);
        SetupNpcQuests(retVal);
        return retVal;
    }
}
