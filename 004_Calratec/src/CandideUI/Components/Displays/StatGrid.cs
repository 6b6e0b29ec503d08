/*
 * A three-column grid of stat rows, each holding a signed value, an icon and a name, with one row
 * added per AddStatRow call. The AddChild override applies each column's alignment, margins and
 * padding to anything placed in columns 0 to 2. _currentRow counts up so each call fills the next
 * row, and rows with negative values use the warning text color.
 */
using Calratec.CandideUI.Containers;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using Shared.Models.Items;
using Shared.Models.Stats;

namespace Calratec.CandideUI.Components.Displays;

public class StatGrid : CandideGrid
{
    /// <summary>
    /// Only AddStatRow advances this counter; children added directly with AddChild do not.
    /// </summary>
    private int _currentRow = 0;

    public StatGrid()
    {
        // Value and icon columns size to their content, and the name column takes the remaining
        // width.
        ColumnsProportions.Add(Proportion.Auto);
        ColumnsProportions.Add(Proportion.Auto);
        ColumnsProportions.Add(Proportion.Fill);
    }

    /// <summary>
    /// These settings overwrite any alignment, margin or padding the caller set for columns 0 to 2;
    /// other columns pass through unchanged.
    /// </summary>
    public override void AddChild(CandideUiElement element, bool putFirst = false)
    {
        if (element.GridColumn == 0)
        {
            element.VerticalAlignment = VerticalAlignment.Center;
            element.Padding = new CandideThickness(0, 0, 0, 1);
            element.Margin = new CandideThickness(0, 0, 6, 0);
        }
        else if (element.GridColumn == 1)
        {
            element.VerticalAlignment = VerticalAlignment.Center;
        }
        else if (element.GridColumn == 2)
        {
            element.VerticalAlignment = VerticalAlignment.Center;
            element.Margin = new CandideThickness(6, 0, 0, 0);
            element.Padding = new CandideThickness(0, 0, 0, 1);
        }

        base.AddChild(element, putFirst);
    }

    public void AddStatRow(float val, StatDescription stat, bool isPercentage, string statText)
    {
        // Zero values add no row and leave the row counter unchanged.
        if (val == 0)
        {
            return;
        }

        var isNegative = val < 0;

        AddChild(new CandideTextLabel
        {
            Text = isPercentage ? $@"{val:'+ '#0%;'- '#0%;''}" : $@"{val:'+ '###;'- '###;''}",
            VerticalAlignment = VerticalAlignment.Center,
            TextColor = isNegative ? StyleHelper.TextWarningColor : StyleHelper.TextNormalColor,
            GridColumn = 0,
            GridRow = _currentRow,
            Padding = new CandideThickness(0, 0, 0, 1),
            Margin = new CandideThickness(0, 0, 6, 0)
        });
        AddChild(new CandideIcon(IconFlag.MediumIcon)
        {
            Icon = stat.Icon,
            GridRow = _currentRow,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1
        });
        AddChild(new CandideTextLabel
        {
            Text = statText,
            TextColor = isNegative ? StyleHelper.TextWarningColor : StyleHelper.TextNormalColor,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 2,
            GridRow = _currentRow,
            Margin = new CandideThickness(6, 0, 0, 0),
            Padding = new CandideThickness(0, 0, 0, 1)
        });
        _currentRow++;
    }

    public void AddStatRow(string valueText, string iconId, string statText)
    {
        // Any '-' anywhere in the text, not only a leading one, turns the row to the warning
        // color.
        var isNegative = valueText.Contains('-');

        AddChild(new CandideTextLabel
        {
            Text = valueText,
            VerticalAlignment = VerticalAlignment.Center,
            TextColor = isNegative ? StyleHelper.TextWarningColor : StyleHelper.TextNormalColor,
            GridColumn = 0,
            GridRow = _currentRow,
            Padding = new CandideThickness(0, 0, 0, 1),
            Margin = new CandideThickness(0, 0, 6, 0)
        });
        AddChild(new CandideIcon(IconFlag.MediumIcon)
        {
            Icon = iconId,
            GridRow = _currentRow,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 1
        });
        AddChild(new CandideTextLabel
        {
            Text = statText,
            TextColor = isNegative ? StyleHelper.TextWarningColor : StyleHelper.TextNormalColor,
            VerticalAlignment = VerticalAlignment.Center,
            GridColumn = 2,
            GridRow = _currentRow,
            Margin = new CandideThickness(6, 0, 0, 0),
            Padding = new CandideThickness(0, 0, 0, 1)
        });
        _currentRow++;
    }
}
