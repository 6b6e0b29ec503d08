/*
 * Stretches a black panel across its parent and holds one wrapped, centred text label; the middle
 * column layers it over its content.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.JobUiNew.UserControls;

public class MiddleEmptyUserControl : CandidePanel
{
	public MiddleEmptyUserControl()
	{
		VerticalAlignment = VerticalAlignment.Stretch;
		HorizontalAlignment = HorizontalAlignment.Stretch;
		Background = Color.Black;

		AddChild(new CandideTextLabel
		{
			Wrap = true,
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
		}, false);
	}
}
