using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Models;

/// <summary>
/// A surface of water or lava drawn from its mesh; HitBox bounds the mesh for distance checks.
/// </summary>
public class WaterZone
{
    public enum WaterZoneType
    {
        Water,
        Swimmable,
        Lava,
        LavaPit,
        LavaFlow
    }

    public IndexedMesh Mesh;
    public AxisAlignedBox HitBox;
    public WaterZoneType ZoneType;
    public Vector4 Color;
    public float Height;
    public float SpecularIntensity;
    public bool Caustics;

    public WaterZone(IndexedMesh mesh)
    {
        Mesh = mesh;
        if (mesh.Verts is { Count: > 0 } verts)
        {
            HitBox = new AxisAlignedBox(verts[0], verts[0]);
            foreach (var vert in verts)
            {
                HitBox.Include(vert);
            }
        }
    }
}
