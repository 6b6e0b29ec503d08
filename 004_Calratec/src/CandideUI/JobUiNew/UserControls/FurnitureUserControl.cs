/*
 * Wraps a furniture list view in a vertical scroll viewer and exposes the list's selection to
 * outside code through its own events. Selection changes from the list are re-raised as
 * SelectedChanged with the list's current option attached. A controller selection change scrolls
 * the viewer so the selected entry comes into view. Focus, the controller A press and navigation
 * are handled on this panel, which forwards navigation to the list first. Every tooltip member is
 * passed straight through to the list, and the two anchor points are shifted by the list's Top.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using Calratec.PlayerMode.Furniture;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class FurnitureUserControl : CandidePanel, ITooltipContent
{
	public readonly CandideVerticalScrollViewer VerticalScrollViewer;
	public readonly FurnitureListView FurnitureListView;

	/// <summary>
	/// The list reads this through a lambda at tooltip time, so a change after construction still
	/// takes effect unless GetPreferredTooltipGrowthDirection is later replaced.
	/// </summary>
	public CandideTooltipGrowthDirection ToolTipGrowthDirection;

	public event Action<FurnitureUserControl, (string, int, int, int)?, bool> SelectedChanged;
	public event Action? EnterSelection;

	private bool _isNavigatingWithController;

	public FurnitureUserControl(FurnitureListView.ViewStyle furnitureViewStyle, int width)
	{
		// Automatic scrolling on focus is switched off here; scrolling is driven only by the
		// ControllerSelectionChanged handler below.
		VerticalScrollViewer = new CandideVerticalScrollViewer { NoAutoScrollOnFocus = true };
		FurnitureListView = new FurnitureListView
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			FurnitureViewStyle = furnitureViewStyle,
			GetPreferredTooltipGrowthDirection = () => ToolTipGrowthDirection,
			Width = width
		};

		VerticalScrollViewer.SetChild(FurnitureListView);

		// The handler reads SelectedFurnitureOption when the event fires, so subscribers get the
		// option as it is after the change, together with the list's canSelect flag.
		FurnitureListView.SelectionChanged += (canSelect) => SelectedChanged?.Invoke(this, FurnitureListView.SelectedFurnitureOption, canSelect);
		// SelectedPlacementRect is read after the list has moved its selection, so the scroll
		// target is the new entry.
		FurnitureListView.ControllerSelectionChanged += () => VerticalScrollViewer.ScrollIntoPosition(FurnitureListView.SelectedPlacementRect);

		AddChild(VerticalScrollViewer, false);
	}

	public override void OnControllerAFullClick()
	{
		// The press is marked consumed before the checks, so it is swallowed even when no
		// selectable option exists and EnterSelection is not raised.
		Keybinds.UiPrimary.PressConsumed = true;
		if (FurnitureListView.SelectedFurnitureOption is not { } selectedOption ||
		    !FurnitureListView.CanSelectOption(selectedOption))
			return;

		EnterSelection?.Invoke();
	}
    
    public override bool OnUiClosePressed()
    {
        return base.OnUiClosePressed();
    }

    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
	    // The list gets the first chance at each direction; only a direction it does not handle
	    // reaches the base panel's navigation.
	    if (FurnitureListView.OnControllerNavigation(navigation))
		    return true;
	    
	    return base.OnControllerNavigation(navigation);
    }

    /// <summary>
    /// Returning the panel itself puts focus here, so controller input arrives at the overrides
    /// above and is forwarded from them.
    /// </summary>
    public override CandideUiElement? GetFocusable() => this;

	#region ITooltipContent

	public Func<IEnumerable<CandideUiElement>?> GetTooltipContent
	{
		get => FurnitureListView.GetTooltipContent;
		set => FurnitureListView.GetTooltipContent = value;
	}

	/// <summary>
	/// Offsetting by the list's Top gives anchor positions measured from this control rather than
	/// from the list.
	/// </summary>
	public Vector2 LocalLeftAnchorPoint => FurnitureListView.LocalLeftAnchorPoint + new Vector2(0, FurnitureListView.Top);
	public Vector2 LocalRightAnchorPoint => FurnitureListView.LocalRightAnchorPoint + new Vector2(0, FurnitureListView.Top);

	public Func<IEnumerable<CandideUiElement>?> GetComparisonTooltipContent
	{
		get => FurnitureListView.GetComparisonTooltipContent;
		set => FurnitureListView.GetComparisonTooltipContent = value;
	}

	public Func<CandideTooltipGrowthDirection>? GetPreferredTooltipGrowthDirection
	{
		get => FurnitureListView.GetPreferredTooltipGrowthDirection;
		set => FurnitureListView.GetPreferredTooltipGrowthDirection = value;
	}

	public bool TooltipHasBeenUpdated
	{
		get => FurnitureListView.TooltipHasBeenUpdated;
		set => FurnitureListView.TooltipHasBeenUpdated = value;
	}
	#endregion
}
