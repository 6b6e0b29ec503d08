using ObteRa.SyncStrategies;
using ObteRa.ServerManagers;
using ObteRa.MessageModels.Skills;
using ObteRa.Models.Player;
using ObteRa.Models.Quests.EventModels;
using DorleZa.Shared.Models;
using ObteRa.EventBus;
using System.Diagnostics.CodeAnalysis;
using ObteRa.InventoryActions;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Equipment;
using ObteRa.MessageModels.Inventories;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.MessageModels.Players;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.Toolkit;
using DorleZa.Shared.Helpers;
using ObteRa.ServerControllers;
using ObteRa.Entities;
using Shared.Entity;
using Shared;
using Shared.Data;
using Shared.Messages;
using Shared.Models.Items;
using Shared.Inventory.DeltaModels;
using Shared.Models.Player;

namespace ObteRa.ServerServices;

/// <summary>
/// The players that joined the server, by the id of the peer they joined through.
/// </summary>
public static class PlayerServerService
{
    public static readonly Dictionary<int, ServerJoinedPlayerModel> JoinedPlayers = new();

    /// <summary>
    /// The login's own failures, as the client's LoginFailType numbers them.
    /// </summary>
    private const byte WrongPassword = 5;
    private const byte CharacterValidation = 6;

    /// <summary>
    /// The players' latest moves, sent together to everyone at the next update.
    /// </summary>
    private static readonly Dictionary<int, PlayerUpdateMessage> PendingUpdates = new();

    /// <summary>
    /// The last player id given; ids start at 1, so that 0 is no player.
    /// </summary>
    private static int _lastPlayerId;

