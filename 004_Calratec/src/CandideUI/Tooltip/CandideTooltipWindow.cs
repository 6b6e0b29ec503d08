using System.Collections.Generic;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;

namespace Calratec.CandideUI.Tooltip;

/// <summary>
/// The one tooltip of the interface. The input systems set TooltipContent every frame to the
/// hovered or focused ITooltipContent (null hides it) and BaseComponentPosition to that element's
/// screen position; the window then sits beside the element, on the side its content prefers, and
/// turns to the other side when it would leave the desktop. A comparison tooltip stands next to it.
/// </summary>
public class CandideTooltipWindow : CandideWindow
{
    public static readonly CandideTooltipWindow Instance = new();

    /// <summary>
    /// Screen position of the element whose tooltip is shown; the content's anchor points are
    /// relative to it.
    /// </summary>
    public Vector2 BaseComponentPosition;

    /// <summary>
    /// Skips drawing the tooltip for one frame, while the element under it moves.
    /// </summary>
    public bool SkipOneFrame;

    private ITooltipContent _tooltipContent;
    private readonly CalratecHorizontalStackPanel _panels = new();

    private CandideTooltipWindow() : base(WindowGraphics.None)
    {
        IsHud = true;
        DragDirection = DragDirection.None;
        SetChild(_panels);
    }

    public ITooltipContent TooltipContent
    {
        get => _tooltipContent;
        set
        {
            if (value == _tooltipContent && (value == null || !value.TooltipHasBeenUpdated))
                return;
            _tooltipContent = value;
            Rebuild();
        }
    }

    private void Rebuild()
    {
        _panels.ClearChildren();
        var content = _tooltipContent;
        var elements = content?.GetTooltipContent?.Invoke();
        if (elements == null)
        {
            if (Desktop != null)
                Close();
            return;
        }

        content.TooltipHasBeenUpdated = false;
        _panels.AddChild(BuildPanel(elements));
        var comparison = content.GetComparisonTooltipContent?.Invoke();
        if (comparison != null)
            _panels.AddChild(BuildPanel(comparison));

        var desktop = CandideUiSystem.Desktop;
        if (desktop != null && Desktop != desktop)
        {
            if (Desktop != null)
                Close();
            Show(desktop);
        }
        Desktop?.InvalidateLayout();
    }

    private static CandideUiElement BuildPanel(IEnumerable<CandideUiElement> elements)
    {
        var panel = new CandideVerticalStackPanel
        {
            Background = new Color(Color.Black, 0.85f),
            Padding = new CandideThickness(4),
            Margin = new CandideThickness(1),
        };
        foreach (var element in elements)
            panel.AddChild(element);
        return panel;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (_tooltipContent == null || Desktop == null)
            return;

        // Kept in front of the windows opened after it.
        RequestBringToFront = true;

        var direction = _tooltipContent.GetPreferredTooltipGrowthDirection?.Invoke() ?? CandideTooltipGrowthDirection.Right;
        var width = LayoutBounds.Width;
        var right = BaseComponentPosition + _tooltipContent.LocalRightAnchorPoint;
        var left = BaseComponentPosition + _tooltipContent.LocalLeftAnchorPoint - new Vector2(width, 0);
        var desktopWidth = Desktop.LayoutBounds.Width;
        if (direction == CandideTooltipGrowthDirection.Right && right.X + width > desktopWidth)
            direction = CandideTooltipGrowthDirection.Left;
        else if (direction == CandideTooltipGrowthDirection.Left && left.X < 0)
            direction = CandideTooltipGrowthDirection.Right;

        var position = direction == CandideTooltipGrowthDirection.Right ? right : left;
        position.X = MathHelper.Clamp(position.X, 0, System.Math.Max(desktopWidth - width, 0));
        position.Y = MathHelper.Clamp(position.Y, 0, System.Math.Max(Desktop.LayoutBounds.Height - LayoutBounds.Height, 0));
        Left = (int)position.X;
        Top = (int)position.Y;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        if (SkipOneFrame)
        {
            SkipOneFrame = false;
            return;
        }
        base.InternalDraw(context);
    }

}
