/*
 * Routes world queries, updates, drawing and collision checks to one of three handlers, chosen by
 * the static Mode on every call. In Old mode, entity queries go to
 * OldInteriorWorldHandler.MainWorld's entity system. In every other mode they go to
 * GameState.EntitySystem, and Exterior mode also adds the entities of other exterior worlds.
 * Several queries fill and return shared static lists, so each call overwrites the list the
 * previous call returned. WorldHandlerImgui draws debug trees and collision overlays for both the
 * client and the server entity systems.
 */
using Calratec.Entities;
using Calratec.GameModels;
using Calratec.GameModels.Models.Constructions;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using ObteRa.Entities;
using ObteRa.Models.Worlds;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Collision;

namespace Calratec.World;

public static class WorldHandler
{
    /// <summary>
    /// With None, Draw, Update, BeforeRender and the collision checks do nothing. HeightAtPoint
    /// falls through to the exterior handler, and IsWorldLoaded returns true.
    /// </summary>
    public enum WorldMode
    {
        None,
        Exterior,
        Interior,
        Old
    }

    /// <summary>
    /// Mode is read on each call, so assigning it switches all dispatch at once, with no other
    /// state to reset.
    /// </summary>
    public static WorldMode Mode = WorldMode.Exterior;

    public static void Draw(SpriteBatch batch, TileEffectEnum tileEffectEnum)
    {
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.Draw(batch, tileEffectEnum);
        else if (Mode == WorldMode.Interior)
            InteriorWorldHandler.Draw(batch, tileEffectEnum);
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.Draw(batch, tileEffectEnum);
    }

    public static void Update(GameTime gameTime)
    {
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.Update(gameTime);
        else if (Mode == WorldMode.Interior)
            InteriorWorldHandler.Update(gameTime);
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.Update(gameTime);
    }

