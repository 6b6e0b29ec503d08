using ObteRa.Server;
using Shared;
using ObteRa.Models;
using Shared.Data;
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
}

/// <summary>
/// An entity was killed, by whom (empty ids when by nothing in particular) and with what kind of
/// weapon; a player's kill also counts for that player's quests.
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
        QuestEvents.SendPublic(killed);
        if (killerBaseId == EntityIds.PlayerBaseEntityGuid)
        {
            QuestEvents.SendToPlayer(killerEntityId, killed);
        }
    }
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
        QuestEvents.SendPublic(crafted);
        if (playerCharacterId is { } id)
        {
            QuestEvents.SendToPlayer(id, crafted);
        }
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
        QuestEvents.SendPublic(harvested);
        if (playerCharacterId is { } id)
        {
            QuestEvents.SendToPlayer(id, harvested);
        }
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
        QuestEvents.SendPublic(planted);
        if (playerCharacterId is { } id)
        {
            QuestEvents.SendToPlayer(id, planted);
        }
    }
}
