/*
 * Contract for an element that supplies tooltip and comparison content through settable functions,
 * with left and right anchors and a preferred growth direction.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Tooltip;

public interface ITooltipContent
{
    /// <summary>
    /// A mutable static field, so one value is shared by every implementer.
    /// </summary>
    public static int SideMargin = 20; 
    Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    Vector2 LocalLeftAnchorPoint { get; }
    Vector2 LocalRightAnchorPoint { get; }
    Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    bool TooltipHasBeenUpdated { get; set; }
}
