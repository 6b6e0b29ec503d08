/*
 * Draws ImGui diagnostic panels listing client and server game state, and applies server messages
 * about buildings being spawned, upgraded or removed on the client. The panel methods walk the
 * GameState, ServerGameState and ServerRunState collections on every call and draw one line per
 * entry. Their only actions are buttons that send upgrade-cheat or remove requests through
 * BuildingsService; they do not change local state themselves. The message handlers play sounds
 * and effects and pass the real work to controllers. SyncBuildingRemoved tears down everything
 * that depended on a building before it removes the building.
 */
using DorleZa.Shared.Helpers;
using Calratec.Multiplayer.Chat;
using Calratec.Sound;
using ObteRa;
using ObteRa.MessageModels.Buildings;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.Models.Logistics;
using ObteRa.Models.Worlds;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.Toolkit;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = System.Numerics.Vector4;
using ObteRa.SimulationModels;
using Calratec.GameModels.Systems;
using Calratec.GameModels.Services;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Models.Items;
using Calratec.GameModels.Models;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Jobs;
using Shared;
using Shared.Text;
using Shared.Data;
using Shared.Models.Construction;

namespace Calratec.GameModels.Managers;

public static class BuildingsManager {
    /// <summary>
    /// Must run inside an active ImGui window each frame. Each building gets a label, an upgrade
    /// button and a demolish button. Button labels carry the building id because ImGui uses the
    /// label as the widget id, so two identical labels would clash.
    /// </summary>
    public static void CreateImGui() {
        foreach ((Guid buildingId, Building building) in GameState.Buildings) {
            ImGui.Text($"{building.Model.BuildingDataId}\n{buildingId} ");
            ImGui.SameLine();
            List<ConstructionModel> upgrades = ConstructionDataBase.GetUpgradesForBuilding(building.Model.BuildingDataId);
            if (upgrades.Count > 0) {
                // Only the first upgrade returned is offered. The label shows UpgradeLevel + 1, so
                // an upgrade with UpgradeLevel 1 reads "level 2".
                ConstructionModel upgrade = upgrades[0];
                if (ImGui.Button($"Level up to level {upgrade.UpgradeLevel+1} ({buildingId})")) {
                    // Passes building.Model.Id, not the dictionary key. The server applies the
                    // upgrade, and nothing here changes GameState.
                    BuildingsService.Send_UpgradeBuildingCheat(building.Model.Id, upgrade.Id);
                }
            } 
            else {
                ImGui.Text("Maximum upgrade reached");
            }

            ImGui.SameLine();
            if (ImGui.Button($"Demolish ({buildingId})")) {
                // Sends the removal request directly, without the lookup and sound that
                // TryRemoveBuilding adds.
                BuildingsService.Send_RemoveBuilding(new RemoveBuildingMessage() {
                    BuildingId = buildingId
                });
            }
        }
    }
    
