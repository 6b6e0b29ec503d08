/*
 * Provides the base for movable, closable UI windows. Show makes a window visible, adds it to a
 * desktop, places it and raises Showed. Close raises a cancellable Closing; unless that is
 * cancelled, it removes the window, hides it and raises Closed. Drawing picks one of three looks
 * from Graphics before drawing the child. Draggable windows are clamped inside their parent or
 * desktop on every Update, and named windows read and write saved parameters through
 * MouseSettingsId.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Calratec.Input;
using Calratec.UserSettings;
using Shared.Analytics;

namespace Calratec.CandideUI.Containers;

public class CandideWindow : CandideUiContainerSingleItem
{
	public static readonly SpriteSheet WindowSpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/window_tiles", 6, 6);

	public static readonly SpriteSheet WindowMovableSpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/window_tiles", 6, 6);

	public static readonly SpriteSheet WindowDarkSpriteSheet = Content.SpriteSheet("media/interface/ui_parts/window_dark_tiles", 6, 6);

	public static readonly SpriteSheet WindowDarkMovableSpriteSheet = Content.SpriteSheet("media/interface/ui_parts/window_dark_tiles_draggable", 6, 6);

	public static readonly SpriteSheet WindowOuterBorder = Content.SpriteSheet("media/interface/new_ui_parts/window_border", 6, 6);

	public static readonly SpriteSheet WindowBorder = Content.SpriteSheet("media/interface/new_ui_parts/tileable_leather_background", 16, 16);

	public static readonly SpriteSheet WindowBg = Content.SpriteSheet("media/interface/new_ui_parts/tileable_leather_background_centre", 16, 16);

	public readonly WindowGraphics Graphics;

	public string MouseSettingsId;

	public bool UserHasMovedWindowPosition;

	public const int TileSize = 6;

	public static readonly CandideThickness DefaultWindowPadding = new CandideThickness(12);

	/// <summary>
	/// While this is set, InternalDraw draws nothing; Update clears it at its end.
	/// </summary>
	public bool SkipFirstVisibleFrame;

	public override bool IsDraggable
	{
		get
		{
			if (base.IsDraggable)
			{
				// Needs both the base flag and a drag direction other than None.
				return DragDirection != DragDirection.None;
			}
			return false;
		}
	}

	public event EventHandler<CancellableEventArgs> Closing;

	public event EventHandler Showed;

	public event EventHandler Closed;

	public CandideWindow(WindowGraphics graphics)
	{
		Graphics = graphics;
		// Windows without graphics get no default padding, so the child can reach the edges.
		if (Graphics != WindowGraphics.None)
		{
			Padding = DefaultWindowPadding;
		}
		// Windows start hidden until Show.
		Visible = false;
	}

	public CandideWindow()
		: this(WindowGraphics.Standard)
	{
		// Only this constructor caps the height, so windows built with explicit graphics get no
		// 540 limit here.
		MaxHeight = 540;
	}

	public bool GetUserSettingsParameter(string parameter, out string value)
	{
		// Succeeds only when the window has a settings id, that id has saved settings, and the
		// parameter is among them. Otherwise value is null.
		if (MouseSettingsId != null && GameUserSettings.MouseUiAutoSettings.WindowSettings.TryGetValue(MouseSettingsId, out var windowSettings) && windowSettings.SavedParameters.TryGetValue(parameter, out value))
		{
			return true;
		}
		value = null;
		return false;
	}

	public void SetUserSettingsParameter(string parameter, string value)
	{
		if (string.IsNullOrEmpty(MouseSettingsId))
		{
			WarningHelper.Warning("Tried setting user settings parameters " + parameter + " but the window does not have a defined MouseSettingsId property");
		}
		else if (GameUserSettings.MouseUiAutoSettings.WindowSettings.TryGetValue(MouseSettingsId, out var _))
		{
			GameUserSettings.MouseUiAutoSettings.WindowSettings[MouseSettingsId].SavedParameters[parameter] = value;
		}
	}

	public override bool OnMouseDragStart()
	{
		if (!base.OnMouseDragStart())
		{
			return false;
		}
		// The window is marked as moved only when the base accepts the drag.
		UserHasMovedWindowPosition = true;
		return true;
	}

	public override void OnMouseDragEnd()
	{
		base.OnMouseDragEnd();
	}

	protected override void InternalDraw(UiRenderContext context)
	{
		if (SkipFirstVisibleFrame)
		{
			return;
		}
		switch (Graphics)
		{
		case WindowGraphics.Standard:
			DrawLeatherBackground(context, BorderBounds);
			Child?.Draw(context);
			break;
		case WindowGraphics.Dark:
			context.DrawSprite9Box(BorderBounds.Width, BorderBounds.Height, IsDraggable ? WindowDarkMovableSpriteSheet : WindowDarkSpriteSheet, new Vector2(BorderBounds.X, BorderBounds.Y));
			Child?.Draw(context);
			break;
		case WindowGraphics.None:
			Child?.Draw(context);
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	public static void DrawLeatherBackground(UiRenderContext context, Rectangle borderBounds)
	{
		Vector2 scale = Vector2.One;
		// Layers are drawn from the inside out, each over the one before. First comes a tiled
		// centre fill inset 32 scaled pixels from each side, then a WindowBg frame inset 16, then
		// the WindowBorder frame at the full bounds, and last the outer 9-box border.
		context.DrawSpriteAllRepeating(WindowBg, new Rectangle(16, 16, 48, 48), new Vector2(borderBounds.X + 32 * CandideUiSystem.Scale, borderBounds.Y + 32 * CandideUiSystem.Scale), scale, borderBounds.Width - 16 * CandideUiSystem.Scale * 4, borderBounds.Height - 16 * CandideUiSystem.Scale * 4);
		DrawBox(WindowBg, borderBounds.Width - 16 * CandideUiSystem.Scale * 2, borderBounds.Height - 16 * CandideUiSystem.Scale * 2, borderBounds.X + 16 * CandideUiSystem.Scale, borderBounds.Y + 16 * CandideUiSystem.Scale, 3, 16, context, scale);
		DrawBox(WindowBorder, borderBounds.Width, borderBounds.Height, borderBounds.X, borderBounds.Y, 5, 16, context, scale);
		context.DrawSprite9Box(borderBounds.Width, borderBounds.Height, WindowOuterBorder, new Vector2(borderBounds.X, borderBounds.Y), scale);
	}

	public static void DrawBox(SpriteSheet sheet, int width, int height, int x, int y, int middleTileAmount, int tileSize, UiRenderContext context, Vector2 scale)
	{
		// The sheet is read as a square of middleTileAmount plus 2 tiles. Corners sit at 0 and at
		// tileSize*(middleTileAmount+1), and edge strips of middleTileAmount tiles repeat across
		// the gap. With tileSize 16, middleTileAmount 3, scale 2 and width 200, each corner covers
		// 32 screen pixels and the top strip, from source x 16 to 64, fills 136.
		int edgeWidth = width - tileSize * CandideUiSystem.Scale * 2;
		int edgeHeight = height - tileSize * CandideUiSystem.Scale * 2;
		context.DrawSprite(sheet, new Rectangle(0, 0, tileSize, tileSize), new Vector2(x, y), scale);
		context.DrawSpriteHorizontalRepeating(sheet, new Rectangle(tileSize, 0, tileSize * middleTileAmount, tileSize), new Vector2(x + tileSize * CandideUiSystem.Scale, y), scale, edgeWidth);
		context.DrawSprite(sheet, new Rectangle(tileSize * (middleTileAmount + 1), 0, tileSize, tileSize), new Vector2(x + tileSize * CandideUiSystem.Scale + edgeWidth, y), scale);
		context.DrawSpriteVerticalRepeating(sheet, new Rectangle(0, tileSize, tileSize, tileSize * middleTileAmount), new Vector2(x, y + tileSize * CandideUiSystem.Scale), scale, edgeHeight);
		context.DrawSpriteVerticalRepeating(sheet, new Rectangle(tileSize * (middleTileAmount + 1), tileSize, tileSize, tileSize * middleTileAmount), new Vector2(x + edgeWidth + tileSize * CandideUiSystem.Scale, y + tileSize * CandideUiSystem.Scale), scale, edgeHeight);
		context.DrawSprite(sheet, new Rectangle(0, tileSize * (middleTileAmount + 1), tileSize, tileSize), new Vector2(x, y + height - tileSize * CandideUiSystem.Scale), scale);
		context.DrawSpriteHorizontalRepeating(sheet, new Rectangle(tileSize, tileSize * (middleTileAmount + 1), tileSize * middleTileAmount, tileSize), new Vector2(x + tileSize * CandideUiSystem.Scale, y + height - tileSize * CandideUiSystem.Scale), scale, edgeWidth);
		context.DrawSprite(sheet, new Rectangle(tileSize * (middleTileAmount + 1), tileSize * (middleTileAmount + 1), tileSize, tileSize), new Vector2(x + edgeWidth + tileSize * CandideUiSystem.Scale, y + height - tileSize * CandideUiSystem.Scale), scale);
	}

	/// <summary>
	/// Hooks for subclasses, run after Show and after a completed Close.
	/// </summary>
	protected virtual void OnWindowShown()
	{
	}

	protected virtual void OnWindowClosed()
	{
	}

	public void Show(CandideDesktop desktop, int? x = null, int? y = null)
	{
		Visible = true;
		desktop.AddWindow(this);
		if (x.HasValue)
		{
			Left = x.Value;
		}
		if (y.HasValue)
		{
			Top = y.Value;
		}
		// OnWindowShown and Showed run last, after the window is visible, added and placed.
		OnWindowShown();
		Showed?.Invoke(this, EventArgs.Empty);
	}

	public void ShowAndSkipFirstVisibleFrame(CandideDesktop desktop)
	{
		Show(desktop);
		// This is set after Show returns, so Showed handlers still see it clear; it lasts until
		// the end of the next Update.
		SkipFirstVisibleFrame = true;
	}

	public void Close()
	{
		// Acts only if the window is visible or still attached, so closing an already closed
		// window does nothing.
		if (Visible || Desktop != null)
		{
			if (Desktop == null)
			{
				// A visible window with no desktop is reported along with input and display state,
				// and closing still goes on.
				AnalyticsManager.TrackError($"Desktop was set to Null but window was set as Visible.\r\nType is {base.GetType().Name}\r\nAlt Down {InputManager.Down(Keys.LeftAlt)}\r\nEnter down {InputManager.Down(Keys.Enter)}\r\nDisplay settings display mode {GameUserSettings.DisplayUserSettings.DisplayMode}\r\nGraphics device display mode {Globals.GraphicsDevice.DisplayMode}\r\nCurrent mode manager {Globals.Game.ModeManager.GetType().Name}");
			}
			CancellableEventArgs cancellableEventArgs = new CancellableEventArgs();
			this.Closing?.Invoke(this, cancellableEventArgs);
			// Any Closing handler can set Cancel to keep the window open, in which case nothing is
			// removed or hidden.
			if (!cancellableEventArgs.Cancel)
			{
				Desktop?.RemoveWindow(this);
				Desktop = null;
				Visible = false;
				OnWindowClosed();
				this.Closed?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public override void Update(GameTime gameTime)
	{
		if (Desktop != null && IsDraggable)
		{
			float left = Left;
			float top = Top;
			// Clamps the window into its parent's bounds, or the desktop's for a top-level window:
			// an area 800 wide, a window 300 wide and Left 600 give Left 500.
			Rectangle area = Parent?.Bounds ?? Desktop.Bounds;
			if (left < 0f)
			{
				left = 0f;
			}
			if (LayoutBounds.Width + left > area.Width)
			{
				left = area.Width - Bounds.Width;
			}
			if (top < 0f)
			{
				top = 0f;
			}
			if (LayoutBounds.Height + top > area.Height)
			{
				top = area.Height - Bounds.Height;
			}
			Left = (int)Math.Round(left);
			Top = (int)Math.Round(top);
		}
		base.Update(gameTime);
		if (SkipFirstVisibleFrame)
		{
			SkipFirstVisibleFrame = false;
		}
	}

	public void SendToBack()
	{
		if (Desktop != null)
		{
			Desktop.SendToBack(this);
		}
	}

	protected override bool RequestFocus(CandideUiElement child)
	{
		// Nested windows defer to the normal focus chain. A top-level window asks its desktop for
		// focus, and gets false when it has no desktop.
		if (Parent != null)
		{
			return base.RequestFocus(child);
		}
		return Desktop?.RequestDesktopFocus(this) ?? false;
	}
}
