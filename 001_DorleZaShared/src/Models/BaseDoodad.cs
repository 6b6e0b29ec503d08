/*
 * Holds the template for a placeable object: mesh and terrain data, an optional texture used as a
 * sprite sheet, extra named meshes, entity components and editor text. The setters for texture,
 * sprite size and frame keep TextureTransform in step with SpriteSheetInformation, so the texture
 * is set before the sizes and the sizes before Frame. Text and layout setters raise
 * PropertyChanged. Clone builds an owning deep copy, CopyFrom shares the other doodad's mesh and
 * gives up ownership, and Place turns the template into a positioned WorldDoodad.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorleZa.Shared.Models;

public sealed class BaseDoodad : IDisposable, INotifyPropertyChanged
{
    /// <summary>
    /// Key in DoodadDatabase.GuidMap; each instance gets a fresh one, and Clone keeps the source's
    /// only when copyGuid is true.
    /// </summary>
    public Guid Guid = Guid.NewGuid();

    private string? _name = null;
    private string? _note = "Note";
    private string? _description = "Description";
    private string _path = "";
        
    public IndexedMesh? Mesh = null;
    public Terrain[] MeshTerrain = Array.Empty<Terrain>();
    public bool PlaceholderMesh;
    public Dictionary<string, ExtraMesh>? ExtraMeshes;

    private TextureInformation? _texture = null;

    /// <summary>
    /// X and Y are the current frame's UV offset and Z and W its size as a fraction of the texture,
    /// while SpriteSheetInformation keeps the frame's column and row and the sprite size in pixels;
    /// a 128x64 texture with 32x32 sprites gives Z 0.25 and W 0.5.
    /// </summary>
    public Vector4 TextureTransform;
    public Vector4 SpriteSheetInformation;
    private int _frame;
    private Vector3 _meshOffset;

    public bool PositionBasedUvs;

    [Unmanaged]
    public bool Saved;
    [Unmanaged]
    public string? SavedName;
    [Unmanaged]
    public string SavedPath = "";
    [Unmanaged] 
    public bool HasBeenChanged;
    [Unmanaged] 
    public DoodadDatabase? Database;
    [Unmanaged] 
    public bool Dirty;

    public Dictionary<string, EntityComponent> EntityComponents = new();
    /// <summary>
    /// True only when more than one component is active, so a single active component does not make
    /// this an entity.
    /// </summary>
    public bool IsEntity => EntityComponents.Count(pair => pair.Value.IsActive) > 1;

    /// <summary>
    /// Compares the text and layout fields plus Mesh, each MeshTerrain element and the texture;
    /// ExtraMeshes, EntityComponents and the save bookkeeping fields take no part.
    /// </summary>
    public static IEqualityComparer<BaseDoodad> BaseDoodadComparer { get; } = new BaseDoodadEqualityComparer();

    private sealed class BaseDoodadEqualityComparer : IEqualityComparer<BaseDoodad>
    {
        public bool Equals(BaseDoodad x, BaseDoodad y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            if (x.GetType() != y.GetType()) return false;
            return x.Guid.Equals(y.Guid) && x._name == y._name && x._note == y._note && x._description == y._description && x._path == y._path && x.Mesh.Equals(y.Mesh) && x.MeshTerrain.SequenceEqual(y.MeshTerrain) && x._texture.Equals(y._texture) && x.TextureTransform.Equals(y.TextureTransform) && x.SpriteSheetInformation.Equals(y.SpriteSheetInformation) && x._meshOffset.Equals(y._meshOffset) && x._frame == y._frame && x.PositionBasedUvs == y.PositionBasedUvs;
        }

        public int GetHashCode(BaseDoodad obj)
        {
            var hashCode = new HashCode();
            hashCode.Add(obj.Guid);
            hashCode.Add(obj._name);
            hashCode.Add(obj._note);
            hashCode.Add(obj._description);
            hashCode.Add(obj._path);
            hashCode.Add(obj.Mesh);
            hashCode.Add(obj.MeshTerrain);
            hashCode.Add(obj._texture);
            hashCode.Add(obj.TextureTransform);
            hashCode.Add(obj.SpriteSheetInformation);
            hashCode.Add(obj._meshOffset);
            hashCode.Add(obj._frame);
            hashCode.Add(obj.PositionBasedUvs);
            return hashCode.ToHashCode();
        }
    }

    /// <summary>
    /// Leaves out Mesh, MeshTerrain and the texture but adds ExtraMeshes, which is compared and
    /// hashed by reference.
    /// </summary>
    public static IEqualityComparer<BaseDoodad> SimpleBaseDoodadComparer { get; } =
        new SimpleBaseDoodadEqualityComparer();
    
    private sealed class SimpleBaseDoodadEqualityComparer : IEqualityComparer<BaseDoodad>
    {
        public bool Equals(BaseDoodad x, BaseDoodad y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            if (x.GetType() != y.GetType()) return false;
            return x.Guid.Equals(y.Guid) && x._name == y._name && x._note == y._note && x._description == y._description && x._path == y._path && x.TextureTransform.Equals(y.TextureTransform) && x.SpriteSheetInformation.Equals(y.SpriteSheetInformation) && x._meshOffset.Equals(y._meshOffset) && x._frame == y._frame && x.PositionBasedUvs == y.PositionBasedUvs && x.ExtraMeshes == y.ExtraMeshes;
        }

        public int GetHashCode(BaseDoodad obj)
        {
            var hashCode = new HashCode();
            hashCode.Add(obj.Guid);
            hashCode.Add(obj._name);
            hashCode.Add(obj._note);
            hashCode.Add(obj._description);
            hashCode.Add(obj._path);
            hashCode.Add(obj.TextureTransform);
            hashCode.Add(obj.SpriteSheetInformation);
            hashCode.Add(obj._meshOffset);
            hashCode.Add(obj._frame);
            hashCode.Add(obj.PositionBasedUvs);
            hashCode.Add(obj.ExtraMeshes);
            return hashCode.ToHashCode();
        }
    }
        
    /// <summary>
    /// Builds an owning doodad that shows the whole texture as a single frame, because sprite size
    /// equals texture size and both fractions are 1; the initializer order matters, since Frame
    /// needs the sizes already set.
    /// </summary>
    public static BaseDoodad NewBase(GraphicsDevice graphics, TextureInformation tex)
    {
        var doodadBase = new BaseDoodad
        {
            Name = "New object",
            Note = "",
            Description = "",
            Texture = tex,
            SpriteWidth = tex.Texture.Width,
            SpriteHeight = tex.Texture.Height,
            Frame = 0,
            Mesh = new IndexedStandPlane(graphics, tex.Texture.Width, tex.Texture.Height, 1, 1),
            PlaceholderMesh = true,
            OwnsResources = true
        };

        return doodadBase;
    }

    public float SpriteWidth
    {
        get => SpriteSheetInformation.Z;
        set
        {
            SpriteSheetInformation.Z = value;
            // Stores the pixel width, then the width as a fraction of the texture width; with no
            // texture the fraction falls back to 1.
            TextureTransform.Z = value / Texture?.Texture.Width ?? 1;
            OnPropertyChanged();
        }
    }

    public float SpriteHeight
    {
        get => SpriteSheetInformation.W;
        set
        {
            SpriteSheetInformation.W = value;
            // Height as a fraction of the texture, with the divisor kept at least 1 and a fallback
            // of 1 when no texture is set.
            TextureTransform.W = Texture == null ? 1 : value / Math.Max(1, Texture.Texture.Height);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Frames per row and per column, rounded from the inverse fractions; 0.25 gives 4 and 0.5
    /// gives 2.
    /// </summary>
    public int HorizontalFrames => (int)Math.Round(1f / TextureTransform.Z);
    public int VerticalFrames => (int)Math.Round(1f / TextureTransform.W);


    public int Frame
    {
        get => _frame;
        set
        {
            // Wraps the index over the sheet, then derives cell and UV offset: with 4 by 2 frames,
            // setting 10 stores 2, row 0 by integer division, column 2, UV offset (0.5, 0).
            _frame = value % (HorizontalFrames * VerticalFrames);
            SpriteSheetInformation.Y = _frame / HorizontalFrames;
            SpriteSheetInformation.X = _frame - SpriteSheetInformation.Y * HorizontalFrames;
            TextureTransform.X = TextureTransform.Z * SpriteSheetInformation.X;
            TextureTransform.Y = TextureTransform.W * SpriteSheetInformation.Y;
            OnPropertyChanged();
        }
    }

    public Vector3 MeshOffset
    {
        get => _meshOffset;
        set
        {
            if (value == _meshOffset) return;
            _meshOffset = value;
            OnPropertyChanged();
        }
    }

    public TextureInformation? Texture { 
        get => _texture;
        set
        {
            if (ReferenceEquals(value, _texture)) return;
            _texture = value;
            // Reassigns both sizes to themselves so their setters recompute the Z and W fractions
            // against the new texture; the reference check skips this when the same object is set
            // again.
            SpriteHeight = SpriteHeight;
            SpriteWidth = SpriteWidth;
            OnPropertyChanged();
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public string Path
    {
        get => _path;
        set
        {
            if (value == _path) return;
            _path = value;
            OnPropertyChanged();
        }
    }

    public string? Name
    {
        get => _name;
        set
        {
            if (value == _name) return;
            _name = value;
            OnPropertyChanged();
        }
    }

    public string? Description
    {
        get => _description;
        set
        {
            if (value == _description) return;
            _description = value;
            OnPropertyChanged();
        }
    }

    public string? Note
    {
        get => _note;
        set
        {
            if (value == _note) return;
            _note = value;
            OnPropertyChanged();
        }
    }

    private bool _disposedValue;

    /// <summary>
    /// Frees the texture and mesh only when this instance owns them, and at most once; a doodad
    /// filled by CopyFrom leaves the shared mesh to its owner.
    /// </summary>
    public void Dispose()
    {
        if (_disposedValue || !OwnsResources) return;
        Texture?.Texture.Dispose();
        Mesh?.Dispose();
        _disposedValue = true;
    }
    public bool OwnsResources = true;

    /// <summary>
    /// Deep copies mesh, terrains, texture, extra meshes and components into an owning, not dirty,
    /// unsaved copy whose SavedName and SavedPath hold the current name and path; the Guid is new
    /// unless copyGuid is set.
    /// </summary>
    public BaseDoodad Clone(bool copyGuid)
    {
        var entityComponents = new Dictionary<string, EntityComponent>();

        foreach (var (key, value) in EntityComponents)
        {
            entityComponents[key] = value.Copy();
        }

        var cloned = new BaseDoodad
        {
            _name = _name,
            Mesh = Mesh.Clone(Mesh.VertexBuffer.GraphicsDevice),
            PlaceholderMesh = PlaceholderMesh,
            MeshTerrain = MeshTerrain.Select(terrain => terrain.Clone()).ToArray(),
            _texture = _texture.Clone(),
            OwnsResources = true,
            TextureTransform = TextureTransform,
            SpriteSheetInformation = SpriteSheetInformation,
            MeshOffset = MeshOffset,
            _frame = _frame,
            Dirty = false,
            _description = _description,
            _note = _note,
            Database = Database,
            Saved = false,
            SavedName = _name,
            EntityComponents = entityComponents,
            PositionBasedUvs = PositionBasedUvs,
            _path = _path,
            SavedPath = _path,
            ExtraMeshes = CloneExtraMeshes()
        };

        cloned.Mesh.ConvertToTbnTexture();

        if (copyGuid)
        {
            cloned.Guid = Guid;
        }

        return cloned;
    }

    /// <summary>
    /// Copies another doodad's state into this one, keeping this Guid; Mesh is taken by reference,
    /// while terrains, texture, extra meshes and components are copied.
    /// </summary>
    public void CopyFrom(BaseDoodad other)
    {
        Name = other.Name;
        Mesh = other.Mesh;
        PlaceholderMesh = other.PlaceholderMesh;
        MeshTerrain = other.MeshTerrain.Select(terrain => terrain.Clone()).ToArray();
        Texture = other.Texture.Clone();
        // The mesh now belongs to other, so Dispose on this instance must leave it alone.
        OwnsResources = false;
        // Texture is assigned first so that these copied values replace whatever the Texture
        // setter recomputed from this doodad's old sizes.
        TextureTransform = other.TextureTransform;
        SpriteSheetInformation = other.SpriteSheetInformation;
        MeshOffset = other.MeshOffset;
        _frame = other._frame;
        PositionBasedUvs = other.PositionBasedUvs;
        Dirty = true;
        Description = other.Description;
        Note = other.Note;
        Database = other.Database;
        Path = other.Path;
        ExtraMeshes = other.CloneExtraMeshes();

        // Components are added or overwritten by key; entries this doodad already had under keys
        // other lacks are kept.
        foreach (var (key, value) in other.EntityComponents)
        {
            EntityComponents[key] = value.Copy();
        }
            
        // The size and frame fields were written without their setters, so their change
        // notifications are raised here.
        OnPropertyChanged(nameof(SpriteWidth));
        OnPropertyChanged(nameof(SpriteHeight));
        OnPropertyChanged(nameof(Frame));
    }

    /// <summary>
    /// Creates a WorldDoodad referencing this template: the model matrix is an identity scale
    /// translated to position plus MeshOffset, while Position keeps the unshifted point.
    /// </summary>
    public WorldDoodad Place(Vector3 position, float direction)
    {
        var worldMatrix = Matrix.CreateScale(1);

        worldMatrix.Translation = position + MeshOffset;

        var worldDoodad = new WorldDoodad(this)
        {
            ModelToWorld = worldMatrix,
            Position = position,
            Direction = direction
        };

        return worldDoodad;
    }

    /// <summary>
    /// Extra named mesh with its own terrains, offset and UV mode; GetClone copies the mesh and
    /// terrains.
    /// </summary>
    public struct ExtraMesh
    {
        public IndexedMesh Mesh;
        public Terrain[] Terrains;
        public Vector3 MeshOffset;
        public bool PositionBasedUvs;

        public ExtraMesh GetClone()
        {
            return new ExtraMesh
            {
                Mesh = Mesh.Clone(Mesh.VertexBuffer.GraphicsDevice), 
                MeshOffset = MeshOffset,
                PositionBasedUvs = PositionBasedUvs,
                Terrains = Terrains.Select(t => t.Clone()).ToArray()
            };
        }
    }

    private Dictionary<string, ExtraMesh>? CloneExtraMeshes()
    {
        if (ExtraMeshes == null) return null;

        var dict = new Dictionary<string, ExtraMesh>();

        foreach (var (key, value) in ExtraMeshes)
        {
            dict[key] = value.GetClone();
        }

        return dict;
    }

    public override string ToString()
    {
        // Formats as 'database path'/path/'name', with an empty database part when no database is
        // set.
        return $"'{Database?.Path}'/{_path}/'{Name}'";
    }
}
