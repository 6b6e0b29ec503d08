using ObteRa.Server;
using Shared;
using ObteRa.Models;
using ObteRa.Models.Player;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Models.DropTables;
using Shared.Models.Items;

namespace ObteRa.Models.Quests.EventModels;

/// <summary>
/// Something that happened to a player's character, for the quests of that character.
/// </summary>
public class PlayerCharacterEvent
{
    public Guid PlayerCharacterId;
    public object EventObject = null!;
}

/// <summary>
/// How the server tells its quests what happened: an event of the world goes to the world's
/// quests, an event of a character to that character's quests.
/// </summary>
public static class QuestEvents
{
    public static void SendPublic(object questEvent)
    {
        BaseServer.Instance.NetworkEventBusManager.SendEvent("quest-event-public", questEvent, true);
    }

    public static void SendToPlayer(Guid playerCharacterId, object questEvent)
    {
        BaseServer.Instance.NetworkEventBusManager.SendEvent("quest-player-event",
            new PlayerCharacterEvent { PlayerCharacterId = playerCharacterId, EventObject = questEvent }, true);
    }

    /// <summary>
    /// To the world's quests, and to the character's when one is known.
    /// </summary>
    public static void SendPublicAndToPlayer(object questEvent, Guid? playerCharacterId)
    {
        SendPublic(questEvent);
        if (playerCharacterId is { } id)
        {
            SendToPlayer(id, questEvent);
        }
    }
}

/// <summary>
/// An entity was killed, by whom (empty ids when by nothing in particular) and with what kind of
/// weapon; a player's kill also counts for that player's quests, and a raider's for its raid.
/// </summary>
public class OnEntityKilledEvent
{
    public Guid EntityId;
    public Guid EntityBaseId;
    public Guid KillerEntityId;
    public Guid KillerBaseId;
    public WeaponTypeEnum WeaponType;

    public static void Send(Guid entityId, Guid entityBaseId, Guid killerEntityId, Guid killerBaseId, WeaponTypeEnum weaponType)
    {
        var killed = new OnEntityKilledEvent
        {
            EntityId = entityId, EntityBaseId = entityBaseId, KillerEntityId = killerEntityId, KillerBaseId = killerBaseId, WeaponType = weaponType,
        };
        QuestEvents.SendPublicAndToPlayer(killed, killerBaseId == EntityIds.PlayerBaseEntityGuid ? killerEntityId : null);
        ServerManagers.RaidsServerManager.OnEntityKilled(entityBaseId);
    }
}

/// <summary>
/// A raid on a town was beaten (for the world's quests).
/// </summary>
public class OnRaidVictoryEvent
{
    public string RaidDataId = "";

    public static void Send(string raidDataId) => QuestEvents.SendPublic(new OnRaidVictoryEvent { RaidDataId = raidDataId });
}

/// <summary>
/// A player crafted an item by a recipe (for the world's quests, and its character's when known).
/// </summary>
public class OnPlayerCraftedItemEvent
{
    public ItemRecipe Recipe = null!;
    public Guid? PlayerCharacterId;

    public static void Send(ItemRecipe recipe, Guid? playerCharacterId)
    {
        var crafted = new OnPlayerCraftedItemEvent { Recipe = recipe, PlayerCharacterId = playerCharacterId };
        QuestEvents.SendPublicAndToPlayer(crafted, playerCharacterId);
    }
}

/// <summary>
/// A crop was harvested, with what it dropped (for the world's quests, and the harvester's when
/// known).
/// </summary>
public class OnCropHarvestedEvent
{
    public CropServerModel Crop = null!;
    public DroppedGoods DroppedGoods;
    public Guid? PlayerCharacterId;

    public static void Send(CropServerModel crop, DroppedGoods droppedGoods, Guid? playerCharacterId = null)
    {
        var harvested = new OnCropHarvestedEvent { Crop = crop, DroppedGoods = droppedGoods, PlayerCharacterId = playerCharacterId };
        QuestEvents.SendPublicAndToPlayer(harvested, playerCharacterId);
    }
}

/// <summary>
/// A player planted a crop.
/// </summary>
public class OnCropPlantedEvent
{
    public CropServerModel Crop = null!;
    public Guid? PlayerCharacterId;

    public static void Send(CropServerModel crop, Guid? playerCharacterId)
    {
        var planted = new OnCropPlantedEvent { Crop = crop, PlayerCharacterId = playerCharacterId };
        QuestEvents.SendPublicAndToPlayer(planted, playerCharacterId);
    }
}

/// <summary>
/// What a player's character carries changed: it picked something up or moved its items (for the
/// objectives that look at its inventory and equipment).
/// </summary>
public class OnPlayerInventoryChangedEvent
{
    public SharedInventoryModel? Inventory;
    public SharedInventoryModel? Equipment;

    public static void Send(ServerPlayerCharacter player)
    {
        var inventories = player.Character.CharacterInventoryModel;
        QuestEvents.SendToPlayer(player.Character.EntityId, new OnPlayerInventoryChangedEvent
        {
            Inventory = ServerGameState.Inventories.GetValueOrDefault(inventories.InventoryId),
            Equipment = ServerGameState.Inventories.GetValueOrDefault(inventories.EquipmentInventoryId),
        });
    }
}

/// <summary>
/// Items were offered at an altar, by item id (for the world's quests, and the offerer's).
/// </summary>
public class OnItemsOfferedEvent
{
    public Dictionary<string, int> OfferedItemAmounts = new();

    public static void Send(Dictionary<string, int> offeredItemAmounts, Guid? playerCharacterId)
    {
        QuestEvents.SendPublicAndToPlayer(new OnItemsOfferedEvent { OfferedItemAmounts = offeredItemAmounts }, playerCharacterId);
    }
}

/// <summary>
/// A god was discovered: its level rose above 0.
/// </summary>
public class OnGodDiscoveredEvent
{
    public string GodId = "";

    public static void Send(string godId, Guid? playerCharacterId)
    {
        QuestEvents.SendPublicAndToPlayer(new OnGodDiscoveredEvent { GodId = godId }, playerCharacterId);
    }
}

/// <summary>
/// A construction was made: placed from an item, or built on its site (for the world's quests,
/// and those of the player who made it).
/// </summary>
public class OnConstructionSpawnedEvent
{
    public ConstructionModel Construction = null!;

    public static void Send(ConstructionModel construction, Guid? playerCharacterId)
    {
        QuestEvents.SendPublicAndToPlayer(new OnConstructionSpawnedEvent { Construction = construction }, playerCharacterId);
    }
}
