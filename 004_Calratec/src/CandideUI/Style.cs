/*
 * Settable property bag for an element's look and layout: a sprite, horizontal and vertical
 * alignment, offset, size and proportion type.
 */
using Calratec.Input;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.CandideUI
{
	public class Style
	{
		public Sprite Sprite { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public Vector2 Offset { get; set; }
		public Vector2 Size { get; set; }
		public ProportionType ProportionType { get; set; }
	}
}
