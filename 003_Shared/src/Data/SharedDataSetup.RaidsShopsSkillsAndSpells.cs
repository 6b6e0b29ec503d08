/*
 * Builds the static game-data lists for raids, merchant shops and skills from hard-coded object
 * initializers, and gathers spells by handing one list to six helpers in another class. Each Setup
 * method creates a fresh list on every call, appends entries in a fixed order and returns it, so
 * list order always matches the order of the Add calls. Records are identified by string ids such
 * as "raid:satyr" or "forest:3". They refer to other data only through ids: spawn tables, drop
 * tables, entity ids, injury auras and item ids. The raid, shop and skill methods read no state
 * from outside the method.
 */
using Shared.Data.DataModels;
using Shared.Data.Spells;
using Shared.Text;
using Shared.Models;
using Shared.Models.Shops;
using Shared.Models.Spells;

namespace Shared.Data;

public partial class SharedDataSetup
{
    /// <summary>
    /// Returns nine raid definitions. Two patterns hold across every entry and should be kept when
    /// adding one. Id always equals SpawnTableId. The drop table suffix is always Tier minus one,
    /// so Tier 1 raids use "droptable:raid:tier:0" and Tier 3 raids use "droptable:raid:tier:2".
    /// Three raids (rats, fallen:1 and pyzifax) set Weight to 0; the other six use values from 0.08
    /// up to 1.5. Seven of the nine raids use a TimeBetweenSpawnsMultiplier of 0.33.
    /// </summary>
    public static List<RaidData> SetupRaids()
    {
        // A new list is built on each call, so a caller that mutates the result does not affect
        // later calls.
        List<RaidData> data = new List<RaidData>();

        // These eight injury aura ids live in one array instance, and seven raids assign it to
        // PossibleInjuries by reference. Writing into that array through any one of those raids
        // after setup changes the injury pool of all seven. The rat and potman raids build their
        // own smaller arrays instead.
        var injuries = new string[] { "citizen_aura:injury:broken_arm", "citizen_aura:injury:broken_leg", "citizen_aura:injury:concussion", "citizen_aura:injury:tetanus", "citizen_aura:injury:tinnitus", "citizen_aura:injury:wounded_eye", "citizen_aura:injury:broken_rib", "citizen_aura:injury:infected_wound" };
        
        // Entity weights rise with the size of the rat: Rat 1, RatBig 4, RatGiant 7.
        // MaxResourcesLostRatio is 0 here. The injury pool holds only two entries, wounded eye and
        // infected wound.
        data.Add(new()
        {
            Id = "raid:rats",
            NameKey = "Rat Infestation",
            NameIndefiniteFormKey = "a Rat infestation",
            SpawnTableId = "raid:rats",
            Tier = 1,
            RaidSize = 30,
            RaidSizeVariance = 0.15f,
            Weight = 0f,
            PlayerScaling = 0.2f,
            EntityProgressWeights =
            {
                { EntityIds.Rat, 1f },
                { EntityIds.RatBig, 4f },
                { EntityIds.RatGiant, 7f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.1f,
            SpawnCapMultiplier = 1.5f,
            LoyaltyGain = 10f,
            BonusDropTableChance = 0.04f,
            DropTableId = "droptable:raid:tier:0",
            MaxLoyaltyLoss = 10f,
            MaxCitizenKillRatio = 0.05f,
            MaxCitizenInjuryChance = 0.3f,
            MaxResourcesLostRatio = 0f,
            PossibleInjuries = new [] { "citizen_aura:injury:wounded_eye", "citizen_aura:injury:infected_wound" },
            LoseItemsMoneyAmount = 400
        });
        
        // Of the loss fields, only MaxLoyaltyLoss, MaxCitizenInjuryChance and
        // MaxResourcesLostRatio (0.75) are nonzero. MaxCitizenKillRatio and LoseItemsMoneyAmount
        // are both 0, and the injury pool is concussion alone.
        data.Add(new()
        {
            Id = "raid:potmen",
            NameKey = "Potman Raid",
            NameIndefiniteFormKey = "a Potman raid",
            SpawnTableId = "raid:potmen",
            Tier = 1,
            RaidSize = 22,
            RaidSizeVariance = 0.1f,
            Weight = 0.8f,
            PlayerScaling = 0.2f,
            EntityProgressWeights =
            {
                { EntityIds.Potman, 1f },
                { EntityIds.Ashman, 4f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.1f,
            SpawnCapMultiplier = 1.5f,
            LoyaltyGain = 10f,
            BonusDropTableChance = 0.05f,
            DropTableId = "droptable:raid:tier:0",
            MaxLoyaltyLoss = 10f,
            MaxCitizenKillRatio = 0f,
            MaxCitizenInjuryChance = 0.3f,
            MaxResourcesLostRatio = 0.75f,
            PossibleInjuries = new [] { "citizen_aura:injury:concussion" },
            LoseItemsMoneyAmount = 0
        });

        // This has the largest RaidSize among the Tier 1 raids (120) and the highest Weight of all
        // nine (1.5). Its TimeBetweenSpawnsMultiplier of 0.55 differs from the 0.33 most raids
        // use.
        data.Add(new()
        {
            Id = "raid:grey_satyr",
            NameKey = "Forest Satyr Raid",
            NameIndefiniteFormKey = "a Forest Satyr raid",
            SpawnTableId = "raid:grey_satyr",
            Tier = 1,
            RaidSize = 120,
            RaidSizeVariance = 0.2f,
            Weight = 1.5f,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                { EntityIds.GreySatyrBrute, 5f },
                { EntityIds.GreySatyrBarbarian, 2f },
                { EntityIds.GreySatyrRanger, 3f },
                { EntityIds.GreySatyrTiny, 1.5f }
            },
            TimeBetweenSpawnsMultiplier = 0.55f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.015f,
            SpawnCapMultiplier = 1.5f,
            LoyaltyGain = 15f,
            BonusDropTableChance = 0.08f,
            DropTableId = "droptable:raid:tier:0",
            MaxLoyaltyLoss = 20f,
            MaxCitizenKillRatio = 0.15f,
            MaxCitizenInjuryChance = 0.3f,
            MaxResourcesLostRatio = 0.4f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 700
        });

        // This is the only raid that sets IsNightRaidOnly to true, and its Weight is 0. Entity
        // weights run from 0.66 for FallenCrawler up to 15 for MagusMars. Its
        // MaxCitizenInjuryChance of 0.75 is the highest value, shared only with fallen:3.
        data.Add(new()
        {
            Id = "raid:fallen:1",
            NameKey = "Fallen Horde",
            NameIndefiniteFormKey = "a Fallen horde",
            SpawnTableId = "raid:fallen:1",
            Tier = 1,
            RaidSize = 100,
            RaidSizeVariance = 0.1f,
            Weight = 0f,
            IsNightRaidOnly = true,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                
                { EntityIds.FallenBloat, 3f },
                { EntityIds.FallenCenturion, 12f },
                { EntityIds.FallenCrawler, 0.66f },
                { EntityIds.Fallen, 1f },
                { EntityIds.JumpingSkull, 2f },
                { EntityIds.MagusMars, 15f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.01f,
            SpawnCapMultiplier = 2f,
            LoyaltyGain = 15f,
            BonusDropTableChance = 0.08f,
            DropTableId = "droptable:raid:tier:0",
            MaxLoyaltyLoss = 20f,
            MaxCitizenKillRatio = 0.15f,
            MaxCitizenInjuryChance = 0.75f,
            MaxResourcesLostRatio = 0f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 700
        });

        
        // This uses the same four satyr roles and weights (5, 2, 3, 1.5) as the forest satyr raid.
        // It moves to Tier 2 with size 180 and drop table tier 1, and every loss field is larger.
        // The pyzifax raid reuses this exact entity set.
        data.Add(new()
        {
            Id = "raid:satyr",
            NameKey = "Desert Satyr Raid",
            NameIndefiniteFormKey = "a Desert Satyr raid",
            SpawnTableId = "raid:satyr",
            Tier = 2,
            RaidSize = 180,
            RaidSizeVariance = 0.2f,
            Weight = 1f,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                { EntityIds.SatyrBrute, 5f },
                { EntityIds.SatyrBarbarian, 2f },
                { EntityIds.SatyrRanger, 3f },
                { EntityIds.SatyrTiny, 1.5f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.02f,
            SpawnCapMultiplier = 1.5f,
            LoyaltyGain = 20f,
            BonusDropTableChance = 0.1f,
            DropTableId = "droptable:raid:tier:1",
            MaxLoyaltyLoss = 25f,
            MaxCitizenKillRatio = 0.2f,
            MaxCitizenInjuryChance = 0.5f,
            MaxResourcesLostRatio = 0.45f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 1000
        });

        // IsNightRaidOnly is set explicitly to false here; the other raids apart from fallen:1
        // leave it at the RaidData default. Weight 0.08 is the smallest nonzero weight in the
        // list. The Gorgon entry at 30 is the heaviest entity in this raid.
        data.Add(new()
        {
            Id = "raid:gorgons",
            NameKey = "Gorgon Raid",
            NameIndefiniteFormKey = "a Gorgon raid",
            SpawnTableId = "raid:gorgons",
            Tier = 2,
            RaidSize = 260,
            RaidSizeVariance = 0.1f,
            Weight = 0.08f,
            IsNightRaidOnly = false,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                { EntityIds.Gorgon, 30f },
                
                { EntityIds.ScorpionBig, 5f },
                { EntityIds.ScorpionSmall, 1f },
                { EntityIds.Snake, 2f },
                { EntityIds.CrabRock, 4f },
                { EntityIds.Vulture, 8f },
                { EntityIds.MagusMars, 15f },
                { EntityIds.MagusMercury, 15f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.05f,
            SpawnCapMultiplier = 2f,
            LoyaltyGain = 35f,
            BonusDropTableChance = 0.08f,
            DropTableId = "droptable:raid:tier:1",
            MaxLoyaltyLoss = 30f,
            MaxCitizenKillRatio = 0.12f,
            MaxCitizenInjuryChance = 0.66f,
            MaxResourcesLostRatio = 0f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 1500
        });

        // Tier 3 entry. Its RaidSize of 400 matches fallen:3 as the largest. It has the highest
        // SpawnCapMultiplier (2.5) and the highest LoseItemsMoneyAmount (5000). LavaConstruct at
        // 40 is the largest entity weight in any raid.
        data.Add(new()
        {
            Id = "raid:cyclopelli",
            NameKey = "Cyclopelli Siege",
            NameIndefiniteFormKey = "a Cyclopelli siege",
            SpawnTableId = "raid:cyclopelli",
            Tier = 3,
            RaidSize = 400,
            RaidSizeVariance = 0.1f,
            Weight = 1f,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                { EntityIds.MasterEngineer, 20f },
                { EntityIds.Engineer, 5f },
                { EntityIds.LavaConstruct, 40f },
                { EntityIds.FireElemental, 8f },
                { EntityIds.MagusCeres, 15f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.03f,
            SpawnCapMultiplier = 2.5f,
            LoyaltyGain = 50f,
            BonusDropTableChance = 0.07f,
            DropTableId = "droptable:raid:tier:2",
            MaxLoyaltyLoss = 25f,
            MaxCitizenKillRatio = 0.10f,
            MaxCitizenInjuryChance = 0.50f,
            MaxResourcesLostRatio = 0.75f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 5000
        });

        
        // This is the Tier 3 counterpart of fallen:1, using burning fallen variants plus ashen
        // skeletons. Unlike fallen:1, it leaves IsNightRaidOnly unset and has Weight 1.
        data.Add(new()
        {
            Id = "raid:fallen:3",
            NameKey = "Burning Fallen Horde",
            NameIndefiniteFormKey = "a Burning Fallen horde",
            SpawnTableId = "raid:fallen:3",
            Tier = 3,
            RaidSize = 400,
            RaidSizeVariance = 0.1f,
            Weight = 1f,
            PlayerScaling = 0.44f,
            EntityProgressWeights =
            {
                { EntityIds.BurningFallen, 4f },
                { EntityIds.BurningFallenBloat, 12f },
                { EntityIds.BurningFallenCrawler, 2f },
                { EntityIds.BurningFallenCenturion, 20f },
                { EntityIds.AshenSkeletonArcher, 15f },
                { EntityIds.AshenSkeletonWarrior, 12f }
            },
            TimeBetweenSpawnsMultiplier = 0.33f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0.04f,
            SpawnCapMultiplier = 2f,
            LoyaltyGain = 40f,
            BonusDropTableChance = 0.05f,
            DropTableId = "droptable:raid:tier:2",
            MaxLoyaltyLoss = 20f,
            MaxCitizenKillRatio = 0.15f,
            MaxCitizenInjuryChance = 0.75f,
            MaxResourcesLostRatio = 0f,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 2500
        });

        // This reuses the desert satyr entity set at Tier 1. It is the only raid with both
        // RaidSizeVariance and EliteChance at 0. Its BonusDropTableChance of 0.16 is the highest
        // of the nine, and its Weight is 0. MaxResourcesLostRatio is written as the int literal 0,
        // which converts implicitly to float.
        data.Add(new()
        {
            Id = "raid:pyzifax",
            NameKey = "Pyzifax Siege",
            NameIndefiniteFormKey = "a Pyzifax siege",
            SpawnTableId = "raid:pyzifax",
            Tier = 1,
            RaidSize = 110,
            RaidSizeVariance = 0f,
            Weight = 0f,
            PlayerScaling = 0.40f,
            EntityProgressWeights =
            {
                { EntityIds.SatyrBrute, 5f },
                { EntityIds.SatyrBarbarian, 2f },
                { EntityIds.SatyrRanger, 3f },
                { EntityIds.SatyrTiny, 1.5f }
            },
            TimeBetweenSpawnsMultiplier = 0.7f,
            SpawnChanceMultiplier = 1f,
            EliteChance = 0f,
            SpawnCapMultiplier = 1.2f,
            LoyaltyGain = 15f,
            BonusDropTableChance = 0.16f,
            DropTableId = "droptable:raid:tier:0",
            MaxLoyaltyLoss = 5f,
            MaxCitizenKillRatio = 0f,
            MaxCitizenInjuryChance = 0.4f,
            MaxResourcesLostRatio = 0,
            PossibleInjuries = injuries,
            LoseItemsMoneyAmount = 100
        });

        // The caller receives the raids in the order they were added above.
        return data;
    }
    
    /// <summary>
    /// Returns merchant stock definitions in three groups. General shops set neither BiomeCategory
    /// nor ExtraGoodsWorship. Biome shops set BiomeCategory. Extra-goods shops set
    /// ExtraGoodsWorship to true. In every shop the number after the colon in Id equals
    /// MerchantLevel; for example, "forest:7" has level 7.
    /// </summary>
    public static List<Shop> SetupShops()
    {
        var shops = new List<Shop>();

        // The general shops cover levels 1 through 6, one shop per level with no gaps.
        shops.Add(new Shop
        {
            Id = "all:1",
            ItemIds = new string[]
            {
                "material:flint_shard",
                "material:wood_stick",
                "material:wood_plank",
                "ammo:flint:arrow",
                "torch:0"
            },
            MerchantLevel = 1
        });
        
        shops.Add(new Shop
        {
            Id = "all:2",
            ItemIds = new string[]
            {
                "material:empty_pot"
            },
            MerchantLevel = 2
        });
        
        // Every item in this tier is a tile id: dirt plus plains and dry-plains grass variants.
        shops.Add(new Shop
        {
            Id = "all:3",
            ItemIds = new string[]
            {
                "tile:dirt",
                "tile:grass:plains",
                "tile:tall_grass:plains",
                "tile:grass:dry_plains",
                "tile:tall_grass:dry_plains"
            },
            MerchantLevel = 3
        });

        // This level pairs a minor health potion with a misc item. Level 6 later offers the base
        // health potion.
        shops.Add(new Shop
        {
            Id = "all:4",
            ItemIds = new string[]
            {
                "potion:health:minor:0",
                "misc:canteen_of_youth"
            },
            MerchantLevel = 4
        });
        
        shops.Add(new Shop
        {
            Id = "all:5",
            ItemIds = new string[]
            {
                "ammo:copper:arrow"
            },
            MerchantLevel = 5
        });

        shops.Add(new Shop
        {
            Id = "all:6",
            ItemIds = new string[]
            {
                "potion:health:base:0"
            },
            MerchantLevel = 6
        });


        // Biome shops

        shops.Add(new Shop
        {
            Id = "plains:1",
            BiomeCategory = "plains",
            ItemIds = new string[] 
            { 
                "recipe:trinket:fallen_cape", 
                "food:dates",
                "food:onion"
            },
            MerchantLevel = 1
        });
        
        // Plains and forest shops at levels 1 to 3 stock identical food lists. At level 1 the only
        // difference is the trinket recipe (fallen_cape versus barkback). Editing one biome's food
        // does not update the other, because each list is a separate array.
        shops.Add(new Shop
        {
            Id = "plains:2",
            BiomeCategory = "plains",
            ItemIds = new string[] 
            { 
                "food:cheese",
                "food:fish"
            },
            MerchantLevel = 2
        });
        
        shops.Add(new Shop
        {
            Id = "plains:3",
            BiomeCategory = "plains",
            ItemIds = new string[] 
            { 
                "food:eel",
                "food:pomegranate"
            },
            MerchantLevel = 3
        });
        
        // This is the forest counterpart of plains:1: the same dates and onion, with the barkback
        // recipe in place of the fallen cape.
        shops.Add(new Shop
        {
            Id = "forest:1",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "recipe:trinket:barkback", 
                "food:dates",
                "food:onion"
            },
            MerchantLevel = 1
        });
        
        shops.Add(new Shop
        {
            Id = "forest:2",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "food:cheese",
                "food:fish"
            },
            MerchantLevel = 2
        });
        
        shops.Add(new Shop
        {
            Id = "forest:3",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "food:eel",
                "food:pomegranate"
            },
            MerchantLevel = 3
        });
        
        // Forest levels run 1 to 5 and then jump to 7; no forest shop has level 6. Levels 4 and up
        // sell seeds rather than food.
        shops.Add(new Shop
        {
            Id = "forest:4",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "seed:berry:redcurrant"
            },
            MerchantLevel = 4
        });
        
        shops.Add(new Shop
        {
            Id = "forest:5",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "seed:berry:whitecurrant",
                "seed:berry:blackberry"
            },
            MerchantLevel = 5
        });
        
        // The comma after the last item is legal in a C# array initializer and adds no element, so
        // this array holds three seeds.
        shops.Add(new Shop
        {
            Id = "forest:7",
            BiomeCategory = "forest",
            ItemIds = new string[] 
            { 
                "seed:mushroom:chanterelle",
                "seed:mushroom:boletus",
                "seed:mushroom:amanita",
            },
            MerchantLevel = 7
        });
        
        // The desert shops exist only at levels 1 and 5. This array also ends in a trailing comma
        // that adds no fifth element.
        shops.Add(new Shop
        {
            Id = "desert:1",
            BiomeCategory = "desert",
            ItemIds = new string[] 
            { 
                "tile:sand:desert", 
                "recipe:trinket:bedouin_cloak",
                "furniture:drum",
                "furniture:lyre",
            },
            MerchantLevel = 1
        });
        
        shops.Add(new Shop
        {
            Id = "desert:5",
            BiomeCategory = "desert",
            ItemIds = new string[]
            {
                "seed:aloe_vera"
            },
            MerchantLevel = 5
        });
        
        // The Id prefix is "volcano" but BiomeCategory is "volcanic", so the Id prefix cannot
        // stand in for the biome key. Its two items are the same as the first two of desert:1.
        shops.Add(new Shop
        {
            Id = "volcano:1",
            BiomeCategory = "volcanic",
            ItemIds = new string[] 
            { 
                "tile:sand:desert", 
                "recipe:trinket:bedouin_cloak"
            },
            MerchantLevel = 1
        });

        shops.Add(new Shop
        {
            Id = "volcano:5",
            BiomeCategory = "volcanic",
            ItemIds = new string[]
            {
                "seed:pepper"
            },
            MerchantLevel = 5
        });
        
        // The extra-goods shops set no BiomeCategory and use levels 1, 2, 4 and 5; no extra-goods
        // shop has level 3.
        shops.Add(new Shop
        {
            Id = "extra_goods:1",
            ExtraGoodsWorship = true,
            ItemIds = new string[]
            {
                "armor:adventuring:legs",
                "armor:adventuring:head"
            },
            MerchantLevel = 1
        });
        
        shops.Add(new Shop
        {
            Id = "extra_goods:2",
            ExtraGoodsWorship = true,
            ItemIds = new string[]
            {
                "back:adventuring_cloak",
                "back:thick_cloak"
            },
            MerchantLevel = 2
        });
        
        shops.Add(new Shop
        {
            Id = "extra_goods:4",
            ExtraGoodsWorship = true,
            ItemIds = new string[]
            {
                "torch:1"
            },
            MerchantLevel = 4
        });
        
        shops.Add(new Shop
        {
            Id = "extra_goods:5",
            ExtraGoodsWorship = true,
            ItemIds = new string[]
            {
                "trinket:lucky_dice",
                "trinket:lobber_wristguard"
            },
            MerchantLevel = 5
        });

        // The caller receives the shops in insertion order: general, then biome, then extra goods.
        return shops;
    }

    /// <summary>
    /// Returns thirteen skill definitions. Each Description is a composite format string with a
    /// single {0} placeholder; nothing in this file fills it. Weapon and combat skills use an
    /// ExperienceGainFactor of 0.4. Woodcutting and mining use 1, and construction sits between
    /// them at 0.66.
    /// </summary>
    public static List<SkillData> SetupSkills()
    {
        List<SkillData> skills = new List<SkillData>();
        
        skills.Add(new SkillData
        {
            Id = "skill:crossbows",
            Name = "Crossbows",
            Value = 0.3f,
            ExperienceGainFactor = 0.4f,
            Icon = "crossbow",
            Description = "Increases damage done with crossbows by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:swords",
            Name = "Swords",
            Value = 0.30f,
            ExperienceGainFactor = 0.4f,
            Icon = "sword",
            Description = "Increases damage done with swords by {0}"
        });
        
        // Value is -0.5, the only negative Value among the skills. This description talks about
        // reducing blocking energy cost rather than raising damage.
        skills.Add(new SkillData
        {
            Id = "skill:shields",
            Name = "Shields",
            Value = -0.5f,
            ExperienceGainFactor = 0.4f,
            Icon = "shield",
            Description = "Reduces energy cost from blocking by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:spears",
            Name = "Spears",
            Value = 0.30f,
            ExperienceGainFactor = 0.4f,
            Icon = "spear:iron",
            Description = "Increases damage done with spears by {0}"
        });
        
        // Woodcutting and mining both use Value 1 and ExperienceGainFactor 1. These are well above
        // the 0.3 Value and 0.4 factor that most combat skills use.
        skills.Add(new SkillData
        {
            Id = "skill:woodcutting",
            Name = "Woodcutting",
            Value = 1f,
            ExperienceGainFactor = 1f,
            Icon = "axe:bronze",
            Description = "Increases damage done to trees by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:mining",
            Name = "Mining",
            Value = 1f,
            ExperienceGainFactor = 1f,
            Icon = "pickaxe:bronze",
            Description = "Increases damage done to rocks and veins by {0}"
        });
        
        // Construction uses Value 0.8 and ExperienceGainFactor 0.66, which places it between the
        // gathering skills and the combat skills.
        skills.Add(new SkillData
        {
            Id = "skill:construction",
            Name = "Construction",
            Value = 0.8f,
            ExperienceGainFactor = 0.66f,
            Icon = "trowel",
            Description = "Increases the progress done by each hit when constructing by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:throwing",
            Name = "Throwing",
            Value = 0.3f,
            ExperienceGainFactor = 0.4f,
            Icon = "ui:throwing_damage_bonus",
            Description = "Increases damage done with thrown objects by {0}"
        });
        
        // Value 0.5 is higher than the 0.3 used by the other damage-dealing combat skills.
        skills.Add(new SkillData
        {
            Id = "skill:unarmed",
            Name = "Unarmed",
            Value = 0.5f,
            ExperienceGainFactor = 0.4f,
            Icon = "fist_clutched",
            Description = "Increases damage done with unarmed attacks by {0}"
        });
        
        // The Id says "tomes" while Name and Description say scrolls. Code that finds this skill
        // by Id needs the string "skill:tomes", not the display name.
        skills.Add(new SkillData
        {
            Id = "skill:tomes",
            Name = "Scrolls",
            Value = 0.3f,
            ExperienceGainFactor = 0.4f,
            Icon = "scroll:blue",
            Description = "Increases damage done with scrolls by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:daggers",
            Name = "Daggers",
            Value = 0.3f,
            ExperienceGainFactor = 0.4f,
            Icon = "penetrating_dagger",
            Description = "Increases damage done with daggers by {0}"
        });
        
        skills.Add(new SkillData
        {
            Id = "skill:sledgehammers",
            Name = "Sledgehammers",
            Value = 0.3f,
            ExperienceGainFactor = 0.4f,
            Icon = "bludgeoning",
            Description = "Increases damage done with sledgehammers by {0}"
        });

        skills.Add(new SkillData
        {
            Id = "skill:bows",
            Name = "Bows",
            Value = 0.30f,
            ExperienceGainFactor = 0.4f,
            Icon = "bow",
            Description = "Increases damage done with bows by {0}"
        });

        // The caller receives the skills in the order they were added.
        return skills;
    }

    /// <summary>
    /// Unlike the other Setup methods, this one holds no data itself. It passes one list to six
    /// helpers in Shared.Data.Spells.SharedDataSetup and returns that list. The full namespace is
    /// required because, inside this class, the bare name SharedDataSetup binds to this partial
    /// class rather than to the one in Shared.Data.Spells. Anything the helpers add accumulates in
    /// call order: boss, effects, item, npc, objects, special.
    /// </summary>
    public static List<SpellDataModel> SetupSpells()
    {
        // This single list instance is shared by all six helper calls below and is the object
        // returned.
        var spells = new List<SpellDataModel>();
        
        // Boss spells
        Shared.Data.Spells.SharedDataSetup.SetupBossSpells(spells);
        
        // Effects spells
        Shared.Data.Spells.SharedDataSetup.SetupEffectsSpells(spells);
        
        // Item spells
        Shared.Data.Spells.SharedDataSetup.SetupItemSpells(spells);

        // Npc spells
        Shared.Data.Spells.SharedDataSetup.SetupNpcSpells(spells);
        
        // Objects spells
        Shared.Data.Spells.SharedDataSetup.SetupObjectsSpells(spells);
        
        // Special spells
        Shared.Data.Spells.SharedDataSetup.SetupSpecialSpells(spells);
        
        return spells;
    }
}
