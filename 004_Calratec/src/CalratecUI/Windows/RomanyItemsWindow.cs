/*
 * Wraps a RomanyItemsControl and calls its OnShow on every show. Controller Up that the window
 * itself does not handle hands focus back to the visible owning window.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.UserControls;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.Windows;

public class RomanyItemsWindow : CandideWindow
{
	private readonly CandideWindow _owningParentWindow;
	private readonly RomanyItemsControl _control;

	public RomanyItemsWindow(CandideWindow owningParentWindow)
	{
		_owningParentWindow = owningParentWindow;
		_control = new RomanyItemsControl();
		SetChild(_control);
	}
	
	public override bool OnControllerNavigation(ControllerNavigation navigation)
	{
		if (base.OnControllerNavigation(navigation))
			return true;

		if (navigation == ControllerNavigation.Up && _owningParentWindow.Visible && _owningParentWindow.RequestFocus())
			return true;

		return false;
	}
	
	protected override void OnWindowShown()
	{
		_control.OnShow();
	}
}
