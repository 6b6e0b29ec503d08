using Shared.Data;

namespace Shared.Data;

/// <summary>
/// Flags that are checked in runtime for navigation and collision
/// </summary>
[Flags]
public enum StructureTileFlags : ushort
{
    None = 0,

    BlockPlacement = 1 << 0,

    BlockMovement = 1 << 1,

    PitWallsMesh = 1 << 2,

    SimpleAutoMesh = 1 << 3,

    SquareCollision = 1 << 4,

    CliffWallsMesh = 1 << 5,

    Walkable = 1 << 6,

    BlockReplacing = 1 << 7,

    Hole = 1 << 8,
    // The same values under the names that the client uses.
    PitLike = Hole,
    PitWall = PitWallsMesh,
    HeightRule = CliffWallsMesh,
    SolidTile = SquareCollision,
    Wall = BlockMovement,
    NoBuild = BlockPlacement,
    Collision = BlockMovement,
    // Flags that only the client's meshing reads.
    Portal = 1 << 9,
    Water = 1 << 10,
    PlainsEdgeHeight = 1 << 11,
    // Flags that only the client's construction checks read: a blocking structure that crops may
    // still be planted over, and one that soil plots may not be built on.
    AllowCrops = 1 << 12,
    NoSoilBuild = 1 << 13
}
