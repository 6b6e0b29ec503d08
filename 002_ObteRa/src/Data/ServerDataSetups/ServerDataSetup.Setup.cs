using ObteRa.Data.DataModels;
using ObteRa.Data.Dungeons;
using ObteRa.Data.SharedDataSetups;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.DataSystem;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Quests;
using ObteRa.Models.Player;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.Models.Auras;
using ObteRa.Models.Quests.EventModels;
using ObteRa.World;
using Shared.Constants;
using Shared.Data;
using Shared.Models.Construction;
using DorleZa.Shared;
using Shared.Aura;
using Shared;
using Shared.Aura.Args;
using Shared.Combat.Spells.Parameters;
using Shared.Helpers;
using Shared.Inventory.DeltaModels;
using Shared.Entity;
using Shared.Models.Auras;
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
        ChallengeDungeonConfigDataBase.AddData(ServerDataSetup_ChallengeDungeons.SetupChallengeDungeonConfigs());
        HandcraftedDungeonDataBase.AddData(ServerDataSetup_HandcraftedDungeons.SetupHandcraftedDungeons());
        DungeonRoomDataBase.AddDungeonRoomData(ServerDataSetup_DungeonRooms.SetupDungeonRoomData());
        BuildingTypeDataBase.AddBuildingTypes(SetupBuildingTypes());
        ServerWeatherDataBase.AddWeatherData(SetupWeathers());
        ServerDataSetup_DirectionalOffsets.UpdateDirectionalOffsets();
        SetupQuestHandlers();
        ServerEntityAuraTypesDataBase.AddEntityAuraTypes(SetupEntityAuraTypes());
        ServerSpellTypesDataBase.AddSpellTypes(SetupSpellTypes());
        ServerScriptsDataBase.AddServerScripts(SetupServerScripts());
    }

    /// <summary>
    /// The scripts that the items' scripted spells run for their caster: the Canteen of Youth
    /// unlearns its favours, the Firescale Satchel raises its bag's flag by one and gives the bag the
    /// slots that the flag gives, and the Traveler's Coin takes it to where a new player appears.
    /// </summary>
    public static List<ServerScriptData> SetupServerScripts()
    {
        static ServerPlayerCharacter Caster(ServerScriptDataArgs args) => ServerRunState.LoggedInPlayerCharacters[args.CurrentPlayer.EntityId!.Value];
        return
        [
            new() { Id = ScriptedSpell_ScriptIds.ResetFavours, Action = args => FavourServerManager.UnlearnAllFavours(Caster(args)) },
            new() { Id = ScriptedSpell_ScriptIds.BagSpaceIncreaseLvl1, Action = args =>
            {
                var character = Caster(args).Character;
                const string flag = PlayerCharacterFlagNames.BagSpaceIncreaseLvl1;
                character.Flags[flag] = character.Flags.GetValueOrDefault(flag) with { Value1 = character.GetFlagValue1(flag) + 1 };
                var bag = ServerGameState.Inventories[character.CharacterInventoryModel.InventoryId];
                Array.Resize(ref bag.InventorySlots, SharedGlobals.DefaultInventorySize + InventoryHelper.GetBonusSlotsForCharacter(character));
                BaseServer.Instance.SendHostMessageToPeer("player-inventory-space-increased",
                    new PlayerInventorySpaceIncreasedMessage { FlagName = flag, NewFlagValue = character.Flags[flag].Value1, NewInventory = bag }, args.CurrentPlayer.Peer);
            } },
            new() { Id = ScriptedSpell_ScriptIds.CoinTeleportHome, Action = args => WorldServerManager.MovePlayer(Caster(args), args.CurrentPlayer,
                ServerRunState.OutsideWorld?.Id ?? Caster(args).Character.WorldId, PlayerServerManager.SpawnPosition) },
        ];
    }

    /// <summary>
    /// The server's aura types: those the client and the server build alike, and damage and healing
    /// over time, which the server deals. The auras that only a player's own client runs (its flags,
    /// its hits' procs) have no server type.
    /// </summary>
    public static List<EntityAuraTypeData> SetupEntityAuraTypes()
    {
        List<EntityAuraTypeData> auraTypes = [];
        void AddAuraType(string key, Func<EntityAuraInfo, ApplyAuraContext, AbstractAuraArgs?, AbstractAura<EntityWrapper>> create)
        {
            auraTypes.Add(new EntityAuraTypeData { Id = key, CreateAuraAction = create });
        }

        Shared.Data.Auras.SharedDataSetup.AddEntityAuraTypes(AddAuraType);
        AddAuraType(AuraTypeIdNames.DamageOverTime, (info, context, overrideState) => new ServerDamageOverTimeAura(info, context, overrideState));
        AddAuraType(AuraTypeIdNames.HealingOverTime, (info, context, overrideState) => new SharedHealingOverTimeAura(info, context, overrideState));
        return auraTypes;
    }

    /// <summary>
    /// A building type for each kind that the buildings' data names, in its plainest form: its
    /// name from its id, and no doing of its own.
    /// </summary>
    public static List<BuildingTypeData> SetupBuildingTypes()
    {
        return Shared.Data.BuildingDataBase.BuildingDataMap.Values.Select(building => building.BuildingTypeId).Distinct()
            .Select(id => new BuildingTypeData { Id = id, Name = id }).ToList();
    }

    /// <summary>
    /// A weather for each weather id: none comes on its own and none does anything on the server;
    /// each lasts as long as the weather cheat makes it (1200 seconds) at the size it gives.
    /// </summary>
    public static List<ServerWeatherData> SetupWeathers()
    {
        string[] ids = [WeatherIds.Normal, WeatherIds.Rainy, WeatherIds.Thunder, WeatherIds.OwlShadow, WeatherIds.Fog, WeatherIds.Sandstorm, WeatherIds.AshRain];
        return ids.Select(id => new ServerWeatherData { Id = id, SpawnFrequency = 0f, DurationSpan = (1200f, 1200f), RadiusScaleSpan = (1f, 1f) }).ToList();
    }

    /// <summary>
    /// How each kind of quest objective follows the quest events: a kill of the objective's entity
    /// counts one up to the amount wanted, as does each of its items offered at an altar or handed
    /// in for its quest, or of its construction made; the items a player collects are those it
    /// carries, an item type is equipped once one of that type is in its equipment; an interaction,
    /// a god's discovery or a building of its type constructed holds once made, and each raid beaten counts one. An objective holds once it has that
    /// amount. Every kind of objective that the quests' data uses has its handler.
    /// </summary>
    public static void SetupQuestHandlers()
    {
        QuestEventObjectivesHandlersDataBase.AddData(new Dictionary<Type, (QuestObjective.UpdateObjective Update, QuestObjective.CheckObjective Check)>
        {
            [typeof(KillEntityQuestObjective)] = (UpdateKillEntityObjective, HasTargetAmount),
            [typeof(OfferItemQuestObjective)] = (UpdateOfferItemObjective, HasTargetAmount),
            [typeof(PlayerCollectItemsObjective)] = (UpdateCollectItemsObjective, HasTargetAmount),
            [typeof(PlayerEquipItemTypeObjective)] = (UpdateEquipItemTypeObjective, HasTargetAmount),
            [typeof(PlayerInteractObjective)] = (UpdateInteractObjective, HasTargetAmount),
            [typeof(HandInItemObjective)] = (UpdateHandInItemObjective, HasTargetAmount),
            [typeof(DiscoverGodObjective)] = (UpdateDiscoverGodObjective, HasTargetAmount),
            [typeof(ConstructBuildingObjective)] = (UpdateConstructBuildingObjective, HasTargetAmount),
            [typeof(SpawnConstructionObjective)] = (UpdateSpawnConstructionObjective, HasTargetAmount),
            [typeof(RaidVictoryObjective)] = (UpdateRaidVictoryObjective, HasTargetAmount),
        });
    }

    private static void UpdateRaidVictoryObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnRaidVictoryEvent)
        {
            SetAmount(quest, objectiveId, objective, objective.GetAmount(quest, objectiveId) + 1);
        }
    }

    private static void UpdateKillEntityObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnEntityKilledEvent killed && objective is KillEntityQuestObjective kill && killed.EntityBaseId == kill.EntityBaseGuid)
        {
            SetAmount(quest, objectiveId, objective, objective.GetAmount(quest, objectiveId) + 1);
        }
    }

    private static void UpdateOfferItemObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnItemsOfferedEvent offered && objective is OfferItemQuestObjective offer && offered.OfferedItemAmounts.TryGetValue(offer.ItemId, out int amount))
        {
            SetAmount(quest, objectiveId, objective, objective.GetAmount(quest, objectiveId) + amount);
        }
    }

    private static void UpdateHandInItemObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is TryPerformHandInObjectiveMessage handIn && objective is HandInItemObjective hand && handIn.QuestId == quest.QuestId && handIn.ItemId == hand.ItemId)
        {
            SetAmount(quest, objectiveId, objective, objective.GetAmount(quest, objectiveId) + handIn.Amount);
        }
    }

    private static void UpdateCollectItemsObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnPlayerInventoryChangedEvent { Inventory: { } inventory } && objective is PlayerCollectItemsObjective collect)
        {
            SetAmount(quest, objectiveId, objective, inventory.GetItemCount(collect.ItemId));
        }
    }

    private static void UpdateEquipItemTypeObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnPlayerInventoryChangedEvent { Equipment: { } equipment } && objective is PlayerEquipItemTypeObjective equip
            && equipment.InventorySlots.Any(item => item?.Data.Equippable?.EquipmentType == equip.EquipmentType))
        {
            SetAmount(quest, objectiveId, objective, 1);
        }
    }

    private static void UpdateInteractObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is PlayerObjectiveInteractionTypeMessage interaction && objective is PlayerInteractObjective interact && interaction.Type == interact.InteractionType)
        {
            SetAmount(quest, objectiveId, objective, 1);
        }
    }

    private static void UpdateDiscoverGodObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnGodDiscoveredEvent discovered && objective is DiscoverGodObjective discover && (discover.GodId == DiscoverGodObjective.AnyGod || discover.GodId == discovered.GodId))
        {
            SetAmount(quest, objectiveId, objective, 1);
        }
    }

    private static void UpdateSpawnConstructionObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnConstructionSpawnedEvent spawned && objective is SpawnConstructionObjective spawn && spawned.Construction.Id == spawn.ConstructionId)
        {
            SetAmount(quest, objectiveId, objective, objective.GetAmount(quest, objectiveId) + 1);
        }
    }

    private static void UpdateConstructBuildingObjective(QuestInstanceModel quest, string objectiveId, QuestObjective objective, object questEvent)
    {
        if (questEvent is OnConstructionSpawnedEvent { Construction.Type: ConstructionType.Building } spawned && objective is ConstructBuildingObjective construct
            && BuildingDataBase.GetBuildingOrNull(spawned.Construction.SpawnedId)?.BuildingTypeId == construct.BuildingTypeId)
        {
            SetAmount(quest, objectiveId, objective, 1);
        }
    }

    /// <summary>
    /// The objective's progress, up to the amount it wants; left unset while it stays 0.
    /// </summary>
    private static void SetAmount(QuestInstanceModel quest, string objectiveId, QuestObjective objective, int amount)
    {
        amount = Math.Min(amount, objective.TargetAmount);
        if (amount != objective.GetAmount(quest, objectiveId))
        {
            quest.ObjectivesState[objectiveId] = amount;
        }
    }

    private static bool HasTargetAmount(QuestInstanceModel quest, string objectiveId, QuestObjective objective)
    {
        return objective.GetAmount(quest, objectiveId) >= objective.TargetAmount;
    }
}
