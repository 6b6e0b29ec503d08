/*
 * Moves the local player between worlds. MovePlayerToWorldAndPosition is the shared path: the
 * building, dungeon and interior helpers work out a target position and call it, and it calls
 * SwitchWorld only when the world changes, then respawns the player and sends a
 * player-switch-world message. SwitchWorld replaces GameState.CurrentWorld, clears per-world
 * entities and effects, starts the interior or exterior transition and sets the entity and
 * projectile systems to the new world id. Removing the current world, or exiting a dungeon without
 * dungeon state, ends in an error disconnect.
 */
using Calratec.Graphics;
using Calratec.Graphics.VFX;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.LegacyUI;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Models;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.Sound;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa.MessageModels.PlayerCharacters;
using ObteRa.Models.Worlds;
using ObteRa.Toolkit;
using Microsoft.Xna.Framework;
using Shared.Text;
using System;
using System.Linq;
using WorldHandler = Calratec.World.WorldHandler;

namespace Calratec.GameModels.Managers
{
    public static class WorldManager
    {
        public static bool EnterInterior(Guid worldId, Vector3 enterPosition)
        {
            return MovePlayerToWorldAndPosition(worldId, enterPosition);
        }

        /// <summary>
        /// Within the current world the player is only respawned (if removed) or repositioned, and
        /// no message is sent. If SwitchWorld fails, this returns false before any spawn or
        /// message.
        /// </summary>
        public static bool MovePlayerToWorldAndPosition(Guid worldId, Vector3 position)
        {
            var currentWorld = GameState.CurrentWorld;

            if (worldId == currentWorld.Id)
            {
                if (Globals.Game.Player.Removed)
                {
                    PlayerManager.SpawnLocalPlayer(position);
                }
                else
                {
                    Globals.Game.Player.Position = position;
                }
                return true;
            }

            var switchWorld = SwitchWorld(worldId);

            if (!switchWorld)
            {
                return false;
            }

            // Spawning after SwitchWorld means CurrentWorld and the entity system's WorldId
            // already name the new world.
            PlayerManager.SpawnLocalPlayer(position);

            NetworkManager.SendMessage("player-switch-world", new PlayerSwitchWorldMessage
            {
                NewWorldId = worldId,
                Position = position,
            }, 2);

            return true;
        }

        /// <summary>
        /// Returns true with no work done if the target is already current, and false if it is
        /// unknown or its Type is Exterior; otherwise it performs the switch.
        /// </summary>
        public static bool SwitchWorld(Guid worldId)
        {
            var currentWorld = GameState.CurrentWorld;

            if (worldId == currentWorld.Id)
            {
                return true;
            }

            if (!GameState.TryGetWorld(worldId, out var newWorld))
            {
                return false;
            }

            if (newWorld.Type == WorldModel.WorldType.Exterior)
            {
                return false;
            }

            GameState.CurrentWorld = newWorld;

            var localPlayerEntity = GameState.LocalPlayer.Character.Entity;
            if (localPlayerEntity != null)
            {
                // Auras is copied into a new list before the cleanup below runs, so LocalPlayer
                // keeps it while per-world state is cleared; a null Auras stores null.
                GameState.LocalPlayer.Auras = localPlayerEntity.System.General[localPlayerEntity.Eid].Auras?.ToList();
            }

            // Entities, crops, world items, projectiles, particles, VFX, pickup texts and floating
            // texts are cleared on every successful switch, before the new world is set up.
            EntityController.CleanUp();
            CropController.CleanUp();
            WorldItemController.CleanUp();

            GameState.ProjectileSystem.Clear();
            ParticleSystem.RemoveAll();
            VfxPlayer.RemoveAll();
            PickupTextManager.Clear();
            FloatingTextSystem.Clear();

            var dungeon = GameState.ActiveDungeon;
            if (dungeon != null)
            {
                // The active dungeon is kept when the new world is the dungeon itself or a world
                // directly inside it; any other world clears it.
                if (!(newWorld.Id == dungeon.Id || newWorld.ParentWorldId == dungeon.Id))
                {
                    DungeonController.ClearActiveDungeon();
                }
            }

            SoundPlayer.SetIsIndoors(newWorld.Type == WorldModel.WorldType.Interior);

            if (newWorld.Type == WorldModel.WorldType.Interior)
            {
                World.WorldTransitionHandler.StartTransition(WorldHandler.Mode, WorldHandler.WorldMode.Interior);
                AmbienceSystem.OnPlayerEnteredInteriorWorld();

                // The map named by MapName is loaded and installed as the main interior world
                // before the request for the world's interior data is sent.
                World.OldInteriorWorldHandler.SetMainWorldAndClearActive(World.OldInteriorWorldHandler.Load(newWorld.MapName));

                // Request fetching the map data - it will spin up its own thread when loaded
                InteriorService.GetInteriorData(worldId);
            }
            else
            {
                World.WorldTransitionHandler.StartTransition(WorldHandler.Mode, WorldHandler.WorldMode.Exterior);
                AmbienceSystem.OnPlayerEnteredOutsideWorld();

                // When the new world is not an interior, the exterior handler reloads, any world
                // map overlay is cancelled and the previous interior's audio world is unloaded.
                World.ExteriorWorldHandler.Reload();
                World.ExteriorWorldHandler.WorldMap?.CancelOverlay();
                World.OldInteriorWorldHandler.MainWorld?.AudioWorld.Unload();
            }

            // A local player with no entry in PlayerCharacters is skipped here, while the entity
            // and projectile systems are updated either way.
            if (GameState.PlayerCharacters.TryGetValue(GameState.LocalPlayer.Id, out var playerCharacter))
            {
                playerCharacter.Character.WorldId = worldId;
            }

            GameState.EntitySystem.WorldId = worldId;
            GameState.ProjectileSystem.WorldId = worldId;

            return true;
        }

