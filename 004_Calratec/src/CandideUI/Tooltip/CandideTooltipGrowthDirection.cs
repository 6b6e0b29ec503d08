/*
 * Two tooltip growth directions, left or right; Left, being zero, is the default.
 */
namespace Calratec.CandideUI.Tooltip;

public enum CandideTooltipGrowthDirection
{
    Left,
    Right
}