    /// <summary>
    /// Draws one collapsible tree node per town. Under it, each of the town's buildings shows its
    /// citizen slots, linked buildings and any storage or inventory ids.
    /// </summary>
    public static void CreateOverviewImGui() {
        foreach ((Guid townId, ClientTownModel townModel) in GameState.Towns) {
            if (ImGui.TreeNode($"{townId}\n{townModel.Model.GetLocalizedName()}")) {
                ImGui.Text("");
                Vector4 colorSystem = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                Vector4 colorCitizen = new Vector4(0.5f, 0.5f, 1.0f, 1.0f);
                foreach (Guid buildingId in townModel.Model.BuildingIds) {
                    // Building ids listed on the town but missing from GameState are skipped
                    // silently.
                    if (GameState.TryGetBuilding(buildingId, out Building building)) {
                        ImGui.TextColored(colorSystem, "-"+ building.Model.ConstructionId.ToUpper()+"-");
                        foreach (CitizenSlot citizenSlot in building.CitizenSlots) {
                            if (citizenSlot.IsOccupied) {
                                ImGui.Text("[");
                                // SameLine(0) puts the citizen name right after "[" with no gap,
                                // while the SameLine() two lines below keeps ImGui's default
                                // spacing.
                                ImGui.SameLine(0);
                                ImGui.TextColored(colorCitizen, citizenSlot.Citizen.Name.GetTranslation());
                                ImGui.SameLine();
                                ImGui.Text($"] - {citizenSlot.Id}");
                            }
                            else {
                                ImGui.Text($"[ ] - {citizenSlot.Id} ");
                            }
                        }
                        // Input connections are shown by their source building and output
                        // connections by their destination. A missing connection or missing
                        // building just drops that line.
                        foreach (Guid connectionId in building.Model.InputConnectionIds) {
                            if (GameState.TryGetLogisticsConnection(connectionId, out var connection)) {
                                if (GameState.TryGetBuilding(connection.SourceBuildingId, out Building inputBuilding)) {
                                    ImGui.Text("<-");
                                    ImGui.SameLine();
                                    // BuildingDataId may be null, so an empty string is drawn in
                                    // its place.
                                    ImGui.TextColored(colorSystem, inputBuilding.Model.BuildingDataId??"");
                                }
                            }
                        }
                        foreach (Guid connectionId in building.Model.OutputConnectionIds) {
                            if (GameState.TryGetLogisticsConnection(connectionId, out var connection)) {
                                if (GameState.TryGetBuilding(connection.DestinationBuildingId, out Building outputBuilding)) {
                                    ImGui.Text("->");
                                    ImGui.SameLine();
                                    ImGui.TextColored(colorSystem, outputBuilding.Model.BuildingDataId??"");
                                }
                            }
                        }
                        // Each optional storage or inventory id is printed only when it has a
                        // value.
                        if (building.Model.ResourceStorageId.HasValue) {
                            ImGui.Text($"Internal resource storage\n{building.Model.ResourceStorageId.Value}");
                        }
                        if (building.Model.OutputResourceStorageId.HasValue) {
                            ImGui.Text($"Output resource storage\n{building.Model.OutputResourceStorageId.Value}");
                        }
                        if (building.Model.StorageInventoryId.HasValue) {
                            ImGui.Text($"Storage inventory\n{building.Model.StorageInventoryId.Value}");
                        }
                        if (building.Model.OutputInventoryId.HasValue) {
                            ImGui.Text($"Output inventory\n{building.Model.OutputInventoryId.Value}");
                        }
                        ImGui.Text("");
                    }
                }
                
                // TreePop is called only inside the branch where TreeNode returned true, as ImGui
                // requires. Popping a node that was not opened would unbalance the tree stack.
                ImGui.TreePop();
            }
        }
    }