    /// <summary>
    /// Position and velocity are passed by ref so the chosen handler can correct them in place. In
    /// None mode both stay as they were.
    /// </summary>
    public static void CheckTerrainCollision(EntityWrapper entity, ref Vector2 position2, ref Vector3 velocity, Vector2 nextPosition, float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.CheckEntityVsTerrainCollision(entity, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
        else if (Mode == WorldMode.Interior)
            InteriorWorldHandler.CheckEntityVsTerrainCollision(entity, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.CheckEntityVsTerrainCollision(entity, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
    }
    
    public static void CheckMovableObjectTerrainCollision(float dt, ref Vector2 position2, ref Vector3 velocity, Vector2 nextPosition, float positionZ, CollisionMasks collisionMask, CollisionShape collisionShape)
    {
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
        else if (Mode == WorldMode.Interior)
            InteriorWorldHandler.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.CheckMovableObjectVsTerrainCollision(dt, ref position2, ref velocity, nextPosition, positionZ, collisionMask, collisionShape);
    }

    /// <summary>
    /// Interior, Exterior and None all share GameState's collision group. Only Old mode uses a
    /// separate one.
    /// </summary>
    public static CollisionSpecialGroup GetEntityCollisionGroup()
    {
        if (Mode == WorldMode.Old)
            return OldInteriorWorldHandler.MainWorld.EntitySystem.CollisionGroup;

        return GameState.EntitySystem.CollisionGroup;
    }
    
    public static float HeightAtPoint(Vector2 position, float z)
    {
        if (Mode == WorldMode.Old)
            return OldInteriorWorldHandler.HeightAtPoint(position, z);
        if (Mode == WorldMode.Interior)
            return InteriorWorldHandler.HeightAtPoint(position, z);
        
        return ExteriorWorldHandler.HeightAtPoint(position, z);
    }
    
    public static EntitySystem GetEntitySystem()
    {
        if (Mode == WorldMode.Old)
            return OldInteriorWorldHandler.MainWorld.EntitySystem;

        return GameState.EntitySystem;
    }

    /// <summary>
    /// This ignores Mode and always reads GameState.CurrentWorld.
    /// </summary>
    public static Guid GetCurrentWorldId()
    {
        return GameState.CurrentWorld.Id;
    }
    
    public static List<EntityWrapper> GetEntitiesTouchingCircleArea(Vector2 center, float radius, float bottomHeight, float topHeight)
    {
        if (Mode == WorldMode.Old)
            return OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntitiesTouchingCircleArea(center, radius, bottomHeight, topHeight);
        return GameState.EntitySystem.GetEntitiesTouchingCircleArea(center, radius, bottomHeight, topHeight);
    }

    /// <summary>
    /// This list is cleared at the start of each interact query, so callers must use or copy the
    /// result before they query again.
    /// </summary>
    private static readonly List<ValueTuple<EntityWrapper, Guid>> EntitiesTouchingCircleAreaForInteractReuseList = new();
    
    /// <summary>
    /// Entities of the current system are tagged with a default Guid. In Exterior mode, nearby
    /// exterior worlds are found with the circle's bounding square, and the centre is shifted into
    /// each world's local space. For example, centre (100,50) with radius 10 queries the rect
    /// (90,40,20,20). A world whose TopLeft is (80,32) is then searched around (20,18), and its
    /// entities are tagged with its WorldId.
    /// </summary>
    public static List<(EntityWrapper, Guid)> GetEntitiesTouchingCircleAreaForInteract(Vector2 center, float radius, float bottomHeight, float topHeight)
    {
        EntitiesTouchingCircleAreaForInteractReuseList.Clear();
        
        if (Mode == WorldMode.Old)
        {
            foreach (var entity in OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntitiesTouchingCircleArea(center, radius, bottomHeight, topHeight))
            {
                EntitiesTouchingCircleAreaForInteractReuseList.Add((entity, default));   //Server did not have worlds when OldInteriorWorldHandler was used
            }

            return EntitiesTouchingCircleAreaForInteractReuseList;
        }
        
        foreach (var entity in GameState.EntitySystem.GetEntitiesTouchingCircleArea(center, radius, bottomHeight, topHeight))
            EntitiesTouchingCircleAreaForInteractReuseList.Add((entity, default));   //entities should never currently be separate from their map
        if (Mode == WorldMode.Exterior)
        {
            var rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
        
            foreach (var exteriorWorld in ExteriorWorldHandler.ExteriorWorldsTree.QueryFast(rect))
            {
                // Unloaded worlds are skipped here, so their ComplexEntities are never queried for
                // interaction.
                if (!exteriorWorld.Loaded)
                    continue;
                
                foreach (var entity in exteriorWorld.ComplexEntities.GetEntitiesTouchingCircleArea(center - exteriorWorld.Bounds.TopLeft, radius, bottomHeight, topHeight))
                {
                    EntitiesTouchingCircleAreaForInteractReuseList.Add((entity, exteriorWorld.WorldId));
                }
            }
        }

        return EntitiesTouchingCircleAreaForInteractReuseList;
    }

    /// <summary>
    /// This is a lazy iterator: Mode is read only when enumeration starts, and the entity systems
    /// are walked as items are pulled. Interior and None yield only GameState's system.
    /// </summary>
    public static IEnumerable<EntityWrapper> GetAllEntityWrappers()
    {
        if (Mode == WorldMode.Old)
        {
            foreach (var wrapper in OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers())
                yield return wrapper;
            
            yield break;
        }
        
        foreach (var wrapper in GameState.EntitySystem.GetEntityWrappers())
            yield return wrapper;
        
        if (Mode == WorldMode.Exterior)
        {
            //Get entities in other loaded and unloaded worlds
            foreach (var externalWorld in ExteriorWorldHandler.ExteriorWorlds.Values)
            {
                foreach (var wrapper in externalWorld.WorldData.EntitySystem.GetEntityWrappers())
                    yield return wrapper;
            }
        }
    }

    /// <summary>
    /// Interior mode has no handler step here and goes straight to the entity system. None does
    /// nothing.
    /// </summary>
    public static void BeforeRender()
    {
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.BeforeRender();
        else if (Mode == WorldMode.Interior)
            GameState.EntitySystem.BeforeRender();
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.BeforeRender();
    }

    /// <summary>
    /// Both rectangle queries share this list, so a call to one clears the list that the other
    /// returned earlier.
    /// </summary>
    private static readonly List<EntityWrapper> EntityWrappersReuseList = new();
    /// <summary>
    /// Unlike the interact query, this never adds entities from other exterior worlds.
    /// </summary>
    public static List<EntityWrapper> GetEntitiesInRectangleArea(RectangleF rect)
    {
        if (Mode == WorldMode.Old)
        {
            EntityWrappersReuseList.Clear();
            OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntitiesInRectangleArea(rect, EntityWrappersReuseList);
            return EntityWrappersReuseList;
        }

        EntityWrappersReuseList.Clear();
        GameState.EntitySystem.GetEntitiesInRectangleArea(rect, EntityWrappersReuseList);
        return EntityWrappersReuseList;
    }
    
    /// <summary>
    /// The default bounds of float.MinValue and float.MaxValue put no limit on height.
    /// </summary>
    public static List<EntityWrapper> GetEntitiesTouchingRectangleArea(RectangleF rect, float bottomZ = float.MinValue, float topZ = float.MaxValue)
    {
        if (Mode == WorldMode.Old)
        {
            EntityWrappersReuseList.Clear();
            OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntitiesTouchingRectangleArea(rect, bottomZ, topZ, EntityWrappersReuseList);
            return EntityWrappersReuseList;
        }

        EntityWrappersReuseList.Clear();
        GameState.EntitySystem.GetEntitiesTouchingRectangleArea(rect, bottomZ, topZ, EntityWrappersReuseList);
        return EntityWrappersReuseList;
    }
    
    /// <summary>
    /// Old and Interior query their own terrain with a zero offset and pass a result on only when
    /// it reports a hit. None reports no collision.
    /// </summary>
    public static CollisionData CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape collisionShape, CollisionMasks mask)
    {
        if (Mode == WorldMode.Old)
        {
            var result = OldInteriorWorldHandler.MainWorld.TerrainCollisions.CheckProjectileVsTerrainCollision(position, collisionShape, mask, Vector2.Zero);
            
            if (result is { Collision: true } hit1)
                return hit1;
            
            return CollisionData.NoCollision;
        }

        if (Mode == WorldMode.Interior)
        {
            var result = InteriorWorldHandler.World.TerrainCollisions.CheckProjectileVsTerrainCollision(position, collisionShape, mask, Vector2.Zero);
            
            if (result is { Collision: true } hit2)
                return hit2;
            
            return CollisionData.NoCollision;
        }
        
        if (Mode == WorldMode.Exterior)
            return ExteriorWorldHandler.CheckProjectileVsTerrainCollision(position, collisionShape, mask);
        
        return CollisionData.NoCollision;
    }

    /// <summary>
    /// In None mode, position and velocity are left unchanged.
    /// </summary>
    public static void CheckParticlesVsTerrainCollision(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape collisionShape)
    {
        if (Mode == WorldMode.Old)
        {
            OldInteriorWorldHandler.MainWorld.TerrainCollisions.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, Vector2.Zero);
            return;
        }
        
        if (Mode == WorldMode.Interior)
        {
            InteriorWorldHandler.World.TerrainCollisions.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, Vector2.Zero);

            return;
        }
        
        if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape);
    }

    /// <summary>
    /// This returns null when either entity is removed, when either world id is not in
    /// GameState.Worlds, when either world is a Model, when both are different exterior worlds, or
    /// when a building world has no matching building. For example, an entity at (10,10) in a
    /// building at tile (2,1) becomes (42,26). Measured against an outdoor entity at (42,30), the
    /// distance is 4.
    /// </summary>
    public static float? GetDistance(EntityWrapper entity1, EntityWrapper entity2)
    {
        if (entity1.Removed)
            return null;
        if (entity2.Removed)
            return null;
        
        // Entities in the same system share a WorldId, so their local positions can be compared
        // directly.
        var worldId1 = entity1.System.WorldId;
        var worldId2 = entity2.System.WorldId;

        //In loaded world
        if (worldId1 == worldId2)
            return Vector2.Distance(entity1.Position2, entity2.Position2);

        if (!GameState.Worlds.TryGetValue(worldId1, out var world1))
            return null;

        if (!GameState.Worlds.TryGetValue(worldId2, out var world2))
            return null;
        
        var position1 = entity1.Position2;
        var position2 = entity2.Position2;

        //Both entities not in loaded world
        if (world1.Type == WorldModel.WorldType.Model || world2.Type == WorldModel.WorldType.Model)
            return null;

        //Both entities in separate complex
        if (world1.Type == WorldModel.WorldType.Exterior && world2.Type == WorldModel.WorldType.Exterior)
            return null;

        //Entity 1 in building
        if (world1.Type == WorldModel.WorldType.Building)
        {
            // A building's exterior is moved into outdoor space using the building's tile origin at
            // 16 units per tile. For example, a building at tile (3,5) adds (48,80).
            if (world1.BuildingId.HasValue && GameState.Buildings.TryGetValue(world1.BuildingId.Value, out var building))
                position1 += building.Model.TileBounds.Location.ToVector2() * SharedGlobals.TileSize;
            else
                return null;
        }
            
        //Entity 2 in building
        if (world2.Type == WorldModel.WorldType.Building)
        {
            // When both entities are in different buildings, both are offset, which puts them in
            // the same outdoor coordinates.
            if (world2.BuildingId.HasValue && GameState.Buildings.TryGetValue(world2.BuildingId.Value, out var building))
                position2 += building.Model.TileBounds.Location.ToVector2() * SharedGlobals.TileSize;
            else
                return null;
        }

        return Vector2.Distance(position1, position2);
    }
    
    public static void CheckCollisions(Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> outCollisionDatas)
    {
        // Clearing first means the list holds only this call's results. In None mode it stays
        // empty.
        outCollisionDatas.Clear();
        
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.MainWorld.TerrainCollisions.GetAllCollisions(position, shape, mask, stepHeight, outCollisionDatas, Vector2.Zero);
        else if (Mode == WorldMode.Interior)
            InteriorWorldHandler.World.TerrainCollisions.GetAllCollisions(position, shape, mask, stepHeight, outCollisionDatas, Vector2.Zero);
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.GetAllCollisions(position, shape, mask, stepHeight, outCollisionDatas);
    }
    
    public static bool IsWorldLoaded()
    {
        // Old and None report loaded straight away. The other modes ask their handler whether
        // loading has finished.
        if (Mode == WorldMode.Old)
            return true;
        
        if (Mode == WorldMode.Interior)
            return InteriorWorldHandler.IsFullyLoaded();
        
        if (Mode == WorldMode.Exterior)
            return ExteriorWorldHandler.IsFullyLoaded();

        return true;
    }

    /// <summary>
    /// Unlike the other overload, Interior mode here adds the entity system's static collisions
    /// after the terrain hits, into the same list. Exterior mode asks only for static collisions.
    /// </summary>
    internal static void CheckCollisions(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> outCollisionDatas)
    {
        outCollisionDatas.Clear();
        
        if (Mode == WorldMode.Old)
            OldInteriorWorldHandler.MainWorld.TerrainCollisions.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, outCollisionDatas, Vector2.Zero);
        else if (Mode == WorldMode.Interior)
        {
            InteriorWorldHandler.World.TerrainCollisions.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, outCollisionDatas, Vector2.Zero);
            GameState.EntitySystem.CollisionGroup.GetAllStaticCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, outCollisionDatas, Vector2.Zero);
        }
        else if (Mode == WorldMode.Exterior)
            ExteriorWorldHandler.GetAllStaticCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, outCollisionDatas);
    }
}

