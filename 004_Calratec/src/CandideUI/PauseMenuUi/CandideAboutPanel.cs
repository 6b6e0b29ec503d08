/*
 * Builds a fixed, scrollable about-and-credits panel, all in the constructor. A vertical stack
 * panel gets, in order, a title, a version line, two images, a credits list and two library credit
 * blocks. The stack panel is then wrapped in a vertical scroll viewer, which becomes this
 * container's single child. Nothing in the class changes the content after construction, so the
 * version text is computed once, when the panel is built. The order of the AddChild calls is the
 * on-screen top-to-bottom order.
 */
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Components;
using static DorleZa.Shared.Content;
using Shared.Text;
using ObteRa;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.PauseMenuUi;

/// <summary>
/// A single-item container whose only child is the scroll viewer, so content taller than the panel
/// is scrolled rather than cut off.
/// </summary>
public class CandideAboutPanel : CandideUiContainerSingleItem
{
	/// <summary>
	/// Stretches horizontally so the inner stack panel gets the full width, which the stretched,
	/// centre-aligned labels need in order to appear centred.
	/// </summary>
	private readonly CandideVerticalScrollViewer _scrollViewer = new CandideVerticalScrollViewer
	{
		HorizontalAlignment = HorizontalAlignment.Stretch,
	};

	public CandideAboutPanel()
	{
		var panel = new CandideVerticalStackPanel
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Padding             = new CandideThickness(9),
		};
		// Lets a controller move focus through the stacked children with the default navigation,
		// so the list can be browsed without a mouse.
		panel.ControllerUseDefaultNavigation = true;

		// Keeps the panel at least 200 pixels tall even when the hosting layout would give it
		// less.
		this.MinHeight = 200;

		// The title is a localized string looked up by id, while the next label sets literal text
		// directly.
		panel.AddChild(new CandideTextLabel
		{
			StringId                           = "Settings_ROMESTEAD",
			TextAlign                          = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment                = HorizontalAlignment.Stretch,
			TextStyle                          = CandideTextStyle.Title,
			Margin                             = new CandideThickness(0, 8),
		});

		panel.AddChild(new CandideTextLabel
		{
			Text                = "EA",
			TextAlign           = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
		});

		// Inserts the running version into a localized format string; because this runs once, a
		// panel that is kept alive keeps the text it was built with.
		panel.AddChild(new CandideTextLabel
		{
			Text                = StringDefinitions.GetFormatString("Settings_ClientVersion", GameplayGlobals.Version.ToString()),
			TextAlign           = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
		});

		// The two images use different scales (0.5 here, 0.2 next), so their on-screen size
		// depends on both the scale and the source sprite size; both are centred with a 12-pixel
		// margin.
		panel.AddChild(new CandideImage
		{
			SpriteSheet         = Content.SpriteSheet("media/pictures/vallazo"),
			Scale               = new Vector2(0.5f),
			Margin              = new CandideThickness(12, 12),
			HorizontalAlignment = HorizontalAlignment.Center,
		});

