/*
 * Keeps a scrolling, single-selection list of toggle buttons, with other elements allowed between
 * them. Every added element takes the next grid row from a shared counter, so rows follow add
 * order. Removed elements leave their row numbers unused until ClearAllItems resets the counter.
 * Items holds only the toggle buttons. The SelectedItem setter untoggles the previous selection
 * and toggles the new one. Each button's ToggledOn handler and the collection-change handler both
 * route selection changes through that setter.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Calratec.CandideUI.Components.Buttons;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Containers;

public class CandideListView : CandideVerticalScrollViewer
{
	public readonly CandideGrid MainGrid;

	public bool ControllerAutoSelectHovered = true;

	public readonly ObservableCollection<CandideToggleButton> Items = new ObservableCollection<CandideToggleButton>();

	private CandideToggleButton _selectedItem;

	private int _nextRow;

	public CandideToggleButton SelectedItem
	{
		get
		{
			return _selectedItem;
		}
		set
		{
			// Equal values return early, so setting the current item again raises no
			// SelectedChanged.
			if (_selectedItem == value)
			{
				return;
			}
			if (_selectedItem != null)
			{
				_selectedItem.IsToggled = false;
			}
			// A button that is not in Items does not become the selection and raises no event.
			if (value != null && !Items.Contains(value))
			{
				return;
			}
			_selectedItem = value;
			if (_selectedItem != null)
			{
				_selectedItem.IsToggled = true;
			}
			SelectedChanged?.Invoke(this, _selectedItem);
		}
	}

	public event EventHandler<CandideUiElement> SelectedChanged;

	public CandideListView()
	{
		MainGrid = new CandideGrid
		{
			DefaultRowProportion = Proportion.Auto,
			HorizontalAlignment = HorizontalAlignment.Stretch
		};
		Items.CollectionChanged += Items_CollectionChanged;
		SetChild(MainGrid);
	}

	private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
        // Only removals and resets can drop the selected button. If it is no longer in Items, the
        // selection is cleared so no removed button stays selected.
        if (SelectedItem != null && (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset))
		{
			bool selectedItemGone = true;
			foreach (CandideToggleButton item in Items)
			{
				if (item == SelectedItem)
				{
					selectedItemGone = false;
					break;
				}
			}
			if (selectedItemGone)
			{
				SelectedItem = null;
			}
		}
		InvalidateMeasure();
	}

	/// <summary>
	/// Rows follow add order, so a non-item takes the next grid row without joining Items or the
	/// selection.
	/// </summary>
	public void AddNonItem(CandideUiElement item)
	{
		item.GridRow = _nextRow++;
		MainGrid.AddChild(item);
	}

	/// <summary>
	/// Removes from the grid and from Items.
	/// </summary>
	public void RemoveItem(CandideUiElement item)
	{
		// wasSelected is read before removal. If the collection handler has already cleared the
		// selection, the later null assignment returns early on equality.
		bool wasSelected = SelectedItem == item;
		MainGrid.RemoveChild(item);
		if (item is CandideToggleButton button)
		{
			Items.Remove(button);
		}
		if (wasSelected)
		{
			SelectedItem = null;
		}
	}

	public void RemoveNonItem(CandideUiElement item)
	{
		if (item is CandideToggleButton)
		{
			throw new Exception("Are you sure it is a Non-item?");
		}
		MainGrid.RemoveChild(item);
	}

	public void AddItem(CandideToggleButton item, bool isSelected = false)
	{
		item.GridRow = _nextRow++;
		MainGrid.AddChild(item);
		Items.Add(item);
		// When the button reports ToggledOn, it becomes the selection, which untoggles the
		// previous one.
		item.ToggledOn += delegate
		{
			SelectedItem = item;
		};
		// With ControllerAutoSelectHovered set, gaining focus sets IsToggled on the focused
		// button.
		item.FocusChanged += delegate(object _, bool isFocused)
		{
			if (ControllerAutoSelectHovered && isFocused)
			{
				item.IsToggled = true;
			}
		};
		if (isSelected)
		{
			SelectedItem = item;
		}
	}

	public void ClearAllItems()
	{
		// Clearing the selection first untoggles it and raises SelectedChanged with null, so the
		// Reset that follows finds no selection to clear.
		SelectedItem = null;
		Items.Clear();
		MainGrid.ClearChildren();
		_nextRow = 0;
	}
}
