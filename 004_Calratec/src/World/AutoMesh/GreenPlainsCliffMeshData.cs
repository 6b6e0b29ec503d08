/*
 * Holds fixed cliff geometry as plain static data: an int table sized for 144 tilesheet frames,
 * and a jagged array of vertex meshes. The table's values fit as indices into Vertices, so a frame
 * number can be turned into one mesh's vertex list.
 */
using Microsoft.Xna.Framework;

namespace Calratec.World.AutoMesh;

public static class GreenPlainsCliffMeshData
{
    /// <summary>
    /// With no initializer, every one of the 144 entries starts at zero, so as declared here frames
    /// 0 through 143 all select Vertices[0], the only mesh.
    /// </summary>
    public static readonly int[] TilesheetFrameToMeshLookup = new int[144];
    /// <summary>
    /// The single mesh's 36 vertices, read in threes, form 12 triangles, two for each face of a
    /// closed box spanning x 0–16, y 0–32 and z 0–16. For example, the first triple lies on the top
    /// face y = 32, and the second on the bottom face y = 0.
    /// </summary>
    public static readonly Vector3[][] Vertices = new Vector3[1][]
    {
        new Vector3[36] { new Vector3( 0.0f,  32.0f,  0.0f), new Vector3(16.0f,  32.0f,  0.0f), new Vector3( 0.0f,  32.0f, 16.0f),
                          new Vector3( 0.0f,  0.0f,  0.0f), new Vector3( 0.0f,  0.0f, 16.0f), new Vector3(16.0f,   0.0f,  0.0f),
                          new Vector3(16.0f,  32.0f,  0.0f), new Vector3(16.0f,  32.0f, 16.0f), new Vector3( 0.0f,  32.0f, 16.0f),
                          new Vector3(16.0f,  0.0f,  0.0f), new Vector3( 0.0f,  0.0f, 16.0f), new Vector3(16.0f,  0.0f, 16.0f),
                          new Vector3( 0.0f,  32.0f,  0.0f), new Vector3(16.0f,   0.0f,  0.0f), new Vector3(16.0f,  32.0f,  0.0f),
                          new Vector3( 0.0f,  32.0f,  0.0f), new Vector3( 0.0f,   0.0f,  0.0f), new Vector3(16.0f,   0.0f,  0.0f),
                          new Vector3(16.0f,  32.0f,  0.0f), new Vector3(16.0f,   0.0f, 16.0f), new Vector3(16.0f,  32.0f, 16.0f),
                          new Vector3(16.0f,  32.0f,  0.0f), new Vector3(16.0f,   0.0f,  0.0f), new Vector3(16.0f,   0.0f, 16.0f),
                          new Vector3(16.0f,  32.0f, 16.0f), new Vector3( 0.0f,   0.0f, 16.0f), new Vector3( 0.0f,  32.0f, 16.0f),
                          new Vector3(16.0f,  32.0f, 16.0f), new Vector3(16.0f,   0.0f, 16.0f), new Vector3( 0.0f,   0.0f, 16.0f),
                          new Vector3( 0.0f,  32.0f, 16.0f), new Vector3( 0.0f,   0.0f,  0.0f), new Vector3( 0.0f,  32.0f,  0.0f),
                          new Vector3( 0.0f,  32.0f, 16.0f), new Vector3( 0.0f,   0.0f, 16.0f), new Vector3( 0.0f,   0.0f,  0.0f) },
    };  // Vertices

}   // GreenPlainsCliffMeshData
