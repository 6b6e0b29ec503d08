using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI
{
	/// <summary>
	/// Holds the value of the horizontal alignment.
	/// </summary>
	public enum HorizontalAlignment
	{
		/// <summary>
		/// Alignment to the left.
		/// </summary>
		Left,

		/// <summary>
		/// Alignment to the center;
		/// </summary>
		Center,

		/// <summary>
		/// Alignment to the right;
		/// </summary>
		Right,

		/// <summary>
		/// Streched horizontally over the parent.
		/// </summary>
		Stretch
	}
}