    /// <summary>
    /// True when some joined player has the point of the world loaded.
    /// </summary>
    public static bool IsInAnyPlayersView(Guid worldId, Vector2 position)
    {
        var area = new RectangleF(position);
        foreach (ServerJoinedPlayerModel player in JoinedPlayers.Values)
        {
            if (HasLoaded(player, area, worldId))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Whether the player has the area of the world loaded: its character stands in that world and, in the
    /// outside world, its view (with a chunk around it) takes the area in; interiors and other
    /// small worlds are loaded whole.
    /// </summary>
    public static bool HasLoaded(ServerJoinedPlayerModel player, RectangleF area, Guid worldId)
    {
        if (player.EntityId is not { } entityId || !ServerRunState.LoggedInPlayerCharacters.TryGetValue(entityId, out var playerCharacter)
            || playerCharacter.Character.WorldId != worldId)
        {
            return false;
        }

        if (ServerRunState.OutsideWorld == null || worldId != ServerRunState.OutsideWorld.Id)
        {
            return true;
        }

        Point tileSize = ServerGameState.Config.TileSize;
        Point chunkSize = ServerGameState.Config.ChunkSize;
        var halfView = new Vector2(
            player.ViewArea.X * tileSize.X / 2f + chunkSize.X * tileSize.X,
            player.ViewArea.Y * tileSize.Y / 2f + chunkSize.Y * tileSize.Y);
        Vector3 position = playerCharacter.Character.Position;
        var loaded = new RectangleF(new Vector2(position.X, position.Y) - halfView, halfView * 2);
        return loaded.Intersects(area) || loaded.Contains(area.Position);
    }

    /// <summary>
    /// A client that connected asks whether it runs this server's version, and whether the server
    /// asks for a password.
    /// </summary>
    [EventBus("check-version")]
    public static void OnReceive_CheckVersion(CheckVersionRequest request, EventBusArgs args)
    {
        BaseServer.Instance.SendGetResponseMessage(args, new CheckVersionResponse
        {
            Compatible = request.Version.Equals(GameplayGlobals.Version),
            Version = GameplayGlobals.Version,
            IsPasswordProtected = !string.IsNullOrEmpty(BaseServer.Instance.Config.Password),
        });
    }

    /// <summary>
    /// A client logs in with its character: the character joins the game with what it carries
    /// (in inventories of the game state), in its world, or at the spawn when the game has no such
    /// world. The client gets its player id, the full game state and the kept graves, the other players
    /// the new one.
    /// </summary>
    [EventBus("user-login")]
    public static void OnReceive_UserLogin(LoginModelMessage message, EventBusArgs args)
    {
        string? password = BaseServer.Instance.Config.Password;
        if (!string.IsNullOrEmpty(password) && message.Password != password)
        {
            BaseServer.Instance.SendGetResponseError(args, WrongPassword);
            return;
        }

        PlayerCharacterModel? character = message.CharacterInfo?.Character;
        if (character == null || character.EntityId == Guid.Empty || JoinedPlayers.ContainsKey(args.Peer.Id)
            || ServerRunState.LoggedInPlayerCharacters.ContainsKey(character.EntityId))
        {
            BaseServer.Instance.SendGetResponseError(args, CharacterValidation);
            return;
        }

        character.PlayerId = ++_lastPlayerId;
        if (!ServerGameState.Worlds.ContainsKey(character.WorldId) && ServerRunState.OutsideWorld != null)
        {
            character.WorldId = ServerRunState.OutsideWorld.Id;
            character.Position = PlayerServerManager.SpawnPosition;
        }

        // A character that left in a dungeon's room comes back into it as walking in does: the
        // dungeon is made active (with the rooms that the saved game kept), and its client told.
        var dungeon = ServerGameState.DungeonLocations.Values.FirstOrDefault(location => location.Rooms.ContainsKey(character.WorldId));
        if (dungeon != null)
        {
            DungeonServerManager.TryActivateDungeon(dungeon);
        }

        PlayerLoginModel login = message.CharacterInfo!;
        CharacterInventoryModel inventories = character.CharacterInventoryModel;
        if (inventories.TrashId == Guid.Empty)
        {
            inventories.TrashId = Guid.NewGuid();
        }

        character.CharacterInventoryModel = inventories;
        AddCharacterInventory(inventories.InventoryId, InventoryType.Default, SharedGlobals.DefaultInventorySize + InventoryHelper.GetBonusSlotsForCharacter(character), login.Inventory, (ulong)Math.Max(0, login.Money), character.EntityId);
        AddCharacterInventory(inventories.EquipmentInventoryId, InventoryType.Equipment, 0, login.Equipment, null, character.EntityId);
        AddCharacterInventory(inventories.SecondaryEquipmentInventoryId, InventoryType.SecondaryEquipment, 0, login.SecondaryEquipment, null, character.EntityId);
        AddCharacterInventory(inventories.TrashId, InventoryType.Trash, 1, [], null, character.EntityId);

        QuestsServerManager.SynchUpdateActivePersonalQuests(character);
        var playerCharacter = new ServerPlayerCharacter { Character = character };
        ServerRunState.LoggedInPlayerCharacters[character.EntityId] = playerCharacter;
        QuestsServerManager.CheckAndAddAvailablePersonalQuests(playerCharacter, false);
        // The character's entity, for what the server's entities do with it (lift, be lifted,
        // interact); the players' own clients show it, so it stays out of the worlds' entities.
        var entity = new ServerEntityModel
        {
            Id = character.EntityId, BaseId = EntityIds.PlayerBaseEntityGuid, WorldId = character.WorldId, EntityType = EntityType.Player,
            Position = character.Position, Direction = character.Direction,
        };
        ServerGameState.Entities[entity.Id] = entity;
        ServerEntitySystemManager.TryAddEntity(entity);
        JoinedPlayers[args.Peer.Id] = new ServerJoinedPlayerModel
        {
            Id = character.PlayerId,
            Peer = args.Peer,
            EntityId = character.EntityId,
            ViewArea = message.ViewArea,
        };

        GetFullGameStateResponse fullGameState = GetFullGameState();
        fullGameState.ActiveDungeon = dungeon != null ? ServerRunState.ActiveDungeons.GetValueOrDefault(dungeon.Id) : null;
        BaseServer.Instance.SendGetResponseMessage(args, new LoginResponseMessage
        {
            PlayerId = character.PlayerId,
            FullGameState = fullGameState,
        });
        PlayerServerManager.SendKeptGraves(args.Peer);
        BaseServer.Instance.SendHostMessage("player-joined", ToServerPlayerMessage(character), SyncStrategy.SkipPeer(args.Peer.Id));
    }

    /// <summary>
    /// A logged-in client asks for its character's inventories (it then hears of their changes).
    /// </summary>
    [EventBus("player-characters-get-character-inventory")]
    public static void OnReceive_GetCharacterInventory(GetCharacterInventoryMessage message, EventBusArgs args)
    {
        if (!ServerRunState.LoggedInPlayerCharacters.TryGetValue(message.PlayerCharacterId, out var player))
        {
            BaseServer.Instance.SendGetResponseError(args, 1);
            return;
        }

        CharacterInventoryModel inventories = player.Character.CharacterInventoryModel;
        BaseServer.Instance.SendGetResponseMessage(args, new GetCharacterInventoryResponse
        {
            EntityId = player.Character.EntityId,
            InventoryModel = ServerGameState.Inventories[inventories.InventoryId],
            EquipmentInventoryModel = ServerGameState.Inventories[inventories.EquipmentInventoryId],
            SecondaryEquipmentInventoryModel = ServerGameState.Inventories[inventories.SecondaryEquipmentInventoryId],
            TrashInventoryModel = ServerGameState.Inventories[inventories.TrashId],
        });
    }

    /// <summary>
    /// A player moved: kept as where its character is, and told to everyone at the next update.
    /// </summary>
    [EventBus("player-update")]
    public static void OnReceive_PlayerUpdate(PlayerUpdateMessage message, EventBusArgs args)
    {
        if (GetPlayerInfoFromPeerId(args.Peer.Id) is not var (player, _))
        {
            return;
        }

        message.PlayerId = player.Character.PlayerId;
        player.Character.Position = message.Position;
        player.Character.Direction = message.Direction;
        if (ServerGameState.Entities.TryGetValue(player.Character.EntityId, out var entity))
        {
            entity.Position = message.Position;
            entity.Direction = message.Direction;
            entity.Health = message.Health;
            // The player's body in the server's simulation (what the creatures go for) follows.
            if (entity.EntityWrapper is { Removed: false } body)
            {
                body.Position = message.Position;
                body.Direction = message.Direction;
                body.Health = message.Health;
            }
        }
        PendingUpdates[message.PlayerId] = message;
    }

    public static void Send_PlayerSwitchedWeapons(PlayerSwitchedWeaponsMessage message, SyncStrategy syncStrategy)
    {
        BaseServer.Instance.SendHostMessage("equipment-players-switched-weapons", message, syncStrategy);
    }

    /// <summary>
    /// A player crafts a recipe from the items in its bag, into its bag (at the slot it names, if
    /// any) or, with a direction, onto the ground that way; what it carries changed (its quests).
    /// </summary>
    [EventBus("player-craft-item")]
    public static void OnReceive_CraftItem(CraftItemMessage message)
    {
        if (TryGetCraftingBag(message.PlayerCharacterId, message.CraftingRecipeId, out var player, out var recipe, out var bag)
            && (message.DropOnGroundDirection is { } direction
                ? SimpleInventoryServerManager.TryCraftItemRecipeAndDrop(recipe, bag, player.Character.EntityId, direction, message.CraftAmount)
                : SimpleInventoryServerManager.TryCraftItemRecipe(recipe, bag, null, message.SlotIndex, player.Character.EntityId, false, message.CraftAmount)))
        {
            OnPlayerInventoryChangedEvent.Send(player);
        }
    }

    /// <summary>
    /// A player crafts a recipe from the items in its bag straight into a slot of its equipment
    /// (its quests hear what it has equipped).
    /// </summary>
    [EventBus("player-craft-item-and-equip")]
    public static void OnReceive_CraftItemAndEquip(CraftItemAndEquipMessage message)
    {
        if (TryGetCraftingBag(message.PlayerCharacterId, message.CraftingRecipeId, out var player, out var recipe, out var bag)
            && ServerGameState.TryGetInventory(player.Character.CharacterInventoryModel.EquipmentInventoryId, out var equipment)
            && SimpleInventoryServerManager.TryCraftItemRecipe(recipe, equipment, bag, message.TargetSlotIndex, player.Character.EntityId, false, message.CraftAmount))
        {
            OnPlayerInventoryChangedEvent.Send(player);
        }
    }

    private static bool TryGetCraftingBag(Guid playerCharacterId, string recipeId, [NotNullWhen(true)] out ServerPlayerCharacter? player,
        [NotNullWhen(true)] out ItemRecipe? recipe, [NotNullWhen(true)] out SharedInventoryModel? bag)
    {
        recipe = null;
        bag = null;
        return ServerGameState.TryGetPlayerCharacter(playerCharacterId, out player)
            && ItemRecipeDataBase.ItemRecipeDataMap.TryGetValue(recipeId, out recipe)
            && ServerGameState.TryGetInventory(player.Character.CharacterInventoryModel.InventoryId, out bag);
    }

    /// <summary>
    /// A player puts an item into its trash: what lay in the trash's slot is gone, then the move is
    /// applied as any other.
    /// </summary>
    [EventBus("player-trash-item-and-apply-delta")]
    public static void OnReceive_TrashItemAndApplyDelta(PlayerTrashItemAndApplyDeltaMessage message, EventBusArgs args)
    {
        foreach (var action in message.DeltaActions)
        {
            SimpleInventoryServerManager.TryExpendItem(action.TargetInventoryId, action.TargetSlotIndex, int.MaxValue, true);
        }

        ServerSimpleInventoryManager_Player.Player_InventoryApplyManyDelta(message.DeltaActions, args.Peer);
    }

    [EventBus("player-set-view-area")]
    public static void OnReceive_SetPlayerViewArea(SetPlayerViewAreaMessage message, EventBusArgs args)
    {
        if (JoinedPlayers.TryGetValue(args.Peer.Id, out var player))
        {
            player.ViewArea = message.ViewArea;
        }
    }

    /// <summary>
    /// A player's chat line goes to every player, the sender too (its log shows it then).
    /// </summary>
    [EventBus("chat-player-message")]
    public static void OnReceive_ChatPlayerMessage(PlayerChatLogMessage message)
    {
        BaseServer.Instance.SendHostMessage("chat-player-message", message, SyncStrategy.SendToAll);
    }

    /// <summary>
    /// A player took a new name: its character keeps it, and every player is told (player id, name).
    /// </summary>
    [EventBus("player-changed-name")]
    public static void OnReceive_PlayerChangedName(string name)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            player.Character.Name = name;
            BaseServer.Instance.SendHostMessage("player-changed-name", (player.PlayerId, name), SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// With cheats on, the server kills the player who asks: every player is told it died.
    /// </summary>
    [EventBus("player-die-cheat")]
    public static void OnReceive_PlayerDieCheat(PlayerDieCheatMessage message)
    {
        if (ServerGameState.Config.CheatsEnabled && ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            BaseServer.Instance.SendHostMessage("player-died", new PlayerDiedMessage { PlayerId = player.PlayerId, DeathPosition = player.Character.Position }, SyncStrategy.SendToAll);
        }
    }

    /// <summary>
    /// A player's client tells that its player died (in a fight, or as the die cheat has it): the
    /// other players are told, and the server makes its grave and respawns it.
    /// </summary>
    [EventBus("player-died")]
    public static void OnReceive_PlayerDied(PlayerDiedMessage message, EventBusArgs args)
    {
        if (GetPlayerInfoFromPeerId(args.Peer.Id) is not var (player, _))
        {
            return;
        }

        message.PlayerId = player.Character.PlayerId;
        BaseServer.Instance.SendHostMessage("player-died", message, SyncStrategy.SkipPeer(args.Peer.Id));
        PlayerServerManager.PlayerDied(player, message.DeathPosition ?? player.Character.Position);
    }

    /// <summary>
    /// A player went into another world (through a door, into an interior or a dungeon's room, out
    /// again): its character stands there now, and the other players are told.
    /// </summary>
    [EventBus("player-switch-world")]
    public static void OnReceive_PlayerSwitchWorld(PlayerSwitchWorldMessage message, EventBusArgs args)
    {
        if (GetPlayerInfoFromPeerId(args.Peer.Id) is not var (player, _))
        {
            return;
        }

        PlayerServerManager.MovePlayer(player, message.NewWorldId, message.Position);
        BaseServer.Instance.SendHostMessage("player-switched-world",
            new PlayerSwitchedWorldMessage { PlayerId = player.Character.PlayerId, NewWorldId = message.NewWorldId }, SyncStrategy.SkipPeer(args.Peer.Id));
    }

    /// <summary>
    /// A player teleports to a building (from an altar): it is moved to the middle of the building in
    /// the outside world.
    /// </summary>
    [EventBus("player-teleport")]
    public static void OnReceive_PlayerTeleport(TeleportMessage message, EventBusArgs args)
    {
        if (GetPlayerInfoFromPeerId(args.Peer.Id) is var (player, joinedPlayer) && ServerRunState.OutsideWorld is { } outside
            && ServerGameState.Buildings.TryGetValue(message.TargetBuildingId.GetValueOrDefault(), out var building))
        {
            WorldServerManager.MovePlayer(player, joinedPlayer, outside.Id,
                TileBoundsHelper.GetCenteredPositionFromTileBounds(building.InstanceModel.TileBounds).ToVector3Xy());
        }
    }

    /// <summary>
    /// Each update of the server: the moves the players made since the last one.
    /// </summary>
    public static void Update(TimeSpan serverTime)
    {
        if (PendingUpdates.Count == 0)
        {
            return;
        }

        BaseServer.Instance.SendHostMessage("player-updates", new PlayerUpdatesMessage
        {
            Messages = PendingUpdates.Values.ToList(),
            UpdateTime = serverTime,
        }, SyncStrategy.SendToAll);
        PendingUpdates.Clear();
    }

    /// <summary>
    /// All that a client needs of the game when it joins.
    /// </summary>
    public static GetFullGameStateResponse GetFullGameState()
    {
        return new GetFullGameStateResponse
        {
            GameDescription = ServerGlobals.CurrentGameDescription,
            Config = ServerGameState.Config,
            Time = ServerGameState.Time,
            OutsideWorldId = ServerRunState.OutsideWorld?.Id ?? Guid.Empty,
            Players = ServerRunState.LoggedInPlayerCharacters.Values.Select(player => ToServerPlayerMessage(player.Character)).ToArray(),
            Worlds = ServerGameState.Worlds,
            WorldFlags = ServerGameState.WorldFlags,
            CalculatedWorldStats = RewardsServerManager.CalculatedWorldStats(),
            Weathers = ServerGameState.Weathers,
            Towns = ServerGameState.Towns.Values.Select(town => town.Model).ToList(),
            Buildings = ServerGameState.Buildings.Values.Select(building => building.InstanceModel).ToList(),
            CitizenSlots = ServerGameState.CitizenSlots,
            Citizens = ServerGameState.Citizens,
            Decorations = ServerGameState.Decorations,
            ConstructionSites = ServerGameState.ConstructionSites,
            ConstructionRecipes = ServerGameState.ConstructionRecipes,
            BossLocations = ServerGameState.BossLocations,
            BossFights = ServerRunState.BossFights,
            DungeonLocations = ServerGameState.DungeonLocations,
            Raids = ServerGameState.Raids,
            ActiveWorldQuests = ServerGameState.ActiveWorldQuests.Values.ToList(),
            FinishedWorldQuests = ServerGameState.FinishedWorldQuests,
            UnlockedRewards = ServerGameState.UnlockedRewards,
            GlobalPlayerAuras = ServerGameState.GlobalPlayerAuras,
            UnlockedBlessings = ServerGameState.UnlockedBlessings,
            UnlockedOrdinances = ServerGameState.UnlockedOrdinances,
            CurrentOrdinance = ServerGameState.CurrentOrdinance,
            AcquiredWorshipUnlocks = ServerGameState.AcquiredWorshipUnlocks,
            WorshipPoints = ServerGameState.WorshipPoints,
            CurrentOfferingsAndRepeats = ServerGameState.CurrentOfferings,
            GodProgression = ServerGameState.GodProgression,
        };
    }

    private static ServerPlayerMessage ToServerPlayerMessage(PlayerCharacterModel character)
    {
        return new ServerPlayerMessage { PlayerId = character.PlayerId, Model = new ServerPlayerModel { Character = character } };
    }

    /// <summary>
    /// One of a character's inventories in the game state, holding the items it logged in with.
    /// </summary>
    private static void AddCharacterInventory(Guid id, InventoryType type, int size, ItemInstanceModel?[] items, ulong? money, Guid owner)
    {
        SharedInventoryModel inventory = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage
        {
            NewId = id,
            InventoryType = type,
            InventorySize = size,
            Money = money,
            OwnerEntityId = owner,
        }, false);
        for (int i = 0; i < items.Length && i < inventory.InventorySlots.Length; i++)
        {
            if (items[i] is { } item)
            {
                item.InventoryId = id;
                inventory.InventorySlots[i] = item;
                ServerGameState.ItemInstances[item.Id] = item;
            }
        }
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromPeerId(int peerId)
    {
        return JoinedPlayers.TryGetValue(peerId, out var joinedPlayer) ? GetPlayerInfo(joinedPlayer) : null;
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromPeer(ConnectedPeer peer)
    {
        return GetPlayerInfoFromPeerId(peer.Id);
    }

    public static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfoFromJoinedPlayerId(int joinedPlayerId)
    {
        foreach (ServerJoinedPlayerModel joinedPlayer in JoinedPlayers.Values)
        {
            if (joinedPlayer.Id == joinedPlayerId)
            {
                return GetPlayerInfo(joinedPlayer);
            }
        }

        return null;
    }

    /// <summary>
    /// The character the joined player plays, once it is logged in.
    /// </summary>
    private static (ServerPlayerCharacter Player, ServerJoinedPlayerModel JoinedPlayer)? GetPlayerInfo(ServerJoinedPlayerModel joinedPlayer)
    {
        return joinedPlayer.EntityId is { } entityId && ServerRunState.LoggedInPlayerCharacters.TryGetValue(entityId, out var player)
            ? (player, joinedPlayer)
            : null;
    }

    /// <summary>
    /// A client levelled its player's skill.
    /// </summary>
    [EventBus("player-skills-changed")]
    public static void OnReceive_PlayerSkillsChanged(PlayerSkillsChangedMessage msg)
    {
        if (ServerGlobals.CurrentPlayerCharacter is { } player)
        {
            SkillsServerManager.UpdateSkillLevel(player.Character, msg.SkillId, msg.CurrentSkillLevel, SyncStrategy.SkipCurrentPeer());
        }
    }

    /// <summary>
    /// Nobody is logged in when a game is loaded: the entities of the characters that were, when it
    /// was saved, go.
    /// </summary>
    [EventBus("servergamestate-loaded", true, "server-bus")]
    private static void OnServerGameStateLoaded(GameDescription gameDescription)
    {
        foreach (var entity in ServerGameState.Entities.Values.Where(entity => entity.EntityType == EntityType.Player).ToList())
        {
            EntitySController.RemoveEntity(entity.Id, new EntityRemoveInfo { RemoveType = EntityRemoveType.Disconnected });
        }
    }

    private static void RemovePlayerEntity(Guid entityId, EntityRemoveType removeType)
    {
        if (ServerGameState.Entities.Remove(entityId, out var entity))
        {
            ServerEntitySystemManager.RemoveEntity(entity, new EntityRemoveInfo { RemoveType = removeType });
        }
    }

    /// <summary>
    /// A player left: its character leaves the game with its inventories, and the others are told.
    /// </summary>
    [EventBus("peer-disconnected", true, "server-bus")]
    private static void OnPeerDisconnected(ConnectedPeer peer)
    {
        if (!JoinedPlayers.Remove(peer.Id, out var joinedPlayer) || joinedPlayer.EntityId is not { } entityId
            || !ServerRunState.LoggedInPlayerCharacters.Remove(entityId, out var player))
        {
            return;
        }

        CharacterInventoryModel inventories = player.Character.CharacterInventoryModel;
        foreach (Guid inventoryId in new[] { inventories.InventoryId, inventories.EquipmentInventoryId, inventories.SecondaryEquipmentInventoryId, inventories.TrashId })
        {
            if (ServerGameState.Inventories.Remove(inventoryId, out var inventory))
            {
                foreach (ItemInstanceModel? item in inventory.InventorySlots)
                {
                    if (item != null)
                    {
                        ServerGameState.ItemInstances.Remove(item.Id);
                    }
                }
            }
        }

        RemovePlayerEntity(entityId, EntityRemoveType.Disconnected);
        PendingUpdates.Remove(player.Character.PlayerId);
        BaseServer.Instance.SendHostMessage("player-disconnected", player.Character.PlayerId, SyncStrategy.SendToAll);
    }
}