        public static void EnterBuilding(Guid exteriorWorldId)
        {
            if (!GameState.TryGetWorld(exteriorWorldId, out WorldModel exteriorWorld))
            {
                return;
            }

            if (!GameState.TryGetBuilding(exteriorWorld.BuildingId, out Building building))
            {
                return;
            }

            EnterBuilding(building);
        }

        /// <summary>
        /// A building without an interior world does nothing; otherwise the player enters that
        /// interior at the position from GetBuildingEnterPosition.
        /// </summary>
        public static void EnterBuilding(Building building)
        {
            if (building.Model.InteriorWorldId.HasValue)
            {
                var interiorWorldId = building.Model.InteriorWorldId.Value;
                EnterInterior(interiorWorldId, GetBuildingEnterPosition(interiorWorldId));
            }
        }

        /// <summary>
        /// Takes the first node of the loaded map, goes from its centre to the edge it faces and 4
        /// units further, then resets Z to the node's base. For example, Position (0,0,0), Size
        /// (16,16,8) and direction (1,0,0) give (8,8,4)+(8,0,0)+(4,0,0)=(20,8,4), then Z becomes 0.
        /// An unknown world or a map with no nodes returns the zero vector.
        /// </summary>
        private static Vector3 GetBuildingEnterPosition(Guid worldId)
        {
            if (!GameState.TryGetWorld(worldId, out var world))
            {
                return default;
            }

            var firstEnterNode = World.OldInteriorWorldHandler.Load(world.MapName).Nodes.Values.FirstOrDefault();
            if (firstEnterNode == null)
            {
                WarningHelper.Warning($"Tried to enter interior world {worldId} using '{world.MapName}' but found no entry node");
                return default;
            }

            var playerDirectionAndNodeSize = firstEnterNode.Direction.DirectionToVector3();
            var spawnPosition = firstEnterNode.Position + firstEnterNode.Size / 2 + firstEnterNode.Size * playerDirectionAndNodeSize / 2 + playerDirectionAndNodeSize * 4;
            spawnPosition.Z = firstEnterNode.Position.Z;

            return spawnPosition;
        }

        /// <summary>
        /// Uses the first transport node of the building's exterior world: the box centre, plus
        /// half the box size along the node's direction, plus 4 units, shifted by the exterior
        /// world's top-left corner, with Z set to the box bottom. An unknown building, an unknown
        /// exterior world or a world with no transport nodes leaves the player in place.
        /// </summary>
        public static void ExitBuilding(Guid? buildingId)
        {
            if (!GameState.TryGetBuilding(buildingId, out Building building))
            {
                return;
            }

            if (!World.ExteriorWorldHandler.ExteriorWorlds.TryGetValue(building.Model.ExteriorWorldId, out World.ExteriorWorld world))
            {
                return;
            }

            var startNode = world.WorldData.SharedWorld.TransportNodes.FirstOrDefault();
            if (startNode == null) return;

            var playerDirectionAndNodeSize = startNode.Data.Direction.DirectionToVector3();
            var spawnPosition = startNode.Box.Center.ToXzy() + startNode.Box.Size.ToXzy() * playerDirectionAndNodeSize / 2 + playerDirectionAndNodeSize * 4;
            spawnPosition += world.Bounds.TopLeft.ToVector3Xy();
            spawnPosition.Z = startNode.Box.Bottom;

            MovePlayerToWorldAndPosition(GameState.OutsideWorldId, spawnPosition);
        }

