/*
 * Checks how Transform maps points and rectangles, and that an arranged UI element's transform
 * carries its layout position into mouse hit tests. A point is scaled about the transform's origin
 * and then translated. A parent's AddTransform composes an inner transform so that the inner one
 * applies first. The last test arranges a panel inside a root and finds it by mouse position
 * through MouseUiFunctions.
 */
using Calratec.CalratecUI;
using Calratec.CandideUI;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Microsoft.Xna.Framework;

namespace Tests.Calratec.UI;

public class TransformTests
{
    [Fact]
    public void ScalingAboutAnOriginKeepsTheOriginAndNestedTransformsApplyTheInnerOneFirst()
    {
        // No translation, origin (10, 0), scale 2, and 0 as the last argument.
        var scaleAboutCentre = new Transform(Vector2.Zero, new Vector2(10, 0), new Vector2(2), 0f);
        Assert.Equal(new Vector2(10, 0), scaleAboutCentre.Apply(new Vector2(10, 0)));
        // (12, 4) is (2, 4) from the origin, which doubles to (4, 8). Adding the origin back gives
        // (14, 8).
        Assert.Equal(new Vector2(14, 8), scaleAboutCentre.Apply(new Vector2(12, 4)));

        var parent = new Transform(new Vector2(100, 50), Vector2.Zero, Vector2.One, 0f);
        parent.AddTransform(ref scaleAboutCentre);
        // The inner transform gives (14, 8), and the parent's translation of (100, 50) then gives
        // (114, 58).
        Assert.Equal(new Vector2(114, 58), parent.Apply(new Vector2(12, 4)));
        // The composed scale is the parent's 1 times the inner 2.
        Assert.Equal(new Vector2(2), parent.Scale);
    }

    [Fact]
    public void RectanglesMoveByTheFullMatrixButTakeOnlyTheScaleForTheirSize()
    {
        var transform = new Transform(new Vector2(5, 5), Vector2.Zero, new Vector2(1.5f), 0f);
        // The position (10, 20) times 1.5, plus 5, gives (20, 35). The size 10 by 20 takes only
        // the scale, giving 15 by 30.
        Assert.Equal(new Rectangle(20, 35, 15, 30), transform.Apply(new Rectangle(10, 20, 10, 20)));
    }

    [Fact]
    public void AnElementsTransformCarriesItsPositionSoTheHitTestsFindItByItsOwnBounds()
    {
        var root = new CandidePanel();
        var box = new CandidePanel { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Left = 100, Top = 50, Width = 40, Height = 30 };
        root.AddChild(box);
        // Arranging the root places the box's top-left corner at (100, 50), with a size of 40 by
        // 30.
        root.Arrange(new Rectangle(0, 0, 800, 600));

        // The furniture list takes the mouse into its own units by the translation.
        Assert.Equal(new Vector2(100, 50), box.Transform.Apply(Vector2.Zero));
        var hovered = new HashSet<CandideUiElement>();
        // (110, 60) lies inside the box's bounds, which run from 100 to 140 on x and 50 to 80 on
        // y.
        MouseUiFunctions.FindElementsWithMouseInside(root, new Vector2(110, 60), new Queue<CandideUiElement>(), hovered);
        Assert.Contains(box, hovered);
        // The same set is passed again, so the call has to drop the box when the mouse at (90, 60)
        // is left of it.
        MouseUiFunctions.FindElementsWithMouseInside(root, new Vector2(90, 60), new Queue<CandideUiElement>(), hovered);
        Assert.DoesNotContain(box, hovered);
    }
}
