/*
 * Stacks children in grid rows, one per child, in order.
 */
using Calratec.CandideUI.Components.Buttons;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Containers;

public class CandideVerticalStackPanel : CandideStackPanel
{
	public override Orientation Orientation => Orientation.Vertical;
}