        /// <summary>
        /// Places the player in the outside world, 16 units from the dungeon entrance along its
        /// exit direction. A missing active dungeon or a missing stored location ends in an error
        /// disconnect, each with its own code.
        /// </summary>
        public static void ExitDungeon()
        {
            var activeDungeon = GameState.ActiveDungeon;
            if (activeDungeon == null)
            {
                ConnectService.ErrorDisconnect(DisconnectReason.InvalidState, StringDefinitions.GetFormatString("ConnectionError_InvalidState", "0x3"));
                return;
            }

            GameState.DungeonLocations.TryGetValue(activeDungeon.Id, out var dungeonLocation);
            if (dungeonLocation == null)
            {
                ConnectService.ErrorDisconnect(DisconnectReason.InvalidState, StringDefinitions.GetFormatString("ConnectionError_InvalidState", "0x2"));
                return;
            }

            MovePlayerToWorldAndPosition(GameState.OutsideWorldId, dungeonLocation.EntrancePosition.ToVector3Xy() + dungeonLocation.ExitDirection.DirectionToVector3() * 16);
        }

        /// <summary>
        /// The world controller always updates the map; only an exterior world also has its map
        /// changed in the exterior handler.
        /// </summary>
        public static void ChangeWorldMap(WorldModel world, string newMapName)
        {
            WorldController.ChangeWorldMap(world, newMapName);

            if (world.Type == WorldModel.WorldType.Exterior)
            {
                World.ExteriorWorldHandler.ChangeExteriorWorldMap(world);
            }
        }

        /// <summary>
        /// The world is removed from both handlers first. If it is the world the player is in, the
        /// client then disconnects with an invalid-state error.
        /// </summary>
        public static void RemoveWorld(Guid worldId)
        {
            World.ExteriorWorldHandler.RemoveWorld(worldId);
            WorldController.RemoveWorld(worldId);

            if (worldId == GameState.CurrentWorld.Id)
            {
                ConnectService.ErrorDisconnect(DisconnectReason.InvalidState, StringDefinitions.GetFormatString("ConnectionError_InvalidState", "0x1"));
            }
        }

        /// <summary>
        /// Only worlds with a dungeon location are entered here. The intro plays when the location
        /// has a name, and the player enters either way.
        /// </summary>
        public static void EnterInteriorWithDungeonIntro(Guid worldId, Vector3 position)
        {
            if (!GameState.DungeonLocations.TryGetValue(worldId, out var dungeonLocation))
            {
                return;
            }

            if (dungeonLocation.Name != null)
            {
                CinematicHandler.PlayDungeonIntro(StringDefinitions.GetFormatString(dungeonLocation.NamePrefixKey, dungeonLocation.Name.Value.GetTranslation()));
            }
            EnterInterior(worldId, position);
        }

        /// <summary>
        /// Gives an outside-world position for a position in any world. The outside world keeps the
        /// position unchanged; a building interior placed outside gives the centre of the
        /// building's tile bounds; a dungeon placed outside gives its entrance; a nested dungeon
        /// gives its parent's dungeon entrance. Worlds that are not parented interiors fall back to
        /// a dungeon location whose parent is the outside world. When it returns false,
        /// outsidePosition is the zero vector.
        /// </summary>
        public static bool TryGetNearestOutsidePosition(Guid worldId, Vector3 positionInWorld, out Vector3 outsidePosition)
        {
            var outsideWorldId = GameState.OutsideWorldId;
            outsidePosition = default;

            if (worldId == outsideWorldId)
            {
                outsidePosition = positionInWorld;
                return true;
            }

            if (GameState.Worlds.TryGetValue(worldId, out var world)
                && world.Type == WorldModel.WorldType.Interior
                && world.ParentWorldId.HasValue)
            {
                // Is an interior world placed directly in the outside world
                if (world.ParentWorldId == outsideWorldId)
                {
                    if (world.Interior == WorldModel.InteriorType.Building
                        && world.BuildingId.HasValue
                        && GameState.Buildings.TryGetValue(world.BuildingId.Value, out var building))
                    {
                        outsidePosition = TileBoundsHelper.GetCenteredPositionFromTileBounds(building.Model.TileBounds).ToVector3Xy();
                        return true;
                    }

                    if (world.Interior == WorldModel.InteriorType.Dungeon && GameState.DungeonLocations.TryGetValue(world.Id, out var dungeonData))
                    {
                        outsidePosition = dungeonData.EntrancePosition.ToVector3Xy();
                        return true;
                    }

                    return false;
                }

                // Is nested in another world - use the entrance of the parent dungeon
                if (world.Interior == WorldModel.InteriorType.Dungeon)
                {
                    // Only the immediate parent is looked up, so this succeeds only if the parent
                    // world has its own dungeon location.
                    if (GameState.DungeonLocations.TryGetValue(world.ParentWorldId.Value, out var dungeonData))
                    {
                        outsidePosition = dungeonData.EntrancePosition.ToVector3Xy();
                        return true;
                    }

                    return false;
                }

                return false;
            }

            if (GameState.DungeonLocations.TryGetValue(worldId, out var dungeonLocation))
            {
                if (dungeonLocation.ParentWorldId == outsideWorldId)
                {
                    outsidePosition = dungeonLocation.EntrancePosition.ToVector3Xy();
                    return true;
                }
            }

            return false;
        }
    }
}
