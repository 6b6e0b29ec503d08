/*
 * Two horizontal rows that show player stats in a stat grid: one joins several stat values into a
 * single right-aligned label under one icon and name, the other shows one stat with an optional
 * icon. Both look up their StatDescription entries once in the constructor. SetStats then formats
 * the current values and replaces GetTooltipContent with a closure that builds the tooltip only
 * when it is requested. The anchor properties place tooltips just outside the row's top corners.
 */
using System.Text;
using DorleZa.Shared.Graphics;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public class PlayerStatGridCombinedDisplay : CalratecHorizontalStackPanel, ITooltipContent, IPlayerStatGridDisplay
{
    private readonly CandideTextLabel _label;
    private readonly string[] _statIds;
    private readonly StatDescription[] _statDescriptions;

    /// <summary>
    /// Descriptions are resolved in the order of statIds, which fixes the order of the joined
    /// values; displayStatId only supplies the icon and name shown after the label.
    /// </summary>
    public PlayerStatGridCombinedDisplay(string[] statIds, string displayStatId)
    {
        _statDescriptions = new StatDescription[statIds.Length];
        for (var i = 0; i < statIds.Length; i++)
        {
            var argStatId = statIds[i];
            _statDescriptions[i] = EntityStatsDataBase.GetStatOrMissing(argStatId);
        }

        var displayInfo = EntityStatsDataBase.GetStatOrMissing(displayStatId);
        // A fixed width of 50 with right alignment keeps values lined up across rows of the grid.
        _label = new CandideTextLabel
        {
            TextAlign = TextHorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Width = 50
        };
        AddChild(_label);
        AddChild(new CandideIcon(IconFlag.MediumIcon)
            { Icon = displayInfo.Icon, VerticalAlignment = VerticalAlignment.Center, Margin = new CandideThickness(8, 0, 4, 0) });
        AddChild(new CandideTextLabel
            { VerticalAlignment = VerticalAlignment.Center, StringId = displayInfo.Name });
    }

    /// <summary>
    /// Values are joined with ", " in description order, each using its own StringFormat; for
    /// example two stats holding 10 and 12 give "10, 12", and no stat ids give an empty label.
    /// </summary>
    public void SetStats(EntityStats stats)
    {
        var builder = new StringBuilder();
        var addedSeparator = false;
        foreach (var statInfo in _statDescriptions)
        {
            if (addedSeparator)
            {
                builder.Append(", ");
            }

            // The flag is set after the first value, so a separator goes only between values.
            addedSeparator = true;
            builder.Append(stats.Get(statInfo.Id).ToString(statInfo.StringFormat));
        }

        _label.Text = builder.ToString();
  
        // The closure keeps the stats object and builds the tooltip from it when the tooltip is
        // shown.
        GetTooltipContent = () => GenerateTooltip(stats);
    }

    /// <summary>
    /// Only the first description produces tooltip content; with no descriptions the result is an
    /// empty list.
    /// </summary>
    private IEnumerable<CandideUiElement> GenerateTooltip(EntityStats stats)
    {
        List<CandideUiElement>? firstContainer = null;
        foreach (var statInfo in _statDescriptions)
        {
            if (firstContainer is null)
            {
                firstContainer = CandideTooltipHelper.BuildStatsTooltip(statInfo, stats.Stats[statInfo.Id], true);
            }
        }

        return firstContainer ?? new List<CandideUiElement>();
    }

    public Func<IEnumerable<CandideUiElement>>? GetTooltipContent { get; set; }

    public Vector2 LocalLeftAnchorPoint
    {
        // Two scaled pixels left of and above the top-left corner.
        get => new(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    }

    public Vector2 LocalRightAnchorPoint
    {
        // Mirrors the left anchor on the right edge: with Scale 2 and a width of 100 this gives
        // (104, -4).
        get => new(InteractionBounds.Width + 2 * CandideUiSystem.Scale,
            -2 * CandideUiSystem.Scale);
    }

    public Func<IEnumerable<CandideUiElement>>? GetComparisonTooltipContent { get; set; }

    public Func<CandideTooltipGrowthDirection>? GetPreferredTooltipGrowthDirection { get; set; }

    public bool TooltipHasBeenUpdated { get; set; }
}

public class PlayerStatGridDisplay : CalratecHorizontalStackPanel, ITooltipContent, IPlayerStatGridDisplay
{
    private readonly StatDescription _info;
    private readonly CandideTextLabel _label;
    /// <summary>
    /// When true, GetFocusable returns this row itself, so focus and its tooltip land on the row
    /// instead of on a child.
    /// </summary>
    public bool IsFocusable = false;

    public PlayerStatGridDisplay(string statId, bool showIcon)
    {
        _info = EntityStatsDataBase.GetStatOrMissing(statId);
        _label = new CandideTextLabel
        {
            TextAlign = TextHorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Center,
            Width = 50
        };
        AddChild(_label);
        if (showIcon)
        {
            AddChild(new CandideIcon(IconFlag.MediumIcon)
            {
                Icon = _info.Icon,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new CandideThickness(8, 0, 4, 0)
            });
        }

        AddChild(new TranslationCenteredTextLayout
        {
            Margin = showIcon ? new CandideThickness() : new CandideThickness(8, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center,
            StringId = _info.Name
        });
    }

    public void SetStats(EntityStats stats)
    {
        _label.Text = stats.Get(_info.Id).ToString(_info.StringFormat);
        GetTooltipContent =
            () => CandideTooltipHelper.BuildStatsTooltip(_info, stats.Stats[_info.Id], true);
    }

    /// <summary>
    /// Stats missing from the dictionary show "-" and clear the tooltip, so a tooltip from an
    /// earlier call is not kept.
    /// </summary>
    public void SetStats(Dictionary<string, Stat> stats)
    {
        if (stats.TryGetValue(_info.Id, out var stat))
        {
            _label.Text = stat.CalculatedValue.ToString(_info.StringFormat);
            GetTooltipContent =
                () => CandideTooltipHelper.BuildStatsTooltip(_info, stat, true);
        }
        else
        {
            _label.Text = "-";
            GetTooltipContent = null;
        }
    }


    public override CandideUiElement GetFocusable()
    {
        if (IsFocusable)
        {
            return this;
        }

        return base.GetFocusable();
    }


    public Func<IEnumerable<CandideUiElement>>? GetTooltipContent { get; set; }

    public Vector2 LocalLeftAnchorPoint
    {
        get => new(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    }

    public Vector2 LocalRightAnchorPoint
    {
        get => new(InteractionBounds.Width + 2 * CandideUiSystem.Scale,
            -2 * CandideUiSystem.Scale);
    }

    public Func<IEnumerable<CandideUiElement>>? GetComparisonTooltipContent { get; set; }

    public Func<CandideTooltipGrowthDirection>? GetPreferredTooltipGrowthDirection { get; set; }

    public bool TooltipHasBeenUpdated { get; set; }
}
