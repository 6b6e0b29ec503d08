using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Calratec.CandideUI.Containers;

/// <summary>
/// Lays children out in cells by their GridRow/GridColumn (and spans). Auto rows and columns take
/// the size of their largest single-cell child, Pixels ones a fixed size, and Part/Fill ones share
/// what is left by their Value. Rows and columns without an entry in the lists use the defaults.
/// Hidden children take no space.
/// </summary>
public class CandideGrid : CandideUiContainerMultipleItems
{
    private Proportion _defaultColumnProportion = Proportion.GridDefault;
    private Proportion _defaultRowProportion = Proportion.GridDefault;

    public ObservableCollection<Proportion> ColumnsProportions { get; } = new();
    public ObservableCollection<Proportion> RowsProportions { get; } = new();

    public Proportion DefaultColumnProportion
    {
        get => _defaultColumnProportion;
        set
        {
            _defaultColumnProportion = value;
            InvalidateMeasure();
        }
    }

    public Proportion DefaultRowProportion
    {
        get => _defaultRowProportion;
        set
        {
            _defaultRowProportion = value;
            InvalidateMeasure();
        }
    }

    public CandideGrid()
    {
        ColumnsProportions.CollectionChanged += (_, _) => InvalidateMeasure();
        RowsProportions.CollectionChanged += (_, _) => InvalidateMeasure();
    }

    private Proportion GetColumnProportion(int column) =>
        column < ColumnsProportions.Count ? ColumnsProportions[column] : DefaultColumnProportion;

    private Proportion GetRowProportion(int row) =>
        row < RowsProportions.Count ? RowsProportions[row] : DefaultRowProportion;

    private (int columns, int rows) CountCells()
    {
        int columns = ColumnsProportions.Count;
        int rows = RowsProportions.Count;
        foreach (var child in Children)
        {
            if (!child.Visible)
                continue;
            columns = Math.Max(columns, child.GridColumn + Math.Max(child.GridColumnSpan, 1));
            rows = Math.Max(rows, child.GridRow + Math.Max(child.GridRowSpan, 1));
        }
        return (columns, rows);
    }

    /// <summary>
    /// Content sizes of every column and row: the largest measured single-cell child, or the fixed
    /// size of a Pixels proportion.
    /// </summary>
    private (float[] widths, float[] heights) MeasureCells(Vector2 availableSize)
    {
        var (columns, rows) = CountCells();
        var widths = new float[columns];
        var heights = new float[rows];
        // Auto and Pixels rows are measured first, top down, each child offered the height that the
        // rows above it leave; Part and Fill rows then the height that all of those leave (a scroll
        // viewer below other rows scrolls in what is left, not in the whole height).
        float taken = 0;
        int lastRow = -1;
        foreach (var child in Children.Where(c => c.Visible).OrderBy(c => IsShared(GetRowProportion(c.GridRow))).ThenBy(c => c.GridRow))
        {
            if (lastRow >= 0 && child.GridRow != lastRow && !IsShared(GetRowProportion(lastRow)))
                taken += heights[lastRow];
            lastRow = child.GridRow;
            var size = child.Measure(new Vector2(availableSize.X, Math.Max(availableSize.Y - taken, 0)));
            if (Math.Max(child.GridColumnSpan, 1) == 1)
                widths[child.GridColumn] = Math.Max(widths[child.GridColumn], size.X);
            if (Math.Max(child.GridRowSpan, 1) == 1)
                heights[child.GridRow] = Math.Max(heights[child.GridRow], size.Y);
        }

        for (int i = 0; i < columns; i++)
            if (GetColumnProportion(i).Type == ProportionType.Pixels)
                widths[i] = GetColumnProportion(i).Value * CandideUiSystem.Scale;
        for (int i = 0; i < rows; i++)
            if (GetRowProportion(i).Type == ProportionType.Pixels)
                heights[i] = GetRowProportion(i).Value * CandideUiSystem.Scale;
        return (widths, heights);
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        var (widths, heights) = MeasureCells(availableSize);
        float width = 0, height = 0;
        foreach (var w in widths)
            width += w;
        foreach (var h in heights)
            height += h;
        return new Vector2(width, height);
    }

    private static bool IsShared(Proportion p) => p.Type is ProportionType.Part or ProportionType.Fill;

    /// <summary>
    /// Gives the space left after Auto and Pixels sizes to the Part and Fill ones, by Value.
    /// </summary>
    private static float[] Distribute(float[] sizes, Func<int, Proportion> proportion, float available)
    {
        var result = (float[])sizes.Clone();
        float used = 0, parts = 0;
        for (int i = 0; i < sizes.Length; i++)
        {
            var p = proportion(i);
            if (IsShared(p))
                parts += p.Value;
            else
                used += sizes[i];
        }

        if (parts <= 0)
            return result;
        float left = Math.Max(available - used, 0);
        for (int i = 0; i < sizes.Length; i++)
        {
            var p = proportion(i);
            if (IsShared(p))
                result[i] = left * p.Value / parts;
        }
        return result;
    }

    public override void InternalArrange()
    {
        var bounds = ActualBounds;
        var (widths, heights) = MeasureCells(bounds.Size.ToVector2());
        widths = Distribute(widths, GetColumnProportion, bounds.Width);
        heights = Distribute(heights, GetRowProportion, bounds.Height);

        var xs = new int[widths.Length + 1];
        var ys = new int[heights.Length + 1];
        xs[0] = bounds.X;
        ys[0] = bounds.Y;
        for (int i = 0; i < widths.Length; i++)
            xs[i + 1] = xs[i] + (int)widths[i];
        for (int i = 0; i < heights.Length; i++)
            ys[i + 1] = ys[i] + (int)heights[i];

        foreach (var child in Children)
        {
            if (!child.Visible)
                continue;
            int right = Math.Min(child.GridColumn + Math.Max(child.GridColumnSpan, 1), widths.Length);
            int bottom = Math.Min(child.GridRow + Math.Max(child.GridRowSpan, 1), heights.Length);
            child.Arrange(new Rectangle(xs[child.GridColumn], ys[child.GridRow],
                xs[right] - xs[child.GridColumn], ys[bottom] - ys[child.GridRow]));
        }
    }
}
