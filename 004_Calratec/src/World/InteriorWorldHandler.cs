/*
 * Runs the per-frame logic while the player is inside an interior world such as a building or a
 * dungeon room, passing map, audio, height and collision work to the world returned by World.
 * Update records the current building in TempState, updates the world and its entities, checks
 * whether the player stands in a transition area, and toggles the exterior world map's minimap on
 * a key press. Transition checks are throttled by one shared cooldown. It is set to one second
 * after a transition fires and to a tenth of a second by EntitiesLoaded, which also clears
 * IsLoading so that IsFullyLoaded reports true.
 */
using System;
using DorleZa.Shared.Tiled;
using ObteRa.Models.Dungeons;
using Calratec.GameModels;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using Calratec.Graphics;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Constructions;
using Calratec.Multiplayer.Services;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Graphics;
using Shared.Analytics;
using Shared.Text;
using Shared.World;

namespace Calratec.World;

public static class InteriorWorldHandler
{
    public static bool IsLoading;
    
    public static World World => OldInteriorWorldHandler.MainWorld;

    /// <summary>
    /// Seconds left before CheckTransportNodes looks at the player's position again.
    /// </summary>
    private static float _checkTransportNodeCooldown;

    public static void Update(Microsoft.Xna.Framework.GameTime gt)
    {
        ObteRa.Models.Worlds.WorldModel worldModel = GameState.CurrentWorld;
        // Without a building id or a matching building the current building is cleared, and the
        // offset is zero in both branches.
        if (!worldModel.BuildingId.HasValue || !GameState.Buildings.TryGetValue(worldModel.BuildingId.Value, out Building building))
        {
            TempState.CurrentlyUpdatingBuilding = null;
            TempState.CurrentlyUpdatingBuildingOffset = Microsoft.Xna.Framework.Vector3.Zero;
        }
        else
        {
            TempState.CurrentlyUpdatingBuilding = building;
            TempState.CurrentlyUpdatingBuildingOffset = Microsoft.Xna.Framework.Vector3.Zero;
        }

        World.Map.Update(gt);
        World.AudioWorld.Update(gt);
        GameState.EntitySystem.UpdateAll(gt);
        
        CheckTransportNodes((float)gt.ElapsedGameTime.TotalSeconds);

        WorldMap worldMap = ExteriorWorldHandler.WorldMap;
        if (worldMap != null)
        {
            // While indoors the overlay is cancelled every frame, so only the hidden/minimap
            // toggle is handled here, and the choice is saved in the user settings.
            worldMap.CancelOverlay();
            
            if (Input.PlayerControllerKeyBinds.BindOverlayMap.Pressed())
            {
                if (worldMap.Mode == WorldMap.WorldMapMode.Hidden)
                {
                    worldMap.Mode = WorldMap.WorldMapMode.Minimap;
                    GameUserSettings.GameAutoUserSettings.MiniMapOpen = true;
                }
                else
                {
                    worldMap.Mode = WorldMap.WorldMapMode.Hidden;
                    GameUserSettings.GameAutoUserSettings.MiniMapOpen = false;
                }
            }
        }
    }

    private static void CheckTransportNodes(float dt)
    {
        // Once the cooldown has run out it stays at or below zero, so the check then runs every
        // frame until a transition or EntitiesLoaded sets it again.
        _checkTransportNodeCooldown -= dt;

        if (_checkTransportNodeCooldown > 0f)
            return;
        
        // Dungeon rooms use the transition areas of the dungeon model instead of the world's
        // transport nodes, and this branch always returns.
        if (GameState.CurrentWorld.Interior == ObteRa.Models.Worlds.WorldModel.InteriorType.Dungeon)
        {
            // If the active dungeon, its location or the room for the current world id is missing,
            // the client disconnects with a desync reason, shows a different code in the message
            // for each case, and skips the rest of the check.
            if (GameState.ActiveDungeon == null)
            {
                ConnectService.ErrorDisconnect(DisconnectReason.Desync, StringDefinitions.GetFormatString("ConnectionError_Content", "0x0"));
                return;
            }
            if (!GameState.DungeonLocations.TryGetValue(GameState.ActiveDungeon.Id, out DungeonLocationModel dungeon))
            {
                ConnectService.ErrorDisconnect(DisconnectReason.Desync, StringDefinitions.GetFormatString("ConnectionError_Content", "0x1"));
                return;
            }
            if (!dungeon.Rooms.TryGetValue(GameState.CurrentWorld.Id, out DungeonLocationRoomModel room))
            {
                ConnectService.ErrorDisconnect(DisconnectReason.Desync, StringDefinitions.GetFormatString("ConnectionError_Content", "0x2"));
                return;
            }

            // Adds this check's elapsed time to a per-map total, with slashes replaced by
            // underscores, so a map named a/b logs under dungeon2:a_b:time.
            if (!string.IsNullOrWhiteSpace(GameState.CurrentWorld.MapName))
            {
                // Analytics.
                PlayerGameState.Analytics.Log($"dungeon2:{GameState.CurrentWorld.MapName.Replace('/', '_')}:time", dt, AnalyticsHandler.LogType.TotalTime);
            }

            // The ways' boxes are their maps' transport-node boxes, laid out in the axis order of ToXzy.
            Microsoft.Xna.Framework.Vector3 playerPosition = Globals.Game.Player.Position.ToXzy();

            // The first area that contains the player wins, and the one-second cooldown stops an
            // immediate second trigger.
            foreach ((int transitionIndex, DungeonTransitionArea transition) in room.TransitionAreas)
            {
                if (transition.TransitionArea.Contains(playerPosition))
                {
                    _checkTransportNodeCooldown = 1f;
                    
                    if (transition.NextRoomId is { } nextRoomId)
                    {
                        // The entry index is the transition index plus two, wrapped to 0–3: 0→2,
                        // 1→3, 2→0, 3→1.
                        DungeonManager.TryEnterDungeon(dungeon.Id, nextRoomId, (transitionIndex+2)%4);
                    }
                    else
                    {
                        // A transition area without a next room leads out of the dungeon.
                        WorldManager.ExitDungeon();
                    }
                    return;
                }
            }
            
            return;
        }

        Microsoft.Xna.Framework.Vector3 position = Globals.Game.Player.Position.ToXzy();
        
        // Inside a building, stepping into any transport node exits it; for interior types other
        // than building or dungeon, the loop finds nothing to do.
        foreach (DorleZa.Shared.Models.TransportNode transportNode in World.SharedWorld.TransportNodes)
        {
            if (transportNode.Box.Contains(position))
            {
                if (GameState.CurrentWorld.Interior == ObteRa.Models.Worlds.WorldModel.InteriorType.Building)
                {
                    _checkTransportNodeCooldown = 1f;

                    // Exit building through that door.
                    WorldManager.ExitBuilding(GameState.CurrentWorld.BuildingId);
                    return;
                }

                if (GameState.CurrentWorld.Interior == ObteRa.Models.Worlds.WorldModel.InteriorType.Dungeon)
                {
                    _checkTransportNodeCooldown = 1f;

                    // Exit dungeon through that door.
                    WorldManager.ExitDungeon();
                    return;
                }
            }
        }
    }

