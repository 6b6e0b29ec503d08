/*
 * How a size is measured: auto, part, fill or pixels.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI
{
	public enum ProportionType
	{
		Auto,
		Part,
		Fill,
		Pixels,
	}
}
