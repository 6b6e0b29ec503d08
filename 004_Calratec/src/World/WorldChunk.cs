/*
 * Keeps one chunk's collision, mesh, water and render-target resources and moves them between the
 * owning ChunkedWorld's pools and this chunk. OnLoaded takes a collision group and five ground
 * render targets from the world. Unload hands the pooled objects back, disposes the vertex buffer
 * and water meshes, and then notifies AutoTilerLayers. Reload only changes State. ClearRender
 * repaints the five targets that OnLoaded filled, so it needs OnLoaded to have run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Collision;
using System.Collections.Generic;
using Calratec;
using DorleZa.Shared.Models;
using Calratec.World.AutoTile;

namespace Calratec.World;

public class WorldChunk
{
    /// <summary>
    /// Unload always sets NotLoaded. Reload sets Reloading only for a chunk that is both Loaded and
    /// Active, and sets NotLoaded otherwise.
    /// </summary>
    public WorldChunkState State;
    public bool Active;
    
    public Point Position;

    public CollisionTerrainGroup CollisionTerrainGroup;
    public VertexBuffer VertexBuffer;
    public int PrimitiveCount;

    public RenderTarget2D GroundRender;
    public RenderTarget2D GroundNormalRender;
    public RenderTarget2D GroundMetalRender;
    public RenderTarget2D BloodAndDebrisRender;
    public RenderTarget2D FowRender;

    /// <summary>
    /// Water zone meshes are disposed in Unload rather than pooled, so every load has to build new
    /// ones.
    /// </summary>
    public List<WaterZone> WaterZones;

    /// <summary>
    /// Each layer's RenderTarget goes back to the same ChunkRenderPool as the ground targets when
    /// the chunk unloads.
    /// </summary>
    public Dictionary<string, AutoTileLayer> Layers;

    /// <summary>
    /// Every pooled field is set to null right after it is pushed. Because each push sits behind a
    /// null check, a second Unload call does not push the same object into a pool twice.
    /// </summary>
    public void Unload(ChunkedWorld world)
    {
        State = WorldChunkState.NotLoaded;
        
        if (CollisionTerrainGroup != null)
        {
            // The group is emptied before it is pooled so that the next chunk that pops it in
            // OnLoaded starts with no terrain left over from this chunk.
            CollisionTerrainGroup.Clear();
            world.ChunkCollisionPool.Push(CollisionTerrainGroup);
            CollisionTerrainGroup = null;
        }

        VertexBuffer?.Dispose();
        VertexBuffer = null;
        PrimitiveCount = 0;

        if (GroundRender != null)
        {
            world.ChunkRenderPool.Push(GroundRender);
            GroundRender = null;
        }
        
        if (GroundNormalRender != null)
        {
            world.ChunkRenderPool.Push(GroundNormalRender);
            GroundNormalRender = null;
        }
        
        if (GroundMetalRender != null)
        {
            world.ChunkRenderPool.Push(GroundMetalRender);
            GroundMetalRender = null;
        }

        if (BloodAndDebrisRender != null)
        {
            world.ChunkRenderPool.Push(BloodAndDebrisRender);
            BloodAndDebrisRender = null;
        }
        
        if (FowRender != null)
        {
            world.ChunkRenderPool.Push(FowRender);
            FowRender = null;
        }

        if (WaterZones != null)
        {
            foreach (var waterZone in WaterZones)
            {
                waterZone.Mesh.Dispose();
            }
            
            WaterZones.Clear();
            WaterZones = null;
        }

        if (Layers != null)
        {
            foreach (var layer in Layers.Values)
            {
                world.ChunkRenderPool.Push(layer.RenderTarget);
            }

            Layers.Clear();
            Layers = null;
        }
        
        // This call runs last, when Layers is already null and every target has been returned.
        AutoTilerLayers.ChunkUnloaded(this);
    }

    /// <summary>
    /// A loaded, active chunk keeps its resources and is only flagged Reloading. Any other chunk
    /// just drops back to NotLoaded.
    /// </summary>
    public void Reload()
    {
        if (State == WorldChunkState.Loaded && Active)
        {
            State = WorldChunkState.Reloading;
        }
        else
        {
            State = WorldChunkState.NotLoaded;
        }
    }

    public void OnLoaded(ChunkedWorld world)
    {
        // The group is reused from the pool when one is there. When the pool is empty, a new group
        // is constructed instead.
        if (world.ChunkCollisionPool.TryPop(out var terrainCollision))
        {
            CollisionTerrainGroup = terrainCollision;
        }
        else
        {
            CollisionTerrainGroup = new CollisionTerrainGroup(0);
        }
        
        // Each target is requested with the same clear colour that ClearRender later repaints it
        // with.
        GroundRender = world.GetChunkRenderTarget(true, Color.Transparent);
        GroundNormalRender = world.GetChunkRenderTarget(true, Color.Transparent);
        GroundMetalRender = world.GetChunkRenderTarget(true, new Color(8, 236, 0, 255));   //Alpha = 1 is metallic for terrain
        BloodAndDebrisRender = world.GetChunkRenderTarget(true, Color.Transparent);
        FowRender = world.GetChunkRenderTarget(true, Color.Transparent);
    }

    public void ClearRender()
    {
        Globals.GraphicsDevice.SetRenderTarget(GroundRender);
        Globals.GraphicsDevice.Clear(Color.Transparent);
        Globals.GraphicsDevice.SetRenderTarget(GroundNormalRender);
        Globals.GraphicsDevice.Clear(Color.Transparent);
        Globals.GraphicsDevice.SetRenderTarget(GroundMetalRender);
        Globals.GraphicsDevice.Clear(new Color(8, 236, 0, 255)); //Alpha = 1 is metallic for terrain
        Globals.GraphicsDevice.SetRenderTarget(BloodAndDebrisRender);
        Globals.GraphicsDevice.Clear(Color.Transparent);
        Globals.GraphicsDevice.SetRenderTarget(FowRender);
        Globals.GraphicsDevice.Clear(Color.Transparent);
        
        // Setting null makes the back buffer the draw destination again, so later drawing does not
        // land in FowRender.
        Globals.GraphicsDevice.SetRenderTarget(null);
    }
}
