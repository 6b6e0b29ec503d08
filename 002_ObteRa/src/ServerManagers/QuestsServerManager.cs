using System;
using System.Collections.Generic;
using System.Linq;
using ObteRa.Database;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Player;
using ObteRa.Models.Quests.EventModels;
using ObteRa.MessageModels.Quests;
using ObteRa.EventBus;
using ObteRa.Entities.ControllerSets.Chest;
using ObteRa.ServerControllers;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using ObteRa.World;
using Shared;
using Shared.Analytics;
using DorleZa.Shared.Helpers;
using Shared.Data;
using Shared.Models;
using Shared.Models.Player;
using Shared.Models.Quests;
using Microsoft.Xna.Framework;

namespace ObteRa.ServerManagers
{
    public static class QuestsServerManager
    {
        public static void CheckAndAddAvailableWorldQuests(bool sendToNetwork)
        {
            var filteredQuests = QuestsDataBase.GetAllQuestsOfType(QuestType.World);

            var addQuestsMsgBuilder = new List<QuestInstanceModel>();

            foreach (var questData in filteredQuests)
            {
                var id = questData.Id;
                // Quests that are already active or finished are never added twice. This keeps the
                // method idempotent across repeated calls.
                if(ServerGameState.ActiveWorldQuests.ContainsKey(id)
                    || ServerGameState.FinishedWorldQuests.Contains(id))
                    continue;

                // Check requirements
                var args = new QuestRequirementsMetArgs()
                {
                    WorldFlags = ServerGameState.WorldFlags,
                    ActiveQuests = ServerGameState.ActiveWorldQuests,
                    FinishedQuests = ServerGameState.FinishedWorldQuests,
                    GodProgressions = ServerGameState.GodProgression,
                    QuestData = questData,
                };
                if (questData.Requirements != null)
                {
                    // All requirements must pass, and evaluation stops at the first one that
                    // fails. A null requirements list means the quest is always available.
                    bool anyFailed = false;
                    foreach (var requirement in questData.Requirements)
                    {
                        bool valid = requirement.RequirementsMet(args);
                        if (!valid)
                        {
                            anyFailed = true;
                            break;
                        }
                    }
                    if (anyFailed)
                        continue;
                }

                // If it hasn't returned yet, add the active quest
                var added = CreateActiveWorldQuest(questData);
                // A null result from the controller means the quest was not created. It is then
                // left out of the message.
                if (added != null)
                    addQuestsMsgBuilder.Add(added);
            }

            // Nothing is sent when no quest was added. When sendToNetwork is false, the quests are
            // still added to the game state but clients are not told.
            if (addQuestsMsgBuilder.Count == 0)
                return;

            if (sendToNetwork)
            {
                var addMsg = new AddQuestsMessage()
                {
                    QuestInstances = addQuestsMsgBuilder.ToArray()
                };

                QuestsServerService.SendAddWorldQuests(addMsg);
            }
        }

        public static QuestInstanceModel CreateActiveWorldQuest(QuestData quest)
        {
            // Fetch-quest, dungeon and boss setup only runs when the controller actually created
            // the instance, so a refused quest leaves the world untouched.
            var added = QuestsSController.CreateActiveWorldQuest(quest);
            if (added == null)
                return null;

            // Create quest-specific things for certain quest types
            if (quest.FetchQuest != null)
            {
                // A fetch quest never goes through the dungeon-room marking below, even if it also
                // sets a target dungeon room.
                SetupFetchQuest(quest, added);
            }
            else
            {
                // Handle dungeon quests - mark the specific dungeon location for this quest
                var dungeonRoomTarget = quest.QuestTargetDungeonRoomId;
                if (dungeonRoomTarget != null)
                {
                    foreach (var dungeonLoc in ServerGameState.DungeonLocations.Values)
                    {
                        // Only the first dungeon location whose DataId matches is tagged for the
                        // quest.
                        if (dungeonLoc.DataId != dungeonRoomTarget)
                            continue;

                        DungeonServerManager.SetupDungeonQuest(dungeonLoc, quest.Id);
                        break; // Found the dungeon for this quest, done
                    }
                }
            }

            // Boss discovery runs for any created quest that names a target boss, fetch quests
            // included.
            if (quest.QuestTargetBoss != null)
            {
                // This quest targets a boss, so we need to discover the boss location
                BossServerManager.DiscoverBossLocation(quest.QuestTargetBoss);
            }

            return added;
        }

