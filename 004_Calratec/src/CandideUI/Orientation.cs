using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calratec.CandideUI
{
	/// <summary> Holds the value of the orientation. </summary>
	public enum Orientation
	{
		/// <summary>
		/// Horizontal is 0, so an unset Orientation is horizontal.
		/// </summary>
		Horizontal,
		Vertical
	}
}