    public static void Draw(SpriteBatch batch, TileEffectEnum effectEnum)
    {
        World.Map.Draw(Globals.CustomSpriteBatch.Reset(batch), effectEnum);
    }
    public static float HeightAtPoint(Microsoft.Xna.Framework.Vector2 position, float z)
    {
        // Starts at float.MinValue, the same value returned for positions outside the world, so
        // callers get the lowest float when there is no ground.
        float result = float.MinValue;
                
        var world = World;
        
        // Bounds are inclusive, so a position lying exactly on MinimumPosition or MaximumPosition
        // is still looked up.
        if (position.X < world.MinimumPosition.X)
            return float.MinValue;
        if (position.X > world.MaximumPosition.X)
            return float.MinValue;
        if (position.Y < world.MinimumPosition.Y)
            return float.MinValue;
        if (position.Y > world.MaximumPosition.Y)
            return float.MinValue;
                
        {
            float dimensionHeight = world.HeightAtPointLookup.HeightAtPoint(position, z);
            // Keeps the larger value; starting from MinValue, this takes the lookup's height.
            if (result < dimensionHeight)
                result = dimensionHeight;
        }
                
        sbyte[,] floors = world.TileHeights;
        if (floors != null)
        {
            // Tiles are 16 units wide, so position (40, 20) falls in tile (2, 1).
            Microsoft.Xna.Framework.Point tile = (position / 16).ToPoint();
            Microsoft.Xna.Framework.Point worldSize = new Microsoft.Xna.Framework.Point(world.Map.HorizontalTiles, world.Map.VerticalTiles);
            // The per-tile floor heights can change result further through the ref parameter.
            SharedWorldHandler.GetHeightAtFloor(world.Tiles, floors, position, z, tile, worldSize, ref result);
        }
                
        return result;
    }

    public static void CheckEntityVsTerrainCollision(
        Shared.Entity.EntityWrapper entity,
        ref Microsoft.Xna.Framework.Vector2 position, ref Microsoft.Xna.Framework.Vector3 velocity,
        Microsoft.Xna.Framework.Vector2 nextPosition, float positionZ,
        CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        // Forwards to the interior world's terrain collisions with a zero offset.
        World.TerrainCollisions.CheckEntityVsTerrainCollision(entity, ref position, ref velocity, nextPosition,
            positionZ, collisionMask, collisionShape, Microsoft.Xna.Framework.Vector2.Zero);
    }

    public static void CheckMovableObjectVsTerrainCollision(float dt,
        ref Microsoft.Xna.Framework.Vector2 position, ref Microsoft.Xna.Framework.Vector3 velocity,
        Microsoft.Xna.Framework.Vector2 nextPosition, float positionZ,
        CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        World.TerrainCollisions.CheckMovableObjectVsTerrainCollision(dt, ref position, ref velocity, nextPosition,
            positionZ, collisionMask, collisionShape, Microsoft.Xna.Framework.Vector2.Zero);
    }

    public static void DrawUi(SpriteBatch batch)
    {
        
    }

    public static void DrawWorldMap(SpriteBatch batch)
    {
        // Indoors the exterior handler's world map is drawn too, but only if one exists.
        WorldMap map = ExteriorWorldHandler.WorldMap;
        if (map == null)
            return;
        
        map.Draw(batch, true);
    }

    public static bool IsFullyLoaded()
    {
        return !IsLoading;
    }

    public static void EntitiesLoaded()
    {
        // Sets a short delay before the first transition check after loading, instead of checking
        // on the very next frame.
        _checkTransportNodeCooldown = 0.1f;
        IsLoading = false;
    }
}