        public static void CheckAndAddAvailablePersonalQuests(ServerPlayerCharacter playerCharacter, bool sendToClient)
        {
            var filteredQuests = QuestsDataBase.GetAllQuestsOfType(QuestType.Personal);

            var addQuestsMsgBuilder = new List<QuestInstanceModel>();

            foreach (var questData in filteredQuests)
            {
                var id = questData.Id;
                // Uses the same availability rules as world quests, but against the player's own
                // active and finished sets. World flags and god progression are still shared.
                if(playerCharacter.Character.ActivePersonalQuest.ContainsKey(id)
                    || playerCharacter.Character.FinishedPersonalQuests.Contains(id))
                    continue;

                // Check requirements
                var args = new QuestRequirementsMetArgs()
                {
                    WorldFlags = ServerGameState.WorldFlags,
                    ActiveQuests = playerCharacter.Character.ActivePersonalQuest,
                    FinishedQuests = playerCharacter.Character.FinishedPersonalQuests,
                    GodProgressions = ServerGameState.GodProgression,
                    QuestData = questData,
                };
                if (questData.Requirements != null)
                {
                    bool anyFailed = false;
                    foreach (var requirement in questData.Requirements)
                    {
                        bool valid = requirement.RequirementsMet(args);
                        if (!valid)
                        {
                            anyFailed = true;
                            break;
                        }
                    }
                    if (anyFailed)
                        continue;
                }

                // If it hasn't returned yet, add the active quest
                var added = QuestsSController.CreateActivePersonalQuest(playerCharacter.Character, questData);
                if (added != null)
                    addQuestsMsgBuilder.Add(added);
            }

            if (addQuestsMsgBuilder.Count == 0)
                return;

            if (sendToClient)
            {
                var addMsg = new AddQuestsMessage()
                {
                    QuestInstances = addQuestsMsgBuilder.ToArray()
                };

                QuestsServerService.SendAddPersonalQuests(playerCharacter, addMsg);
            }
        }

        [EventBusAttribute("quest-event-public", true, null)]
        public static void OnEventReceived(object eventObject)
        {
            UpdateWorldQuestsObjectives(eventObject);
        }

        [EventBusAttribute("quest-player-event", true, null)]
        public static void OnPlayerEventReceived(PlayerCharacterEvent message)
        {
            OnPlayerEventReceived(message.PlayerCharacterId, message.EventObject);
        }

        public static void OnPlayerEventReceived(Guid playerCharacterId, object eventObject)
        {
            // Events for characters that are not logged in are dropped with a warning, because
            // their quest state is not available here.
            if (!ServerRunState.LoggedInPlayerCharacters.TryGetValue(playerCharacterId, out var playerCharacter))
            {
                ServerWarningHelper.Warning($"Got quest event for unknown player character {playerCharacterId} - data {eventObject}");
                return;
            }

            UpdatePersonalQuestsObjectives(playerCharacter, eventObject);
        }

