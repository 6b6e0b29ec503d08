/*
 * Places an indexed mesh in the world through a position and per-axis scale, with flags
 * controlling editing, saving and visibility, and pairs a terrain with a picked surface and point.
 * RemakeMatrix must be re-run after Position or Scale change, since ModelToWorld is not updated on
 * its own.
 */
using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace DorleZa.Shared.Models
{
    public class Terrain : IDisposable
    {
        public readonly IndexedMesh Mesh;
        public Matrix ModelToWorld;
        public Vector3 Position;
        public Vector3 Scale;
        public CollisionMasks CollisionMasks {get;set;}
        public Guid Guid = Guid.Empty;
        public bool Removable = true;
        public bool Saveable = true;
        public bool Invisible = false;
        public bool SpecialUvMapping = false;
        public bool Dirty = false;
        private bool _disposedValue;

        public Terrain(IndexedMesh mesh, Vector3 position, Vector3 scale)
        {
            Mesh = mesh;
            Position = position;
            Scale = scale;
            RemakeMatrix();
        }

        public void RemakeMatrix()
        {
            // Each scale axis is clamped to at least 1, so (0.5, 2, 3) becomes (1, 2, 3), and the
            // stored Scale is changed too.
            Scale.X = Math.Max(1, Scale.X);
            Scale.Y = Math.Max(1, Scale.Y);
            Scale.Z = Math.Max(1, Scale.Z);
            ModelToWorld = Matrix.CreateScale(Scale);
            ModelToWorld.Translation = Position;
                        
        }
        public void Draw(GraphicsDevice graphics, Effect effect)
        {
            Mesh.Draw(graphics, effect);
        }
        
        public void DrawHulls(GraphicsDevice graphics, Effect effect)
        {
            Mesh.DrawHulls(graphics, effect);
        }
        /// <summary>
        /// Copies the mesh onto the same graphics device; the copy is always removable, saveable
        /// and dirty, keeps the two display flags, and takes neither Guid nor CollisionMasks from
        /// the original.
        /// </summary>
        public Terrain Clone()
        {
            var mesh = Mesh.Clone(Mesh.VertexBuffer.GraphicsDevice, null, out var _);
            return new Terrain(mesh, Position, Scale)
            {
                Removable = true,
                Saveable = true,
                Dirty = true,
                SpecialUvMapping = SpecialUvMapping,
                Invisible = Invisible
            };
        }
        public void Dispose()
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
                Mesh.Dispose();
            }
        }
    }
    public class TerrainSurface(Terrain terrain, IndexedSurface surface, Vector3 point)
    {
        public readonly IndexedSurface Surface = surface;
        public Vector3 Pos = point;
        public Vector3 SnappedPos;
        public Terrain Terrain { get; } = terrain;
        /// <summary>
        /// Same as the primary constructor with the point at the origin.
        /// </summary>
        public TerrainSurface(Terrain terrain, IndexedSurface surface) : this(terrain, surface, new())
        {

        }
        public bool Valid = true;
    }
}
