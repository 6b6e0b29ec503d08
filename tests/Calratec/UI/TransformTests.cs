using Calratec.CalratecUI;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.UI;

public class TransformTests
{
    [Fact]
    public void ScalingAboutAnOriginKeepsTheOriginAndNestedTransformsApplyTheInnerOneFirst()
    {
        var scaleAboutCentre = new Transform(Vector2.Zero, new Vector2(10, 0), new Vector2(2), 0f);
        Assert.Equal(new Vector2(10, 0), scaleAboutCentre.Apply(new Vector2(10, 0)));
        Assert.Equal(new Vector2(14, 8), scaleAboutCentre.Apply(new Vector2(12, 4)));

        var parent = new Transform(new Vector2(100, 50), Vector2.Zero, Vector2.One, 0f);
        parent.AddTransform(ref scaleAboutCentre);
        Assert.Equal(new Vector2(114, 58), parent.Apply(new Vector2(12, 4)));
        Assert.Equal(new Vector2(2), parent.Scale);
    }

    [Fact]
    public void RectanglesMoveByTheFullMatrixButTakeOnlyTheScaleForTheirSize()
    {
        var transform = new Transform(new Vector2(5, 5), Vector2.Zero, new Vector2(1.5f), 0f);
        Assert.Equal(new Rectangle(20, 35, 15, 30), transform.Apply(new Rectangle(10, 20, 10, 20)));
    }
}