        private static void UpdateWorldQuestsObjectives(object eventObject)
        {
            // Only instances that the event changed come back. An empty result means no message is
            // sent at all.
            var questUpdates = QuestsSController.UpdateQuestInstancesWithEvent(ServerGameState.ActiveWorldQuests.Values, eventObject).ToArray();
            
            if (questUpdates.Length == 0)
                return;

            // Check if any quests are completed
            var neededAddCheck = false;
            foreach (var updatedQuest in questUpdates)
            {
                // Ignore quests that aren't completed
                if (updatedQuest.State != QuestState.Completed)
                    continue;

                // Check if quest is set for automatic turn in
                var questData = QuestsDataBase.GetQuestOrNull(updatedQuest.QuestId);
                if (questData == null)
                {
                    ServerWarningHelper.Warning($"We completed quest with ID {updatedQuest.QuestId} but it couldn't be found in the DataBase. World data might be corrupted.");
                    break;
                }

                if (questData.AutomaticTurnIn)
                {
                    // A null player id means world rewards are unlocked without a specific
                    // recipient.
                    var wasCompleted = FinishQuest(questData, ServerGameState.ActiveWorldQuests, ServerGameState.FinishedWorldQuests, null);
                    if (wasCompleted)
                    {
                        // The update is marked Finished in place, so the message sent below
                        // carries the final state instead of Completed.
                        updatedQuest.State = QuestState.Finished;
                        neededAddCheck = true;
                    }
                }
            }

            // If we need quests added (did someone complete quests and get new ones), run check server side
            if (neededAddCheck)
                CheckAndAddAvailableWorldQuests(true);
            
            // Send the updates to the client
            var updateMsg = new UpdateQuestsMessage()
            {
                Updates = questUpdates
            };
                
            QuestsServerService.SendUpdateWorldQuests(updateMsg);
        }

        public static void ForceFinishQuest(string questId)
        {
            var questData = QuestsDataBase.GetQuestOrNull(questId);
            if (questData == null)
            {
                ServerWarningHelper.Warning($"Can't find quest with ID {questId}");
                return;
            }

            // Passing true skips the Completed check, so the quest finishes whatever the state of
            // its objectives. It still has to be active and not already finished.
            var finished = FinishQuest(questData, ServerGameState.ActiveWorldQuests, ServerGameState.FinishedWorldQuests, null, true);
            if (!finished)
                return;
            
            // Finishing may satisfy other quests' requirements, so availability is checked again
            // before clients get the update.
            CheckAndAddAvailableWorldQuests(true);
                
            // Send the updates to the client
            var updateMsg = new UpdateQuestsMessage()
            {
                Updates = [
                    new UpdateQuestMessage()
                    {
                        State = QuestState.Finished,
                        QuestId = questId,
                        ObjectivesState = new()
                    }
                ]
            };
            
            QuestsServerService.SendUpdateWorldQuests(updateMsg);
        }

        private static void UpdatePersonalQuestsObjectives(ServerPlayerCharacter playerCharacter, object eventObject)
        {
            var questUpdates = QuestsSController.UpdateQuestInstancesWithEvent(
                playerCharacter.Character.ActivePersonalQuest.Values,
                eventObject
                ).ToArray();
            
            if (questUpdates.Length == 0)
                return;

            // Check if any quests are completed
            var neededAddCheck = false;
            foreach (var updatedQuest in questUpdates)
            {
                // Ignore quests that aren't completed
                if (updatedQuest.State != QuestState.Completed)
                    continue;

                // Check if quest is set for automatic turn in
                var questData = QuestsDataBase.GetQuestOrNull(updatedQuest.QuestId);
                if (questData == null)
                {
                    ServerWarningHelper.Warning($"We completed personal quest with ID {updatedQuest.QuestId} but it couldn't be found in the DataBase. World data might be corrupted.");
                    break;
                }
                
                // Completed quests without automatic turn-in stay active until a finish request
                // arrives.
                if(!questData.AutomaticTurnIn)
                    continue;
                
                var wasCompleted = FinishQuest(questData, playerCharacter.Character.ActivePersonalQuest, playerCharacter.Character.FinishedPersonalQuests, playerCharacter.Character.EntityId);
                if (!wasCompleted)
                    continue;

                // The state is updated in the outgoing array only after the finish succeeds. If
                // the finish fails, the client still sees Completed.
                updatedQuest.State = QuestState.Finished;
                neededAddCheck = true;
            }

            // If we need quests added (did someone complete quests and get new ones), run check server side
            if (neededAddCheck)
                CheckAndAddAvailablePersonalQuests(playerCharacter, true);
            
            // Send the updates to the client
            var updateMsg = new UpdateQuestsMessage()
            {
                Updates = questUpdates.ToArray()
            };
                
            QuestsServerService.SendUpdatePersonalQuests(playerCharacter, updateMsg);
        }

