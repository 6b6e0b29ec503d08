/*
 * Builds the loading screen's widget tree: a full-window panel with a logo at the bottom, a
 * two-column credits grid above it, and the loading scene's shared labels and exit button.
 * Initialize hooks resolution changes so the tree is rebuilt whenever the desktop resolution
 * changes, and LoadingScreen calls ShowUi when the scene activates.
 */
using Calratec.CandideUI;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.Input;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CandideUI.Components.Buttons;

namespace Calratec.Scenes.LoadingScreen
{
	public static class LoadingScreenUi
	{
		public static void Initialize(CandideDesktop desktop)
		{
			desktop.ResolutionChangedHandle = DesktopOnResolutionChanged;
		}

		private static void DesktopOnResolutionChanged(CandideDesktop desktop)
		{
			ShowUi(desktop);
		}

		public static void ShowUi(CandideDesktop desktop)
		{
			// The desktop is cleared first, so repeated calls replace the UI instead of stacking
			// windows.
			desktop.ClearChildren();
			CandideWindow loadingWindow = new(WindowGraphics.None)
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch
			};
			CandidePanel panel = new()
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
			};
			panel.AddChild(new CandideImage()
			{
				SpriteSheet = Content.SpriteSheet("media/pictures/fmod"),
				Scale = new Vector2(0.2f),
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Center,
				Background = Color.Black,
				Margin =  new CandideThickness(0, 0, 0, 32),
			});
			// The grid's 168-pixel bottom margin places it above the logo, which sits 32 pixels
			// from the bottom.
			CandideGrid creditsGrid = new()
			{
				VerticalAlignment = VerticalAlignment.Bottom,
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin =  new CandideThickness(0, 0, 0, 168),
			};
			// The 64-pixel right margin here and the 64-pixel left margin on the second image
			// leave a 128-pixel gap between the columns.
			creditsGrid.AddChild(new CandideImage()
			{
				SpriteSheet = Content.SpriteSheet("media/pictures/vallazo"),
				Scale = new Vector2(0.5f),
				GridColumn = 0,
				Background = Color.Black,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new CandideThickness(0, 0, 64, 0)
			});
			creditsGrid.AddChild(new CandideImage()
			{
				SpriteSheet = Content.SpriteSheet("media/pictures/brinolor"),
				Scale = new Vector2(0.3f),
				GridColumn = 1,
				Background = Color.Black,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center,
				Margin = new CandideThickness(64, 0, 0, 0)
			});
			panel.AddChild(creditsGrid);
			// The same static instances are added on every rebuild, so text, colour and visibility
			// set by LoadingScreen carry over.
			panel.AddChild(LoadingScreen.LoadingLabel);
			panel.AddChild(LoadingScreen.LoadingDebugLabel);
			panel.AddChild(LoadingScreen.ExitButton);
			loadingWindow.SetChild(panel);
			loadingWindow.Show(desktop);
		}
	}
}
