using System;

namespace Calratec.CandideUI
{
	/// <summary>
	/// Represents state of a component.
	/// NGUI-like.
	/// </summary>
	[Flags]
	public enum UiComponentState
	{
		/// <summary>
		/// Normal is zero, so HasFlag(Normal) is always true. Test it with equality instead.
		/// </summary>
		Normal = 0,
		Disabled = 1 << 0,
		Hovered = 1 << 1,
		Pressed = 1 << 2,
	}
}