        /// <summary>
        /// Safely tries to finish a quest
        /// </summary>
        /// <param name="questId">ID of quest to finish</param>
        /// <returns>TRUE if quest was finished</returns>
        public static bool TryFinishWorldQuest(string questId, bool skipObjectivesCheck = false)
        {
            return FinishQuest(questId, null, skipObjectivesCheck);
        }

        /// <summary>
        /// Safely tries to finish a quest
        /// </summary>
        /// <param name="questId">ID of quest to finish</param>
        /// <returns>TRUE if quest was finished</returns>
        public static bool TryFinishPersonalQuest(string questId, Guid? playerCharacterId, bool skipObjectivesCheck = false)
        {
            return FinishQuest(questId, playerCharacterId, skipObjectivesCheck);
        }

        private static bool FinishQuest(string questId, Guid? playerCharacterId, bool skipObjectivesCheck = false)
        {
            var questData = QuestsDataBase.GetQuestOrNull(questId);
            if (questData == null)
            {
                ServerWarningHelper.Warning($"Can't find quest with ID {questId} in the DataBase");
                return false;
            }

            // If a specific player is involved, we use the per-player quest list
            if (playerCharacterId != null)
            {
                if (!ServerRunState.LoggedInPlayerCharacters.TryGetValue(playerCharacterId.Value, out var playerCharacter))
                {
                    ServerWarningHelper.Warning($"Can't find player character with ID {playerCharacterId}");
                    return false;
                }

                // A successful personal finish rechecks only that player's available quests, not
                // the world ones.
                if (FinishQuest(questData, playerCharacter.Character.ActivePersonalQuest, playerCharacter.Character.FinishedPersonalQuests, playerCharacterId, skipObjectivesCheck))
                {
                    CheckAndAddAvailablePersonalQuests(playerCharacter, true);
                    return true;
                }
            }

            // Set in global quest list (shared with all players)
            if (FinishQuest(questData, ServerGameState.ActiveWorldQuests, ServerGameState.FinishedWorldQuests, playerCharacterId, skipObjectivesCheck))
            {
                CheckAndAddAvailableWorldQuests(true);
                return true;
            }

            return false;
        }

        private static bool FinishQuest(QuestData questData, Dictionary<string, QuestInstanceModel> activeCollection, HashSet<string> completedCollection, Guid? playerCharacterId, bool skipObjectivesCheck = false)
        {
            // The quest must be active in the given collection. Finishing a quest that is inactive
            // or already finished is refused with a warning and returns false.
            if (!activeCollection.TryGetValue(questData.Id, out var targetQuest))
            {
                ServerWarningHelper.Warning($"Can't finish quest with ID {questData.Id} since it's not part of the active collection.");
                return false;
            }

            if (targetQuest.State == QuestState.Finished)
            {
                ServerWarningHelper.Warning($"Quest {questData.Id} is already finished.");
                return false;
            }
            
            if (!skipObjectivesCheck && targetQuest.State != QuestState.Completed)
            {
                ServerWarningHelper.Warning($"Quest's objectives are not completed. Unable to finish quest {questData.Id}");
                return false;
            }

            // Set to finished
            if (!QuestsSController.QuestSetFinished(questData, targetQuest, activeCollection, completedCollection))
                return false;
            
            // Unlock rewards
            RewardsServerManager.UnlockQuestReward(questData.Id, playerCharacterId, SyncStrategy.Everyone());

            // Log to analytics
            ServerRunState.Analytics.Log($"quest:completed:{AnalyticsHandler.ToIdString(questData.Id)}", ServerGameState.GetWorldPlayTimeHours(), AnalyticsHandler.LogType.MilestoneReached);
            
            return true;
        }