/// <summary>
/// The toggles are static fields passed by ref to ImGui.Checkbox, so their state persists between
/// frames. Each checked overlay is redrawn on every frame while CreateImGui runs.
/// </summary>
public static class WorldHandlerImgui
{
    public static bool EntityInfoBoxesImgui = false;
    public static bool EntityAuraInfoImgui = false;
    
    public static bool EntityServerInfoBoxesImgui = false;
    public static bool EntityServerThreatInfoImgui = false;
    
    public static bool EntityClientCollisionImgui = false;
    public static bool EntityServerCollisionImgui = false;
    
    public static bool ClientBehaviorMachineImgui = false;
    public static bool ServerBehaviorMachineImgui = false;
    
    public static bool CitizenControllerImgui = false;
    
    public static string EntitySearchString = string.Empty;
    
    public static void CreateImGui()
    {
        if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            OldInteriorWorldHandler.CreateImGui();
            return;
        }
        
        // The search text is capped at 16 characters and filters both entity trees and the info
        // boxes.
        ImGui.InputText("Search", ref EntitySearchString, 16);
        
        if (ImGui.TreeNode($"{GameState.CurrentWorld?.Name} entities"))
        {
            EntitySystemImGui.CreateImGui(GameState.EntitySystem, EntitySearchString);
            ImGui.TreePop();
        }
        
