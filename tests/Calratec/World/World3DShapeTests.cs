using System.Xml;
using Calratec.World;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.World;

public class World3DShapeTests
{
    private static TiledObject MapObject(string properties)
    {
        var document = new XmlDocument();
        document.LoadXml($"<object type=\"cube\" x=\"0\" y=\"0\" width=\"32\" height=\"16\"><properties>{properties}</properties></object>");
        return new TiledObject(document.DocumentElement!);
    }

    [Fact]
    public void ABlockStandsOnItsRectangleWithItsFacesTurnedOutward()
    {
        // A block 8 above the ground and 16 high: its top centre is at 24, over the rectangle's middle.
        var cube = new World3DCube();
        cube.Init(MapObject("<property name=\"z\" value=\"8\"/><property name=\"height\" value=\"16\"/>"));

        Assert.Equal(new Vector3(16, 24, 8), cube.Position);
        Assert.Equal(16f, cube.GetCollision()!.Height3D);
        Assert.Equal(2, cube.Faces.Count(face => face.Normal.Y > 0.999f));
        Assert.Equal(2, cube.Faces.Count(face => face.Normal.Y < -0.999f));
        Assert.All(cube.Faces, face => Assert.True(Vector3.Dot(face.Normal, cube.Vertices[face.V1] + new Vector3(0, 8, 0)) > 0));
    }

    [Fact]
    public void AScaledBlocksHeightLookupCoversWhatItsHeightAtPointCovers()
    {
        // Twice as wide and deep, the block's top reaches x 48 and z 24, past its rectangle.
        var cube = new World3DCube();
        cube.Init(MapObject("<property name=\"z\" value=\"8\"/><property name=\"height\" value=\"16\"/>"));
        cube.Size = new Vector3(2, 1, 2);
        var world = new World3D();
        world.Objects.Add(cube);

        var point = new Vector2(40, 20);
        Assert.Equal(24f, world.HeightAtPoint(point));
        Assert.Equal(24f, world.GenerateHeightAtPointLookUp().HeightAtPoint(point));
    }

    [Fact]
    public void ARampIsWalkedUpNorthwardAndNeverCollidedWith()
    {
        var wedge = new World3DWedge();
        wedge.Init(MapObject("<property name=\"height\" value=\"16\"/>"));

        // The slope faces up and south (towards +Z, where it meets the ground).
        var slope = wedge.Faces.Where(face => face.Normal.Y > 0).ToList();
        Assert.Equal(2, slope.Count);
        Assert.All(slope, face => Assert.True(face.Normal.Z > 0));
        Assert.Null(wedge.GetCollision());
    }
}