		panel.AddChild(new CandideImage
		{
			SpriteSheet         = Content.SpriteSheet("media/pictures/brinolor"),
			Scale               = new Vector2(0.2f),
			Margin              = new CandideThickness(12, 12),
			HorizontalAlignment = HorizontalAlignment.Center,
		});
		// Separators with 12 pixels of vertical padding bracket the credits list.
		panel.AddChild(new CandideHorizontalSeparator()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Padding             = new CandideThickness(0, 12)
		});

		// Local helper that appends one centred credit line. A heading gets the outlined title
		// style with 12 pixels above and 3 below; any other line gets the main outline style with
		// 6 below. For example, a heading followed by two names gives gaps of 12 and 3 around the
		// heading, then 6 after each name.
		void AddCreditLine(string text, bool isTitle = false)
		{
			panel.AddChild(new TranslationCenteredTextLayout()
			{
				Text = text,
				TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				TextStyle    = isTitle ? CandideTextStyle.TitleOutline : CandideTextStyle.MainOutline,
				Margin = isTitle ? new CandideThickness(0, 12, 0, 3) : new CandideThickness(0, 0, 0, 6),
			});
		};

		// Headings pass true and names pass false; the call order is the display order.
		AddCreditLine("PROGRAMMERS", true);
		AddCreditLine("Jordan Hale", false);
		AddCreditLine("Nils Ekvall", false);
		AddCreditLine("Oliver \"Ollie\" Lindgren", false);
		AddCreditLine("Helena \"Lena\" Marsh", false);
		AddCreditLine("ARTISTS", true);
		AddCreditLine("Ryan Fletcher", false);
		AddCreditLine("Owen Pritchard", false);
		AddCreditLine("SOUND EFFECTS", true);
		AddCreditLine("Henrik Dahl", false);
		AddCreditLine("MUSIC", true);
		AddCreditLine("Emil \"Skylark\" Norberg", false);
		AddCreditLine("WRITING", true);
		AddCreditLine("Peter K Ashdown", false);
		AddCreditLine("VOICE ACTORS", true);
		AddCreditLine("Maren Whitfield", false);
		AddCreditLine("GRAPHICS OPTIMIZATIONS PROGRAMMER", true);
		AddCreditLine("Tomas Brenner", false);
		AddCreditLine("ADDITIONAL ART", true);
		AddCreditLine("Lucas Engström", false);
		AddCreditLine("Marek \"pixelfox\" Kowalczyk", false);
		AddCreditLine("Stefan \"tilecraft\" Hoffbauer", false);
		AddCreditLine("Ben Carver", false);
		AddCreditLine("BLUE HERON PUBLISHING", true);
		AddCreditLine("Gustav Lindqvist", false);
		AddCreditLine("Aaron Feld", false);
		AddCreditLine("Karl Wennberg", false);
		AddCreditLine("Adrian Nowicki", false);
		AddCreditLine("ROMESTEAD DISCORD MODERATORS", true);
		AddCreditLine("\"Moonpebble\"", false);
		AddCreditLine("\"Quillfeather\"", false);
		AddCreditLine("\"Ninetails\"", false);
		AddCreditLine("\"Copperkettle\"", false);
		// An empty string still adds a line, and its 6-pixel bottom margin still applies, so it
		// works as a spacer between groups.
		AddCreditLine("", false);
		AddCreditLine("...and huge thanks to all playtesters!", false);
		AddCreditLine("", false);
		AddCreditLine("Maple Grove Games", true);
		AddCreditLine("Chen, Haoran", false);
		AddCreditLine("Zhou, Mingze", false);
		AddCreditLine("", false);
		AddCreditLine("Lin, Shuyi", false);
		AddCreditLine("Wu, Xinyue", false);
		AddCreditLine("", false);
		AddCreditLine("Grace Sun", false);
		AddCreditLine("Nina Qiao", false);
		AddCreditLine("Kip", false);
		AddCreditLine("Danielwei", false);
		AddCreditLine("Pebble", false);
		AddCreditLine("", false);
		AddCreditLine("Fang Haoyu", false);
		AddCreditLine("Luo Siqi", false);
		AddCreditLine("Victor Hu", false);
		AddCreditLine("Deng Wenbo", false);
		AddCreditLine("Cao Ruolan", false);
		AddCreditLine("Peng Xiaoyu", false);
		AddCreditLine("", false);
		AddCreditLine("K2 Song", false);
		AddCreditLine("DaShan", false);
		AddCreditLine("BoWen Ma", false);
		AddCreditLine("Guo Lei", false);
		AddCreditLine("AnLu", false);
		AddCreditLine("", false);
		AddCreditLine("Grant. Ho", false);
		AddCreditLine("Oscar Yang", false);
		AddCreditLine("", false);

		panel.AddChild(new CandideHorizontalSeparator()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Padding             = new CandideThickness(0, 12)
		});

		// Each library credit image sits on a black background with 12 pixels of padding, so the
		// image appears on a dark plate whatever the panel's background is.
		panel.AddChild(new CandideImage
		{
			SpriteSheet         = Content.SpriteSheet("media/pictures/fmod"),
			Scale               = new Vector2(0.2f),
			Background          = Color.Black,
			Margin              = new CandideThickness(12, 12),
			Padding             = new CandideThickness(12, 12),
			HorizontalAlignment = HorizontalAlignment.Center,
		});

		// Wrapping keeps the long localized notice inside the panel width, centred under its
		// image.
		panel.AddChild(new CandideTextLabel
		{
			StringId            = "Settings_About_Fmod",
			Wrap                = true,
			TextAlign           = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Center,
		});

		panel.AddChild(new CandideHorizontalSeparator()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Padding             = new CandideThickness(0, 12)
		});

		panel.AddChild(new CandideImage
		{
			SpriteSheet         = Content.SpriteSheet("media/pictures/yarnspinner"),
			Scale               = new Vector2(0.2f),
			Background          = Color.Black,
			Margin              = new CandideThickness(12, 12),
			Padding             = new CandideThickness(12, 12),
			HorizontalAlignment = HorizontalAlignment.Center,
		});

		// The 40-pixel bottom margin leaves room after the last item, so it can be scrolled fully
		// clear of the bottom edge.
		panel.AddChild(new CandideTextLabel
		{
			StringId            = "Settings_About_YarnSpinner",
			Wrap                = true,
			Margin              = new CandideThickness(0, 0, 0, 40),
			TextAlign           = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Center,
		});
		// The stack panel goes into the scroll viewer, and the viewer into this container, only
		// after all children have been added.
		_scrollViewer.SetChild(panel);
		this.SetChild(_scrollViewer);
	}
}