        if (ImGui.TreeNode($"Server {GameState.CurrentWorld?.Name} entities"))
        {
            // The server system is looked up by the current world's id, or by OutsideWorldId when
            // there is no current world. When it is missing, the tree node stays empty.
            if (ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(GameState.CurrentWorld?.Id ?? GameState.OutsideWorldId, out var serverInstance))
            {
                EntitySystemImGui.CreateImGui(serverInstance.System, EntitySearchString, true);
            }
            
            ImGui.TreePop();
        }
        
        ImGui.Checkbox("Entity info boxes", ref EntityInfoBoxesImgui);
        
        if (EntityInfoBoxesImgui)
            EntitySystemImGui.CreateImguiInfoBoxes(GameState.EntitySystem, EntitySearchString);
        
        ImGui.Checkbox("Entity server info boxes", ref EntityServerInfoBoxesImgui);
        
        if (EntityServerInfoBoxesImgui)
        {
            if (ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(GameState.CurrentWorld?.Id ?? GameState.OutsideWorldId, out var serverInstance))
            {
                EntitySystemImGui.CreateImguiInfoBoxes(serverInstance.System, EntitySearchString, true);
            }
        }
        
        ImGui.Checkbox("Entity server threat boxes", ref EntityServerThreatInfoImgui);
        
