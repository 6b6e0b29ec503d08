/*
 * Axes along which dragging is allowed: none, one axis, or both.
 */
using Calratec.Input;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI
{
	public enum DragDirection
	{
		None,
		Vertical,
		Horizontal,
		Both,
	}
}