    /// <summary>
    /// Lists the ids of every client-side collection in a fixed section order, one line each, with
    /// blank lines between sections. It is read-only.
    /// </summary>
    public static void CreateGameStateOverview() {
        ImGui.Text("TOWNS");
        foreach ((Guid id, ClientTownModel townModel) in GameState.Towns) {
            ImGui.Text(townModel.Model.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("BUILDINGS");
        foreach ((Guid id, Building building) in GameState.Buildings) {
            ImGui.Text(building.Model.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("CONNECTIONS");
        foreach ((Guid id, LogisticsConnectionModel connection) in GameState.Connections) {
            ImGui.Text(connection.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("SLOTS");
        // Slots are gathered by flattening every building's CitizenSlots, so only slots of
        // buildings in GameState.Buildings appear.
        foreach (List<CitizenSlot> slots in  GameState.Buildings.Select(t => t.Value.CitizenSlots)) {
            foreach (CitizenSlot slot in slots) {
                ImGui.Text(slot.Id.ToString());
            }
        }
        ImGui.Text("");
        
        ImGui.Text("TOWN CITIZENS");

        
        // Lists the ids held in each town's CitizenIds. These can differ from the ACTIVE CITIZENS
        // section below, which reads GameState.ActiveCitizens.
        foreach (var citizens in GameState.Towns.Select(t => t.Value.Model.CitizenIds)) {
            foreach (Guid citizen in citizens) {
                ImGui.Text(citizen.ToString());
            }
        }
        
        ImGui.Text("");
        
        ImGui.Text("DECORATIONS");
        foreach ((Guid id, Decoration decoration) in GameState.Decorations) {
            ImGui.Text(decoration.Model.Id.ToString());
        }

        ImGui.Text("");
        // The separator sets off the "active" collections, inventories through jobs, from the
        // sections above.
        ImGui.Separator();
        
        ImGui.Text("ACTIVE INVENTORIES");
        foreach ((Guid guid, SimpleInventory inventory) in GameState.ActiveInventories) {
            ImGui.Text(inventory.Model.Id + " - " + inventory.Model.Name);
        }
        
        ImGui.Text("");
        ImGui.Text("ACTIVE INTERNAL RESOURCE STORAGES");
        foreach ((Guid guid, InternalResourceStorage storage) in GameState.ActiveInternalResourceStorages) {
            ImGui.Text(storage.Model.Id.ToString());
        }
        
        ImGui.Text("");
        ImGui.Text("ACTIVE CITIZENS");
        foreach ((Guid guid, Citizen citizen) in GameState.ActiveCitizens) {
            ImGui.Text(citizen.Model.Id.ToString());
        }

        ImGui.Text("");
        ImGui.Text("ACTIVE JOBS");
        foreach ((Guid guid, Job job) in GameState.ActiveJobs) {
            ImGui.Text(job.Model.Id.ToString());
        }

        ImGui.Text("");
    }
    
    /// <summary>
    /// Server-side counterpart of CreateGameStateOverview, read from ServerGameState, followed by
    /// ServerRunState's per-entity listener sets. Server buildings expose their id through
    /// InstanceModel instead of Model.
    /// </summary>
    public static void CreateServerGameStateOverview() {
        ImGui.Text("TOWNS");
        foreach ((Guid id, var town) in ServerGameState.Towns) {
            ImGui.Text(town.Model.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("BUILDINGS");
        foreach ((Guid id, var building) in ServerGameState.Buildings) {
            ImGui.Text(building.InstanceModel.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("CONNECTIONS");
        foreach ((Guid id, var connection) in ServerGameState.LogisticsConnections) {
            ImGui.Text(connection.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("SLOTS");
        // The server keeps citizen slots in their own dictionary, so they are read directly
        // instead of from each building.
        foreach ((Guid citizenSlotId, var citizenSlot) in ServerGameState.CitizenSlots) {
            ImGui.Text(citizenSlot.Model.Id.ToString());
        }
        ImGui.Text("");
        
        ImGui.Text("TOWN CITIZENS");

        
        foreach (var citizens in ServerGameState.Towns.Select(t => t.Value.Model.CitizenIds)) {
            foreach (Guid citizen in citizens) {
                ImGui.Text(citizen.ToString());
            }
        }
        
        ImGui.Text("");
        
        ImGui.Text("INVENTORIES");
        foreach ((Guid guid, var inventory) in ServerGameState.Inventories) {
            ImGui.Text(inventory.Id + " - " + inventory.Name);
        }
        
        ImGui.Text("");
        ImGui.Text("INTERNAL RESOURCE STORAGES");
        foreach ((Guid guid, var storage) in ServerGameState.InternalResourceStorages) {
            ImGui.Text(storage.Id.ToString());
        }
        
        ImGui.Text("");
        ImGui.Text("CITIZENS");
        foreach ((Guid guid, var citizen) in ServerGameState.Citizens) {
            ImGui.Text(citizen.Id.ToString());
        }

        ImGui.Text("");
        ImGui.Text("SOURCES");
        foreach ((Guid guid, var source) in ServerGameState.Sources) {
            ImGui.Text(source.Id.ToString());
        }

        ImGui.Text("");
        ImGui.Text("FOOD SOURCES");
        foreach ((Guid guid, var foodSource) in ServerGameState.FoodSources) {
            ImGui.Text(foodSource.Id.ToString());
        }

        ImGui.Text("");
        ImGui.Text("WORLDS");
        foreach ((Guid guid, var world) in ServerGameState.Worlds) {
            ImGui.Text(world.Id.ToString());
        }

        ImGui.Text("");
        ImGui.Text("DECORATIONS");
        foreach ((Guid guid, var decoration) in ServerGameState.Decorations) {
            ImGui.Text(decoration.Id.ToString());
        }
        
        ImGui.Text("");
        ImGui.Text("TRADE ROUTES");
        foreach ((Guid guid, var tradeRoute) in ServerGameState.TradeRoutes) {
            // Each trade route takes several indented lines, closed by a "-----" line.
            ImGui.Text("  Home: "+tradeRoute.TradeRouteInstance.HomeTradingPostId.ToString());
            ImGui.Text("  Destination: "+tradeRoute.TradeRouteInstance.DestinationTradingPostId.ToString());  
            ImGui.Text($"  Status & Timer: {tradeRoute.Status} {tradeRoute.Timer}");   
            // The inventory and resource storage ids are nullable and are printed only when set.
            if (tradeRoute.AssociatedInventoryId != null) ImGui.Text("  Inventory ID: "+tradeRoute.AssociatedInventoryId.Value.ToString());
            if (tradeRoute.AssociatedResourceStorageId != null) ImGui.Text("  Resource Storage ID: "+tradeRoute.AssociatedResourceStorageId.Value.ToString());
            ImGui.Text("  -----");
        }

        ImGui.Text("");
        ImGui.Text("ITEM INSTANCES");
        foreach ((Guid guid, var itemInstance) in ServerGameState.ItemInstances) {
            ImGui.Text(itemInstance.Id.ToString());
        }

        ImGui.Text("");
        
        ImGui.Separator();
        ImGui.Text("INTERNAL RESOURCE STORAGE LISTENERSS");
        // Each entry prints the id followed by one " - " line per ConnectedPeer, using its
        // ToString. For example, two peers give "id\n - p1\n - p2", and an empty set gives "id\n -
        // ".
        foreach ((Guid internalResourceStorageId, HashSet<ConnectedPeer> listeners) in ServerRunState.InternalResourceStoragesPlayerListeners) {
            ImGui.Text($"{internalResourceStorageId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");
        
        ImGui.Text("INVENTORY LISTENERSS");
        foreach ((Guid inventoryId, HashSet<ConnectedPeer> listeners) in ServerRunState.InventoriesPlayerListeners) {
            ImGui.Text($"{inventoryId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");

        ImGui.Text("JOB LISTENERSS");
        foreach ((Guid jobId, HashSet<ConnectedPeer> listeners) in ServerRunState.JobsPlayerListeners) {
            ImGui.Text($"{jobId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");

        ImGui.Text("CITIZEN LISTENERSS");
        foreach ((Guid citizenId, HashSet<ConnectedPeer> listeners) in ServerRunState.CitizensPlayerListeners) {
            ImGui.Text($"{citizenId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");

        ImGui.Text("TOWN LISTENERSS");
        foreach ((Guid townstoragesId, HashSet<ConnectedPeer> listeners) in ServerRunState.TownPlayerListeners) {
            ImGui.Text($"{townstoragesId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");

        ImGui.Text("TRADE ROUTES LISTENERSS");
        foreach ((Guid tradeRoutesId, HashSet<ConnectedPeer> listeners) in ServerRunState.TradeRoutesPlayerListeners) {
            ImGui.Text($"{tradeRoutesId}\n - {string.Join("\n - ", listeners )}");
        }
        ImGui.Text("");
    }

    /// <summary>
    /// Applies a building spawn from the server. In order, it plays a sound, registers the
    /// building's worlds, clears any construction site, shows the build effect and raises an event
    /// for player-built constructions. If the construction id is not in ConstructionDataBase, only
    /// the sound is skipped.
    /// </summary>
    public static void BuildingSpawned(BuildingSpawnedMessage msg) {
        var constructionModel = ConstructionDataBase.GetConstructionOrNull(msg.BuildingInstance.ConstructionId);
        if (constructionModel != null) {
            if (constructionModel.ConstructionSpaceInfo.PlacingStyle ==
                ConstructionSpaceInfo.PlacementStyle.BuildingPlacement) {
                // The sound sits at the centre of the tile bounds in tiles, scaled to world units.
                // For example, X = 10 and Width = 3 give 10 + 1.5 = 11.5 tiles, then multiplied by
                // SharedGlobals.TileSize. Building placement and every other placing style use
                // different sound events.
                SoundPlayer.Play3DEventOneShot("event:/buildings/building_built",
                    new Vector3((msg.BuildingInstance.TileBounds.X + msg.BuildingInstance.TileBounds.Width / 2f), (msg.BuildingInstance.TileBounds.Y + msg.BuildingInstance.TileBounds.Height / 2f), 0) * SharedGlobals.TileSize);
            }
            else {
                SoundPlayer.Play3DEventOneShot("event:/buildings/infrastructure_built",
                    new Vector3((msg.BuildingInstance.TileBounds.X + msg.BuildingInstance.TileBounds.Width / 2f), (msg.BuildingInstance.TileBounds.Y + msg.BuildingInstance.TileBounds.Height / 2f), 0) * SharedGlobals.TileSize);
            }
        }
        
        // The exterior world is always added. The interior world is added only when the message
        // carries one.
        WorldController.AddWorld(msg.ExteriorWorldModel);
        if (msg.InteriorWorldModel != null) {
            WorldController.AddWorld(msg.InteriorWorldModel);
        }

        // A building placed without a construction site has no site id, so there is nothing to
        // remove.
        if (msg.ConstructionSiteId.HasValue) {
            //Remove construction site
            ConstructionSitesController.RemoveConstructionSite(
                msg.ConstructionSiteId.Value);
        }

        //Show constructionsite building effect
        ConstructionSitesSystem.ConstructionBuiltVerticalVfx(msg.BuildingInstance.TileBounds);

        // The event fires only for buildings finished from a construction site, with the
        // construction id as its payload.
        if (msg.ConstructionSiteId.HasValue) {
            Globals.Game.ClientEventBusManager.SendEvent("player-built-construction", msg.BuildingInstance.ConstructionId);
        }
    }

    /// <summary>
    /// Plays the upgrade sound and vertical effect at the building, then has BuildingsController
    /// apply the new instance model and its updated citizen slots. Buildings whose BuildingTypeId
    /// is "altar" use their own sound event.
    /// </summary>
    public static void BuildingUpgraded(BuildingInstanceModel buildingInstance, List<CitizenSlotModel> updatedBuildingCitizenSlots) {
        var tileBoundsCenter = TileBoundsHelper.GetCenteredPositionFromTileBounds(buildingInstance.TileBounds);
        //Finished constructing upgrade, play sound and show building effect
        SoundPlayer.Play3DEventOneShot((buildingInstance.BuildingTypeId == "altar") ? "event:/interface/altar/ui_altar_upgrade" : "event:/buildings/upgrade_building", tileBoundsCenter.ToVector3Xy());
        // The effect runs before BuildingsController applies the updated model and slots.
        ConstructionSitesSystem.ConstructionBuiltVerticalVfx(buildingInstance.TileBounds);
        BuildingsController.UpgradeBuilding(buildingInstance, updatedBuildingCitizenSlots);
    }

    /// <summary>
    /// Returns false and sends nothing when the id is not in GameState. Otherwise it sends a
    /// removal request and plays a sound at the building's centre. GameState is left unchanged
    /// here.
    /// </summary>
    public static bool TryRemoveBuilding(Guid buildingId) {
        if (!GameState.TryGetBuilding(buildingId, out Building building)) return false;
        BuildingsService.Send_RemoveBuilding(new RemoveBuildingMessage() {
            BuildingId = buildingId
        });
        //Play sound
        SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", building.Model.TileBounds.Center.ToVector3Xy() * SharedGlobals.TileSize);
        return true;
    }
    /// <summary>
    /// Applies a server building removal. If the building is unknown locally, it logs a warning and
    /// does nothing else. The building is looked up before any cleanup, so its model still supplies
    /// the town id and the ids passed to RemoveBuilding at the end.
    /// </summary>
    public static void SyncBuildingRemoved(BuildingRemovedMessage msg) {
        if (!GameState.TryGetBuilding(msg.RemovedBuildingId, out Building building)) {
            WarningHelper.Warning("SyncBuildingRemoved: Building doesn't exist in the game state");
            return;
        }
        
        // Connections reported as removed are cleared first, then the citizen assignment changes
        // the server sent for each town.
        foreach (Guid synchronizedRemovedConnectionId in msg.RemovedConnectionIds) {
            LogisticsController.ConnectionRemoved(synchronizedRemovedConnectionId);
        }
        TownsController.CitizenAssignmentsChangeForTown(msg.CitizensChangedForTownMessages);
        
        // Removed jobs are unregistered before the remaining job updates are applied.
        foreach (Guid guid in msg.RemovedJobs) {
            JobsController.SyncUnregisterJob(guid);
        }

        foreach (var updatedJob in msg.JobUpdates) {
            JobsController.SyncUpdateJob(updatedJob);
        }
        
        // Only the keys of RemovedCitizenIds, the citizen ids, are needed here. The values, names
        // as StringIds, are used for the chat lines below.
        CitizenController.SyncUnregisterActiveCitizens(msg.RemovedCitizenIds.Keys);
        
        foreach (Guid removedWorldId in msg.RemovedWorlds) {
            WorldManager.RemoveWorld(removedWorldId);
        }
        //Update the townmodel
        if (building.Model.TownId != null) {
            // A building that names a town missing from GameState is treated as broken state, so
            // an exception is thrown rather than a warning.
            if (!GameState.TryGetTown(building.Model.TownId.Value, out ClientTownModel clientTownModel)) {
                throw new Exception("Town ID is set on the building but the town doesn't exist");
            }

            // Drops the building from the town's building list and then removes its citizens from
            // that town.
            clientTownModel.Model.BuildingIds.Remove(msg.RemovedBuildingId);
            
            TownsController.SynchRemoveCitizens(msg.RemovedCitizenIds.Keys, clientTownModel);
        }

        foreach (Guid removedInventory in msg.RemovedInventories) {
            SimpleInventoryController.SyncUnregisterActiveInventory(removedInventory);
        }

        foreach (Guid removedInternalResourceStorageId in msg.RemovedInternalResourceStorages) {
            InternalResourceStorageController.SyncStorageRemoved(removedInternalResourceStorageId);
        }

        // Posts one local chat line per removed citizen, formatted with the citizen's translated
        // name.
        foreach ((Guid id, StringId stringId) in msg.RemovedCitizenIds) {
            ChatLogManager.SendLocalChatMessage(
                StringDefinitions.GetFormatString("Citizens_Chat_LostHome", stringId.GetTranslation()))
                ;
        }


        // The building itself is removed last, after all of its dependents. The arguments come
        // from the model captured at the start.
        BuildingsController.RemoveBuilding(new BuildingRemovedArgs() {
            RemovedBuildingId = msg.RemovedBuildingId,
            ConstructionId = building.Model.ConstructionId,
            BuildingDataId = building.Model.BuildingDataId,
            BuildingTypeId = building.Model.BuildingTypeId
        });
    }
    
}
