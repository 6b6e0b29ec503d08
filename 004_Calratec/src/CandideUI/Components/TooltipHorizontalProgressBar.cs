/*
 * A horizontal progress bar that can carry tooltips, with the ITooltipContent members as plain
 * settable properties. Its tooltip anchors sit 2 scaled units outside its top-left and top-right
 * corners. Unlike the label classes, setting GetTooltipContent here does not set
 * TooltipHasBeenUpdated.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components;

public class TooltipHorizontalProgressBar : CandideHorizontalProgressBar, ITooltipContent
{
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
