/*
 * Keeps a construction-mode selection window in sync with shared construction state while this
 * desktop is enabled. On enable it creates the window, subscribes three handlers to
 * ConstructionContext's update events, and calls each handler once so the window matches the
 * current state. On removal it closes the window if it is open and unsubscribes. Only the town
 * handler opens the window, and only when town display data exists; each handler passes the same
 * resources, town data and tent id to the window, and only while it is visible.
 */
using System;
using Calratec.CandideUI;
using Calratec.CandideUI.ConstructionsUi;
using Calratec.GameModels.Services;
using Calratec.PlayerMode.Construction;
using Microsoft.Xna.Framework;

namespace Calratec.PlayerMode.Logistics;

public class LogisticsDesktop : CandideDesktop
{
	/// <summary>
	/// A new window is made on each enable, before any handler is subscribed, because the handlers
	/// read it without a prior null check.
	/// </summary>
	private ConstructionModeSelectionWindow    _townWindow;
	
	public override void OnDesktopEnabled()
	{
		base.OnDesktopEnabled();
		_townWindow = new ConstructionModeSelectionWindow();
		ConstructionContext.StateUpdated_Town += OnUpdate_Town;
		ConstructionContext.StateUpdated_AvailableResources += OnUpdate_AvailableResources;
		ConstructionContext.StateUpdated_LogisticsTent += OnUpdate_LogisticsTent;
		
		// Handlers are called directly with a null sender so the window opens at once if town data
		// already exists, rather than waiting for the next event.
		OnUpdate_Town(null, EventArgs.Empty);
		OnUpdate_AvailableResources(null, EventArgs.Empty);
		OnUpdate_LogisticsTent(null, EventArgs.Empty);
	}
	public override void OnDesktopRemoved()
	{
		base.OnDesktopRemoved();
		if (_townWindow.Visible)
			_townWindow.Close();
		// Removing the same method groups stops a removed desktop from reacting; each enable adds
		// them again.
		ConstructionContext.StateUpdated_Town -= OnUpdate_Town;
		ConstructionContext.StateUpdated_AvailableResources -= OnUpdate_AvailableResources;
		ConstructionContext.StateUpdated_LogisticsTent -= OnUpdate_LogisticsTent;
	}
	
	/// <summary>
	/// A resource change only refreshes a window that is already open and never opens it.
	/// </summary>
	private void OnUpdate_AvailableResources(object sender, EventArgs eventArgs)
	{
		if (_townWindow.Visible)
			_townWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
	}
	
	private void OnUpdate_Town(object sender, EventArgs eventArgs)
	{
		// Null town data does not close the window here; it just skips opening it.
		if (ConstructionContext.State.TownDisplayData != null)
		{
			if (_townWindow.Visible == false)
				_townWindow.Show(this);
		}
		
		// The visibility check covers both a window shown just above and one that was already
		// open.
		if (_townWindow.Visible)
			_townWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
	}
	
	private void OnUpdate_LogisticsTent(object sender, EventArgs eventArgs)
	{
		if (_townWindow.Visible)
			_townWindow?.SetState(ConstructionContext.State.AvailableResources, ConstructionContext.State.TownDisplayData, ConstructionContext.State.LogisticsTentId);
	}
}
