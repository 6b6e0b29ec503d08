/*
 * Shows an arrow icon that flips to the opposite arrow each time it is clicked. Which arrow means
 * "on" comes from ArrowOnDirection, and the icon shown depends on both that direction and
 * TurnedOn. Setting either property refreshes the icon, and changing TurnedOn also fires the
 * matching on or off callback. All instances share the four arrow icons, which are loaded once.
 * Update sets the pressed and hover visual flags.
 */
namespace Calratec.CandideUI.Components.Buttons;

using DorleZa.Shared.Graphics;
using Calratec.Database;
using Calratec.Input;
using Microsoft.Xna.Framework;

public class ArrowToggleButton : CandideIcon
{
	private bool _turnedOn = true;
	private ArrowOnDirection _arrowOnDirection = ArrowOnDirection.Up;

	public ArrowOnDirection ArrowOnDirection
	{
		get => _arrowOnDirection;
		set
		{
			if (value == _arrowOnDirection) return;
			_arrowOnDirection = value;
			OnIconChanged();
		}
	}

	public bool TurnedOn
	{
		get => _turnedOn;
		set
		{
			// Assigning the current value returns early, so callbacks and icon refreshes never
			// fire for a non-change.
			if (value == _turnedOn) return;
			_turnedOn = value;
			OnIconChanged();
			// The icon is refreshed before the callback runs, so handlers already see the new
			// arrow.
			if (_turnedOn) OnTurnedOnAction?.Invoke();
			else OnTurnedOffAction?.Invoke();
		}
	}

	private void OnIconChanged()
	{
		// The "on" state shows the configured direction's own arrow and the "off" state shows its
		// opposite; for example, Up shows the up icon when on and the down icon when off.
		IconData = ArrowOnDirection switch
		{
			ArrowOnDirection.Left => _turnedOn ? _leftIcon : _rightIcon,
			ArrowOnDirection.Right => _turnedOn ? _rightIcon : _leftIcon,
			ArrowOnDirection.Up => _turnedOn ? _upIcon : _downIcon,
			ArrowOnDirection.Down => _turnedOn ? _downIcon : _upIcon,
			_ => throw new ArgumentOutOfRangeException(),
		};
	}

	private static bool _iconsInitialized;
	private static IconData _upIcon;
	private static IconData _downIcon;
	private static IconData _leftIcon;
	private static IconData _rightIcon;

	public Action OnTurnedOnAction;
	public Action OnTurnedOffAction;

	public ArrowToggleButton() : base(IconFlag.Shadow)
	{
		Clicked += (sender, args) => { TurnedOn = !TurnedOn; };
		// The first instance constructed loads the shared static icons; later instances reuse
		// them.
		if (!_iconsInitialized)
		{
			_iconsInitialized = true;
			_upIcon = IconDataBase.GetIconOrMissing("arrow:up");
			_downIcon = IconDataBase.GetIconOrMissing("arrow:down");
			_leftIcon = IconDataBase.GetIconOrMissing("arrow:left");
			_rightIcon = IconDataBase.GetIconOrMissing("arrow:right");
		}

		// Sets the initial icon from the defaults (on, Up), so a new button shows the up arrow.
		OnIconChanged();
	}

	public override void Update(GameTime gameTime)
	{
		// The Button flag gives the pressed look while the button is focused, or while it is
		// hovered with the primary key held and nothing is being dragged.
		if (IsFocused || (IsHovered && Keybinds.UiPrimary.Held() && CandideExtendedInteractionsHandler.DraggedContent == null)) IconFlags |= IconFlag.Button;
		else IconFlags &= ~IconFlag.Button;

		if (IsHovered) IconFlags |= IconFlag.Tinted;
		else IconFlags &= ~IconFlag.Tinted;
	}
}
