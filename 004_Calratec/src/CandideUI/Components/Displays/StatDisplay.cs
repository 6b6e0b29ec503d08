/*
 * Shows a single stat as an icon with a right-aligned value, optionally colored as a warning when
 * the value is at or below a threshold. The stat description is looked up once from the stat id.
 * Each SetStats call refreshes the text and replaces the tooltip closure.
 */
using DorleZa.Shared.Graphics;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using FontStashSharp.RichText;
using Shared.Data;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public class StatDisplay : CandideHolderBase
{
    private readonly float? _warnIfBelowValue;
    private readonly StatDescription _info;
    private readonly CandideIconLabel _iconLabel;

    public CandideTextLabel Label => _iconLabel.Label;
    public CandideIcon Icon => _iconLabel.CandideIcon;

    public StatDisplay(string statId, float? warnIfBelowValue = null)
    {
        _warnIfBelowValue = warnIfBelowValue;
        Padding = new CandideThickness(1);
        _info = EntityStatsDataBase.GetStatOrMissing(statId);
        _iconLabel = new CandideIconLabel(IconFlag.MediumIcon)
        {
            Icon = _info.Icon,
            VerticalAlignment = VerticalAlignment.Center,
            Label =
            {
                TextAlign = TextHorizontalAlignment.Right,
                Padding = new CandideThickness(8, 0)
            }
        };
        SetChild(_iconLabel);
    }

    /// <summary>
    /// This overload never changes the warning color.
    /// </summary>
    public void SetStats(EntityStats stats)
    {
        _iconLabel.Text = stats.Get(_info.Id).ToString(_info.StringFormat);
        GetTooltipContent =
            () => CandideTooltipHelper.BuildStatsTooltip(_info, stats.Stats[_info.Id], true);
    }

    public void SetStats(Dictionary<string, Stat> stats)
    {
        if (stats.TryGetValue(_info.Id, out var stat))
        {
            _iconLabel.Text = stat.CalculatedValue.ToString(_info.StringFormat);
            GetTooltipContent =
                () => CandideTooltipHelper.BuildStatsTooltip(_info, stat, true);
            if (_warnIfBelowValue != null)
            {
                // The comparison includes the threshold: with warnIfBelowValue 10, a value of 10
                // shows in the warning color.
                _iconLabel.TextColor = stat.CalculatedValue <= _warnIfBelowValue.Value
                    ? StyleHelper.TextWarningColor
                    : StyleHelper.TextNormalColor;
            }
        }
        else
        {
            // A missing stat keeps whatever text color was set before.
            _iconLabel.Text = "-";
            GetTooltipContent = null;
        }
    }
}