        if (EntityServerThreatInfoImgui)
        {
            if (ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(GameState.CurrentWorld?.Id ?? GameState.OutsideWorldId, out var serverInstance))
            {
                EntitySystemImGui.CreateImguiThreatBoxes(serverInstance.System, EntitySearchString);
            }
        }
        
        ImGui.Checkbox("Entity auras", ref EntityAuraInfoImgui);
        
        if (EntityAuraInfoImgui)
            EntitySystemImGui.CreateAuraImguiInfoBoxes(GameState.EntitySystem);

        ImGui.Checkbox("Client CollisionGroup", ref EntityClientCollisionImgui);
        
        if (EntityClientCollisionImgui)
        {
            // Dynamic tree nodes are drawn in translucent red and static nodes in translucent
            // black.
            foreach (var node in GameState.EntitySystem.CollisionGroup.DynamicTree.DebugAllNodes())
            {
                VisualDebug.Rectangle(node.TopLeft, node.BottomRight, new Color(255, 0, 0, 0.2f), 1, 0);
            }
            
            foreach (var node in GameState.EntitySystem.CollisionGroup.StaticTree.DebugAllNodes())
            {
                VisualDebug.Rectangle(node.TopLeft, node.BottomRight, new Color(0, 0, 0, 0.2f), 1, 0);
            }
        }
        
        ImGui.Checkbox("Server CollisionGroup (Danger)", ref EntityServerCollisionImgui);
        
        if (EntityServerCollisionImgui)
        {
            if (ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(GameState.CurrentWorld?.Id ?? GameState.OutsideWorldId, out var serverInstance))
            {
                // Any exception while walking the server trees is swallowed here. It ends that
                // frame's overlay without reaching the caller.
                try
                {
                    foreach (var node in serverInstance.System.CollisionGroup.DynamicTree.DebugAllNodes())
                    {
                        VisualDebug.Rectangle(node.TopLeft, node.BottomRight, new Color(255, 0, 0, 0.2f), 1, 0);
                    }
                    
                    foreach (var node in serverInstance.System.CollisionGroup.StaticTree.DebugAllNodes())
                    {
                        VisualDebug.Rectangle(node.TopLeft, node.BottomRight, new Color(0, 0, 0, 0.2f), 1, 0);
                    }
                }
                catch { }
            }
        }
    }
}
