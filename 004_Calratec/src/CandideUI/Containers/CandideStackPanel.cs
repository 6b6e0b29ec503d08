/*
 * Turns a grid into a stack by numbering children in their order: rows when vertical, columns when
 * horizontal. A change to the children only marks the numbering dirty. It is redone once before
 * the next measure or arrange, so several changes cost one pass.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Containers;

public abstract class CandideStackPanel : CandideGrid
{
	private bool _dirty;

	public abstract Orientation Orientation { get; }

	public CandideStackPanel()
	{
		// Auto rows and columns size each cell to its child.
		DefaultColumnProportion = Proportion.Auto;
		DefaultRowProportion = Proportion.Auto;
		base.HorizontalAlignment = HorizontalAlignment.Stretch;
		base.VerticalAlignment = VerticalAlignment.Stretch;
		ControllerUseDefaultNavigation = false;
	}

	private void UpdateGrid()
	{
		if (!_dirty)
		{
			return;
		}
		int index = 0;
		foreach (CandideUiElement child in Children)
		{
			if (this.Orientation == Orientation.Horizontal)
			{
				child.GridColumn = index;
			}
			else
			{
				child.GridRow = index;
			}
			index++;
		}
		_dirty = false;
	}

	protected override void OnChildrenChanged()
	{
		_dirty = true;
		base.OnChildrenChanged();
	}

	protected override Vector2 InternalMeasure(Vector2 availableSize)
	{
		UpdateGrid();
		return base.InternalMeasure(availableSize);
	}

	public override void InternalArrange()
	{
		UpdateGrid();
		base.InternalArrange();
	}
}
