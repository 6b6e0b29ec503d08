using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI
{
	/// <summary> Holds the value of the vertical alignment. </summary>
	public enum VerticalAlignment
	{
		/// <summary>
		/// Top is 0, so a new Style aligns to the top.
		/// </summary>
		Top,
		Center,
		Bottom,
		Stretch
	}
}