        /// <summary>
        /// Safely tries to finish a quest
        /// </summary>
        /// <param name="msg">Message with the ID of quest to finish</param>
        public static void TryFinishQuest(FinishQuestMessage msg, EventBusArgs args, bool skipObjectivesCheck = false)
        {
            // Personal quests resolve the player from the sending peer. World and story quests
            // need no player. NPC quests may be either kind.
            switch (msg.Type)
            {
                case QuestType.Personal:
                    var playerCharacterInfo = PlayerServerService.GetPlayerInfoFromPeer(args.Peer);
                    if (playerCharacterInfo == null)
                    {
                        ServerWarningHelper.Warning("Failed to finish quest because player was not found from the NetPeer.");
                        // Without a player for the peer, nothing is finished and no message is
                        // sent.
                        break;
                    }

                    var playerCharacter = playerCharacterInfo.Value.Item1;
                    if (TryFinishPersonalQuest(msg.QuestId, playerCharacter.Character.EntityId, skipObjectivesCheck))
                    {
                        var updateMsg = new UpdateQuestsMessage()
                        {
                            Updates =
                            [
                                new UpdateQuestMessage()
                                {
                                    State = QuestState.Finished,
                                    ObjectivesState = new Dictionary<string, int>(),
                                    QuestId = msg.QuestId,
                                },
                            ],
                        };
                        QuestsServerService.SendUpdatePersonalQuests(playerCharacter, updateMsg);
                    }
                    break;
                case QuestType.World:
                case QuestType.StoryWorld:
                    if (TryFinishWorldQuest(msg.QuestId, skipObjectivesCheck))
                    {
                        var updateMsg = new UpdateQuestsMessage()
                        {
                            Updates =
                            [
                                new UpdateQuestMessage()
                                {
                                    State = QuestState.Finished,
                                    ObjectivesState = new Dictionary<string, int>(),
                                    QuestId = msg.QuestId,
                                },
                            ],
                        };
                        QuestsServerService.SendUpdateWorldQuests(updateMsg);
                    }
                    break;
                case QuestType.NPCQuest:
                    // First check the personal quest owned by the player
                    var playerCharacterInfo2 = PlayerServerService.GetPlayerInfoFromPeer(args.Peer);
                    // An NPC quest counts as personal only when the sender has it in their active
                    // personal quests. Otherwise it is finished as a world quest.
                    if (playerCharacterInfo2 != null && playerCharacterInfo2.Value.Item1.Character.ActivePersonalQuest.ContainsKey(msg.QuestId))
                    {
                        var playerCharacter2 = playerCharacterInfo2.Value.Item1;
                        if (TryFinishPersonalQuest(msg.QuestId, playerCharacter2.Character.EntityId, skipObjectivesCheck))
                        {
                            var updateMsg = new UpdateQuestsMessage()
                            {
                                Updates =
                                [
                                    new UpdateQuestMessage()
                                    {
                                        State = QuestState.Finished,
                                        ObjectivesState = new Dictionary<string, int>(),
                                        QuestId = msg.QuestId,
                                    },
                                ],
                            };
                            QuestsServerService.SendUpdatePersonalQuests(playerCharacter2, updateMsg);
                        }
                    }
                    else // Try finishing world/story quest
                    {
                        if (TryFinishWorldQuest(msg.QuestId, skipObjectivesCheck))
                        {
                            var updateMsg = new UpdateQuestsMessage()
                            {
                                Updates =
                                    [
                                        new UpdateQuestMessage()
                                        {
                                            State = QuestState.Finished,
                                            ObjectivesState = new Dictionary<string, int>(),
                                            QuestId = msg.QuestId,
                                        },
                                    ],
                            };
                            QuestsServerService.SendUpdateWorldQuests(updateMsg);
                        }
                    }
                    break;
                default:
                    // Quest types without a case here throw, so a new type must be handled before
                    // it can be finished through this path.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Called when a player character logs in. This makes sure their quests are up-to-date with the latest available data
        /// </summary>
        /// <param name="characterCharacter">Player character of player logging in</param>
        public static void SynchUpdateActivePersonalQuests(PlayerCharacterModel characterCharacter)
        {
            // Keys are collected first because entries cannot be removed while the dictionary is
            // being enumerated.
            var completedRemoved = new List<string>();
            
            foreach (var activeQuest in characterCharacter.ActivePersonalQuest)
            {
                // Can't load quest, so might be completely missing in data - remove it from quest list
                var questData = QuestsDataBase.GetQuestOrNull(activeQuest.Key);
                if (questData == null)
                {
                    completedRemoved.Add(activeQuest.Key);
                    continue;
                }
                
                // Create a new instance from data
                var updatedQuest = QuestInstanceModel.FromQuestData(questData);
                
                // Then override state and task completion
                updatedQuest.State = activeQuest.Value.State;
                // The objective map is reused as is. Objective ids that are no longer in the quest
                // data stay in it.
                updatedQuest.ObjectivesState = activeQuest.Value.ObjectivesState;

                // Can't edit it directly as we're accessing it, so we set
                characterCharacter.ActivePersonalQuest[activeQuest.Key] = updatedQuest;
            }

            // Remove quests missing from the data
            foreach (var removed in completedRemoved)
                characterCharacter.ActivePersonalQuest.Remove(removed);
        }

        /// <summary>
        /// Sets the quest rewards items to a dungeon and makes sure the quest loot spawns.
        /// </summary>
        public static void DebugSetupFetchQuest(QuestData questData)
        {
            // With no instance, this runs the same dungeon selection and loot setup as quest
            // creation, but on demand.
            SetupFetchQuest(questData, null);
        }

        /// <summary>
        /// Sets quest fetch quest rewards here in case they don't already exist for whatever reason
        /// </summary>
        public static void BackupSetupFetchQuest(QuestData questData)
        {
            SetupFetchQuest(questData, null);
        }

        /// <summary>
        /// Picks one dungeon to hold the fetch items for this quest. Dungeons that are challenge
        /// dungeons, already hold a quest, lie outside the listed biomes, or have no major chest
        /// are never chosen. The instance argument is only passed on to the retry.
        /// </summary>
        private static void SetupFetchQuest(QuestData questData, QuestInstanceModel instance, float maxDistanceMultiplier = 2.1f)
        {
            var fetchQuestData = questData.FetchQuest;
            if (fetchQuestData == null)
                return;

            // Go through all dungeons and try to find a decent location for the fetch quest rewards
            var centerPlayerStart = ServerRunState.ServerChunkedWorld.MaximumPosition / 2f;
            // The preferred ring sits at 12% of half the world width, and the cutoff is the
            // multiplier times that. For example, with MaximumPosition.X of 1000 the center is
            // 500, the preferred distance is 60 and the first cutoff is 2.1 × 60 = 126.
            var currentDistance = 0.12f * centerPlayerStart.X;
            var maxDistance = maxDistanceMultiplier * currentDistance;
            
            // Only consider locations that:
            // - are not challenge dungeons (so the items spawn with their regular spawn handling, not the plum spawn handling)
            // - aren't part of another quest (so we don't accidentally spawn items for two different quests in the same dungeon)
            // - a biome restricted to what we want
            // - have major chests in specific rooms
            
            // This priority queue sorts dungeons so the closest to the smallest/starting circle is first
            var validLocations = new PriorityQueue<DungeonLocationModel, float>();
            // In case we follow all those rules but still end up not finding a major chest that doesn't already have a quest item on it
            // then we will probably want to loot any chest inventory, so we have a fallback location as well.
            var overrideChestQuestLocations = new PriorityQueue<DungeonLocationModel, float>(); 
            
            foreach (var location in ServerGameState.DungeonLocations.Values)
            {
                if(location.IsChallengeDungeon)
                    continue;
                // Skipping dungeons already tied to a quest keeps two quests from ever sharing one
                // dungeon.
                if(location.QuestId != null)
                    continue;

                // Rule: Biome must be grassy/forest
                var poiId = location.PoiDataId;
                // A dungeon with no POI id, or one the POI database does not know, can never be
                // chosen.
                if (poiId == null || !PoiDataBase.TryGetPoiData(poiId, out var poiData))
                    continue;

                var biomeIsValid = false;
                foreach (var biome in poiData.BiomeIds)
                {
                    if (biome is "biome:plains" or "biome:plains_dry" or "biome:forest_light" or "biome:forest")
                    {
                        biomeIsValid = true;
                        break;
                    }
                }
                if(!biomeIsValid)
                    continue;

                var validRooms = false;

                // Rule: Let dungeon sort by distance as well
                var distanceFromCenter = Vector2.Distance(centerPlayerStart, location.EntrancePosition.ToVector2());
                var isTooFarAway = distanceFromCenter > maxDistance;
                // A dungeon beyond the cutoff starts out flagged for the override queue. It can
                // then only be used when no dungeon inside the cutoff qualifies.
                var doesHaveChestInOverride = isTooFarAway;

                // Without room data, any major chest in the whole interior map is enough to count
                // as valid. The override flag then depends only on distance.
                if (location.Rooms == null || location.Rooms.Count == 0)
                {
                    // Backup for pre-plum dungeons that don't have rooms set up data:
                    // Here we loop through all entities in the entire dungeon and check for chests with major loot prefixes.
                    // Not as fancy as using the room data and probably a bit slower, but doesn't matter for how infrequent this operation will happen.

                    if (!DungeonRoomDataBase.TryGetDungeonRoomData(location.DataId, out var dungeonData))
                        continue;
                    
                    var worldData = ServerWorldDataManager.GetWorldDataOrNull(dungeonData.InteriorWorldMapId);
                    if (worldData == null)
                        continue;
                    
                    foreach (var entity in worldData.EntitySpawnData)
                    {
                        if (!ServerChestController.IsMajorChest(entity))
                            continue;

                        validRooms = true;
                        break;
                    }
                }
                else
                {
                    // Check if any of the rooms of the dungeon are valid
                    foreach (var room in location.Rooms.Values)
                    {
                        // Rooms without a chest inventory map are skipped entirely, even if their
                        // map holds major chests.
                        if(room.ChestInventories == null)
                            continue;

                        // Counts only regular chests, in spawn order, starting at 1, so the index
                        // can be matched against the keys of the room's ChestInventories.
                        var chestIdx = 0;
                        if (!DungeonRoomDataBase.TryGetDungeonRoomData(room.DataId, out var dungeonData))
                            continue;
                        
                        var worldData = ServerWorldDataManager.GetWorldDataOrNull(dungeonData.InteriorWorldMapId);
                        if (worldData == null)
                            continue;
                        
                        foreach (var entity in worldData.EntitySpawnData)
                        {
                            if(!EntityIds.ChestIds.Contains(entity.BaseId))
                                continue;
                            
                            // Let us go through all chests EXCEPT for supply crates, which uses different logic from regular chests 
                            // (and also shouldn't contain the quest item of the same rarity as chests, because they should only spawn after 1000+ enemies killed)
                            if(EntityIds.SupplyCrateIds.Contains(entity.BaseId))
                                continue;
                                
                            // The index moves forward before the major-chest test, so minor chests
                            // still use up an index and later major chests keep their positions.
                            chestIdx += 1;
                                        
                            if (!ServerChestController.IsMajorChest(entity))
                                continue;

                            validRooms = true;
                                
                            // Check if there actually is a chest entity for this entry (if it's not empty)
                            if (room.ChestInventories.TryGetValue(chestIdx, out var invGuid))
                            {
                                // If there's no valid inventory at the end, we're good because the system will make us a chest with the required item
                                if (invGuid == Guid.Empty || ServerGameState.Inventories.ContainsKey(invGuid))
                                {
                                    doesHaveChestInOverride = true;
                                    break;
                                }
                            }
                            // Only the first major chest in a room is checked. Once it is found,
                            // the scan of this room's entities stops whatever its inventory state.
                            break;
                        }

                        // The first room with a major chest decides the dungeon's queues. Later
                        // rooms are not inspected.
                        if (validRooms)
                            break;
                    }
                }

                // The squared term favours dungeons near the preferred ring on either side, and
                // the linear term breaks ties toward the center. With a preferred distance of 60,
                // a dungeon at 50 scores 100 + 25 = 125 and one at 70 scores 100 + 35 = 135, so
                // the nearer one is dequeued first.
                var weightedDistance = (distanceFromCenter - currentDistance) * (distanceFromCenter - currentDistance) +
                                       (distanceFromCenter * 0.5f);
                
                if (validRooms)
                {
                    if (doesHaveChestInOverride)
                    {
                        overrideChestQuestLocations.Enqueue(location, weightedDistance);
                    }
                    else
                    {
                        validLocations.Enqueue(location, weightedDistance);
                    }
                }
            }

            // Dungeons with a free major chest are always tried before the override queue. The
            // last argument tells the loot setup whether an existing chest inventory may be
            // overridden.
            if (validLocations.TryDequeue(out var dungeonAtLocation, out _))
            {
                DungeonServerManager.SetupFetchQuestLoot(dungeonAtLocation, fetchQuestData.FetchItems, questData.Id, false);
                return;
            }
            
            // This time we allow dungeons where we don't have empty chests available
            if (overrideChestQuestLocations.TryDequeue(out var dungeonAtLocation2, out _))
            {
                DungeonServerManager.SetupFetchQuestLoot(dungeonAtLocation2, fetchQuestData.FetchItems, questData.Id, true);
                return;
            }
            
            ServerWarningHelper.Warning("Could not setup fetch quest! No suitable location found.");
            AnalyticsManager.TrackError($"Failed to set up fetch quest '{questData.Id}' on world with seed '{ServerGameState.Config.WorldSeed}' size '{ServerGameState.Config.WorldSize.X}'");

            // Each failed pass widens the cutoff by one multiplier step: 2.1, 3.1, 4.1, 5.1, 6.1,
            // 7.1. That gives at most six passes. Each failed pass logs its own warning and error
            // first.
            if (maxDistanceMultiplier < 7f) // Just some safety net to avoid infinite loops
                SetupFetchQuest(questData, instance, maxDistanceMultiplier + 1f);
        }

        public static void TryAddNpcQuest(string questId, bool sendToNetwork)
        {
            // Refuses quests that are already active or finished, so an NPC can offer the same
            // quest repeatedly without duplicates.
            if (ServerGameState.ActiveWorldQuests.ContainsKey(questId))
            {
                ServerWarningHelper.Warning($"Quest '{questId}' is already in active world quests");
                return;
            }

            if (ServerGameState.FinishedWorldQuests.Contains(questId))
            {
                ServerWarningHelper.Warning($"Quest '{questId}' is already finished");
                return;
            }

            var quest = QuestsDataBase.GetQuestOrNull(questId);
            if (quest == null)
            {
                ServerWarningHelper.Warning($"Couldn't find quest with ID '{questId}'");
                return;
            }
            
            // Only NPC quests may be added here. Any other type throws instead of being added.
            if(quest.QuestType != QuestType.NPCQuest)
                throw new Exception("TryAddNpcQuest: Haven't added support for any other quest types than NPC here /Noel");
            
            // Check requirements
            var args = new QuestRequirementsMetArgs()
            {
                WorldFlags = ServerGameState.WorldFlags,
                ActiveQuests = ServerGameState.ActiveWorldQuests,
                FinishedQuests = ServerGameState.FinishedWorldQuests,
                GodProgressions = ServerGameState.GodProgression,
                QuestData = quest,
            };
            // Uses the world quest state for requirements, the same as world quests.
            if (quest.Requirements != null)
            {
                bool anyFailed = false;
                foreach (var requirement in quest.Requirements)
                {
                    bool valid = requirement.RequirementsMet(args);
                    if (!valid)
                    {
                        anyFailed = true;
                        break;
                    }
                }
                if (anyFailed)
                    return;
            }

            // If it hasn't returned yet, add the active quest
            var added = CreateActiveWorldQuest(quest);
            if (added == null)
                return;

            // When sendToNetwork is false, the quest is still active on the server, but clients
            // only learn of it later.
            if (!sendToNetwork)
                return;
                    
            // Add message data
            var addMsg = new AddQuestsMessage()
            {
                QuestInstances = [added],
            };

            QuestsServerService.SendAddWorldQuests(addMsg);
        }
    }
}
