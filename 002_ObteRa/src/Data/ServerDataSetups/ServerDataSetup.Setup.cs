using ObteRa.Data.Dungeons;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.DataSystem;
using ObteRa.Models.Quests.EventModels;
using ObteRa.World;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;

namespace ObteRa.Data.ServerDataSetups;

/// <summary>
/// What a server sets up before it loads or makes a world: the way its data files are read, then
/// its databases, each from its setup list.
/// </summary>
public partial class ServerDataSetup
{
    /// <summary>
    /// The folder of the game's content, where the maps are.
    /// </summary>
    public static string ContentPath = Path.Combine(AppContext.BaseDirectory, "Content");

    /// <summary>
    /// Sets up how the data files are read, and reads the maps (the dungeon rooms and places of
    /// interest name them, so they come first).
    /// </summary>
    public void SetupDataFileLoading()
    {
        ServerDataSystem.Setup();
        ServerWorldDataManager.LoadWorldData(ContentPath);
    }

    public void Setup()
    {
        SetupBiomeSpawnTables();
        ServerDropTablesDataBase.AddDropTables(SetupServerDropTables());
        EnemiesBaseConfigDataBase.AddData(ServerDataSetup_EnemiesBaseConfigs.SetupEnemiesBaseConfigs());
        PropsBaseConfigDataBase.AddData(ServerDataSetup_PropsBaseConfigs.SetupPropsBaseConfigs());
        DestructablesBaseConfigDataBase.AddData(ServerDataSetup_DestructablesBaseConfigs.SetupDestructablesBaseConfigs());
        ChallengeDungeonDataBase.AddData(ServerDataSetup_ChallengeDungeons.SetupChallengeDungeons());
        HandcraftedDungeonDataBase.AddData(ServerDataSetup_HandcraftedDungeons.SetupHandcraftedDungeons());
        DungeonRoomDataBase.AddDungeonRoomData(ServerDataSetup_DungeonRooms.SetupDungeonRoomData());
        SetupQuestHandlers();
    }

    /// <summary>
    /// How each kind of quest objective follows the quest events: a kill of the objective's entity
    /// counts one up to the amount wanted; an objective holds once it has that amount. Every kind
    /// of objective that the quests' data uses has its handler.
    /// </summary>
    public static void SetupQuestHandlers()
    {
        QuestEventObjectivesHandlersDataBase.AddData(new Dictionary<Type, (QuestObjective.UpdateObjective Update, QuestObjective.CheckObjective Check)>
        {
            [typeof(KillEntityQuestObjective)] = (UpdateKillEntityObjective, HasTargetAmount),
            [typeof(OfferItemQuestObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(PlayerCollectItemsObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(PlayerEquipItemTypeObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(PlayerInteractObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(HandInItemObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(DiscoverGodObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(ConstructBuildingObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(SpawnConstructionObjective)] = (NoQuestEvent, HasTargetAmount),
            [typeof(RaidVictoryObjective)] = (NoQuestEvent, HasTargetAmount),
        });
    }

    /// <summary>
    /// The objectives of the quests' data that none of the server's quest events advances yet.
    /// </summary>
    private static void NoQuestEvent(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
    }

    private static void UpdateKillEntityObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnEntityKilledEvent killed && objective is KillEntityQuestObjective kill && killed.EntityBaseId == kill.EntityBaseGuid)
        {
            quest.ObjectivesState[objectiveId] = Math.Min(objective.GetAmount(quest, objectiveId) + 1, objective.TargetAmount);
        }
    }

    private static bool HasTargetAmount(QuestInstanceModel quest, string objectiveId, QuestObjective objective)
    {
        return objective.GetAmount(quest, objectiveId) >= objective.TargetAmount;
    }
}
