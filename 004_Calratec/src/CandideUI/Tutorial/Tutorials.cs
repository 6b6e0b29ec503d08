/*
 * Tutorial identifiers with explicit numbers that do not follow declaration order; ConstructionUi
 * is nine although SplitStack, declared earlier, is twenty.
 */
namespace Calratec.CandideUI.Tutorial;

public enum Tutorials
{
    /// <summary>
    /// Numbering starts at one, so a default value of zero matches no named member.
    /// </summary>
    Introduction = 1,
    Inventory = 3,
    Equipment = 4,
    PickupEntity = 5,
    PickupItem = 6,
    QuickUseItem = 7,
    QuickEquipItem = 8,
    SplitStack = 20,
    ConstructionUi = 9,
    Dash = 10,
    ChopWood = 11,
    Resources = 20,
    FurnitureMode = 12,
    FirstSetOfTools = 13,
    Buckets = 14,
    SmeltingOres = 15,
    WorldTiers = 16,
    PlayerCrafting = 17,
    Citizens = 18,
    Town = 21,
    Altar = 22,
    GatheringJobs = 23,
    CraftingJobs = 24,
    ConstructionUpgradesUi = 19,
    BaseTutorialComplete = 25,
    // Debug only.
    EarlyAccessMainQuestlineComplete = 30,
}
