/*
 * Scrolls a single child vertically by moving the child's Top up by the scroll position while the
 * viewer clips to its own bounds. Arrange decides whether scrolling is on, narrows the child to
 * make room for the bar, and sizes the frame and thumb that Draw paints. Wheel input, thumb
 * dragging, controller Up and Down, focus changes and ScrollIntoPosition all move the content
 * through MoveThumb. MoveThumb clamps the position between 0 and ScrollYMaximum. Thumb dragging
 * listens to the shared mouse input events, which are subscribed only while the viewer is on a
 * desktop.
 */
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using System;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.Containers;

public class CandideVerticalScrollViewer : CandideUiContainerSingleItem
{
	public Color VerticalScrollBackground = Color.Transparent;

	private static readonly SpriteSheet ScrollbarSheet = Content.SpriteSheet("media/interface/new_ui_parts/scroll_bar", 9, 18);

	public static readonly int ScrollbarWidth = 9;

	public static readonly int ScrollbarHeight = 54;

	private bool _verticalScrollingOn;

	public bool ShowVerticalScrollBar;

	private Rectangle _verticalScrollbarFrame;

	private Rectangle _verticalScrollbarThumb;

	/// <summary>
	/// Thumb travel in pixels, set by arrange. It is kept at least 1 because the drag math divides
	/// by it.
	/// </summary>
	private int _thumbMaximumY;

	public float ScrollStep = 15f;

	/// <summary>
	/// Mouse Y at the last drag step; null while no thumb drag is active.
	/// </summary>
	private float? _startBoundsPos;

	public bool NoAutoScrollOnFocus;

	private float _realScrollYPosition;

	private static float VerticalScrollbarWidth => (float)ScrollbarWidth * CandideUiSystem.Scale;

	internal float ThumbYPosition
	{
		get
		{
			int scrollYPosition = ScrollYPosition;
			int scrollYMaximum = ScrollYMaximum;
			float thumbYPosition = 0f;
			if (scrollYMaximum > 0)
			{
				// Maps content scroll onto thumb travel: scroll 100 of a 400 maximum with 200
				// pixels of travel puts the thumb 50 down.
				thumbYPosition = (float)(scrollYPosition * _thumbMaximumY) / scrollYMaximum;
			}
			return thumbYPosition;
		}
	}

	public CandideVerticalScrollViewer()
	{
		_verticalScrollingOn = true;
		ShowVerticalScrollBar = true;
		base.VerticalAlignment = VerticalAlignment.Stretch;
		base.HorizontalAlignment = HorizontalAlignment.Stretch;
		base.ClipToBounds = true;
	}

	public float RealScrollYPosition
	{
		get
		{
			if (Child == null)
			{
				return 0f;
			}
			return _realScrollYPosition;
		}
		set
		{
			if (Child != null)
			{
				_realScrollYPosition = value;
				// Scrolling is the child's negative offset. The float is kept so that small wheel
				// steps add up instead of being cut off by the int Top.
				Child.Top = (int)(0f - _realScrollYPosition);
			}
		}
	}

	public int ScrollYPosition
	{
		get
		{
			return (int)RealScrollYPosition;
		}
		set
		{
			RealScrollYPosition = value;
		}
	}

	public int ScrollYMaximum
	{
		get
		{
			if (Child == null)
			{
				return 0;
			}
			// How far the content is taller than the viewport. It is never negative, so a short
			// child gives 0 and no scrolling.
			int overflow = Child.Bounds.Height - ActualBounds.Height;
			if (overflow < 0)
			{
				overflow = 0;
			}
			return overflow;
		}
	}

	public override CandideDesktop Desktop
	{
		get
		{
			return base.Desktop;
		}
		internal set
		{
			// Handlers are moved on attach and detach, so the static input events hold only
			// viewers that are on a desktop, and never hold one twice.
			if (Desktop == value)
			{
				return;
			}
			if (Desktop != null)
			{
				MouseUiInputSystem.MousePressRelease -= MouseUiInputSystemOnMousePressRelease;
				MouseUiInputSystem.MousePressMove -= MouseUiInputSystemOnMousePressMove;
			}
			base.Desktop = value;
			if (Desktop != null)
			{
				MouseUiInputSystem.MousePressRelease += MouseUiInputSystemOnMousePressRelease;
				MouseUiInputSystem.MousePressMove += MouseUiInputSystemOnMousePressMove;
			}
		}
	}

	private void MouseUiInputSystemOnMousePressMove(object sender, Vector2 e)
	{
		if (_startBoundsPos.HasValue)
		{
			Vector2 mouseWindowPosition = MouseUiInputSystem.MouseWindowPosition;
			// Converts mouse movement into content movement by the scroll-to-travel ratio: a
			// 10-pixel drag with maximum 400 and travel 200 scrolls 20. The start is then reset to
			// the current Y, so each step adds only the new movement.
			float delta = (mouseWindowPosition.Y - _startBoundsPos.Value) * ScrollYMaximum / _thumbMaximumY;
			_startBoundsPos = mouseWindowPosition.Y;
			MoveThumb(delta);
		}
	}

	private void MouseUiInputSystemOnMousePressRelease(object sender, EventArgs e)
	{
		_startBoundsPos = null;
	}

	protected override void InternalDraw(UiRenderContext context)
	{
		CandideUiElement child = Child;
		if (child == null || !child.Visible)
		{
			return;
		}
		base.InternalDraw(context);
		float thumbYPosition = ThumbYPosition;
		if (_verticalScrollingOn && ShowVerticalScrollBar)
		{
			context.DrawRectangle(_verticalScrollbarFrame, VerticalScrollBackground);
			Rectangle verticalScrollbarThumb = _verticalScrollbarThumb;
			// The thumb is offset on a copy, so the arranged rectangle stays at the top of the
			// track.
			verticalScrollbarThumb.Y += (int)thumbYPosition;
			context.DrawSpriteVerticalBox(_verticalScrollbarThumb.Height, ScrollbarSheet, new Vector2(verticalScrollbarThumb.Left, verticalScrollbarThumb.Top), Vector2.One);
		}
	}

	public override void InternalArrange()
	{
		if (Child == null)
		{
			return;
		}
		Rectangle actualBounds = ActualBounds;
		Vector2 availableSize = actualBounds.Size.ToVector2();
		// The first measure at full width tells whether the content overflows. Only then is the
		// child measured again with the bar's width removed.
		Vector2 fullWidthSize = Child.Measure(availableSize);
		_verticalScrollingOn = fullWidthSize.Y > actualBounds.Height;
		if (_verticalScrollingOn)
		{
			float verticalScrollbarWidth = VerticalScrollbarWidth;
			if (_verticalScrollingOn && ShowVerticalScrollBar)
			{
				availableSize.X -= verticalScrollbarWidth;
				if (availableSize.X < 0f)
				{
					availableSize.X = 0f;
				}
			}
			Vector2 narrowedSize = Child.Measure(availableSize);
			int height = actualBounds.Height;
			_verticalScrollbarFrame = new Rectangle(actualBounds.Left + actualBounds.Width - (int)verticalScrollbarWidth, actualBounds.Top, (int)verticalScrollbarWidth, height);
			float contentHeight = narrowedSize.Y;
			// Zero height is raised to 1 so the thumb ratio below cannot divide by zero.
			if (contentHeight == 0f)
			{
				contentHeight = 1f;
			}
			// Thumb height is the viewport height squared over the content height, but never below
			// the scaled minimum: a 300 viewport over 900 of content gives 100.
			_verticalScrollbarThumb = new Rectangle(actualBounds.Left + actualBounds.Width - (int)verticalScrollbarWidth, actualBounds.Top, ScrollbarWidth * CandideUiSystem.Scale, (int)Math.Max(ScrollbarHeight * CandideUiSystem.Scale, (float)height * height / contentHeight));
			_thumbMaximumY = height - _verticalScrollbarThumb.Height;
			if (_thumbMaximumY == 0)
			{
				_thumbMaximumY = 1;
			}
			if (_verticalScrollingOn && ShowVerticalScrollBar)
			{
				// The child is arranged at its full content height, so it extends past the
				// viewport; clipping and the negative Top show the scrolled part of it.
				actualBounds.Height = (int)narrowedSize.Y;
			}
			else if (_verticalScrollingOn)
			{
				actualBounds.Height = (int)fullWidthSize.Y;
			}
			else
			{
				actualBounds.Height = (int)availableSize.Y;
			}
		}
		Child.Arrange(actualBounds);
		// If the content shrank, the old position may lie past the new maximum, so it is pulled
		// back.
		if (ScrollYPosition > ScrollYMaximum)
		{
			ScrollYPosition = ScrollYMaximum;
		}
	}

	protected override Vector2 InternalMeasure(Vector2 availableSize)
	{
		if (Child == null)
		{
			return Vector2.Zero;
		}
		Vector2 used = Child.Measure(availableSize);
		// Reports extra width for the bar so parents leave room for it, and no more height than
		// there is: the rest scrolls.
		bool scrolls = ShowVerticalScrollBar && used.Y > availableSize.Y;
		if (scrolls)
		{
			if (scrolls)
			{
				used.X += VerticalScrollbarWidth;
				used.Y = availableSize.Y;
			}
		}
		return used;
	}

	public override void OnMousePrimaryDown()
	{
		base.OnMousePrimaryDown();
		if (IsPositionOverScrollbar(MouseUiInputSystem.MouseWindowPosition))
		{
			_startBoundsPos = MouseUiInputSystem.MouseWindowPosition.Y;
		}
	}

	private bool IsPositionOverScrollbar(Vector2 globalPos)
	{
		if (!ShowVerticalScrollBar || !_verticalScrollingOn)
		{
			return false;
		}
		Vector2 pos = ToLocal(globalPos);
		Rectangle verticalScrollbarThumb = _verticalScrollbarThumb;
		verticalScrollbarThumb.Y += (int)ThumbYPosition;
		return verticalScrollbarThumb.Contains(pos);
	}

	public override void OnMouseScroll(float delta)
	{
		if (_verticalScrollingOn)
		{
			// The step is scaled by frame time and UI scale and runs opposite to the wheel delta.
			// Step 15, a 1/60 s frame, scale 2 and delta 120 scroll 60 toward the top.
			float distance = ScrollStep * (float)Globals.GameTime.ElapsedGameTime.TotalSeconds * CandideUiSystem.Scale;
			MoveThumb(distance * (0f - delta));
		}
	}

	private void MoveThumb(float delta)
	{
		float realScrollYPosition = RealScrollYPosition;
		int scrollYMaximum = ScrollYMaximum;
		float newPosition = delta + realScrollYPosition;
		if (newPosition < 0f)
		{
			newPosition = 0f;
		}
		if (newPosition > scrollYMaximum)
		{
			newPosition = scrollYMaximum;
		}
		RealScrollYPosition = newPosition;
	}

	public override bool OnControllerNavigation(ControllerNavigation navigation)
	{
		// Children get the navigation first, so the viewer only scrolls when nothing inside
		// handled it. Returning false at either end lets the parent carry on with the navigation.
		if (base.OnControllerNavigation(navigation))
		{
			return true;
		}
		switch (navigation)
		{
		case ControllerNavigation.Down:
			if (ScrollYPosition >= ScrollYMaximum)
			{
				return false;
			}
			// -120 is one wheel notch downward. It runs through OnMouseScroll, so the same
			// frame-time step applies.
			OnMouseScroll(-120f);
			return true;
		case ControllerNavigation.Up:
			if (ScrollYPosition <= 0)
			{
				return false;
			}
			OnMouseScroll(120f);
			return true;
		default:
			throw new ArgumentOutOfRangeException("navigation", navigation, null);
		case ControllerNavigation.Left:
		case ControllerNavigation.Right:
			return false;
		}
	}

	public override CandideUiElement GetFocusable()
	{
		CandideUiElement focusable = base.GetFocusable();
		if (focusable == null)
		{
			// With no focusable child, the viewer itself takes focus when it can scroll, so
			// controller Up and Down can still move the content.
			if (_verticalScrollingOn && !RejectsFocus)
			{
				return this;
			}
			return null;
		}
		if (NoAutoScrollOnFocus)
		{
			return focusable;
		}
		Rectangle actualBounds = ActualBounds;
		if (actualBounds.Height == 0)
		{
			return focusable;
		}
		Vector2 viewerPosition = CalculateScreenPosition();
		Vector2 focusablePosition = focusable.CalculateScreenPosition();
		float relativeY = focusablePosition.Y - viewerPosition.Y;
		// Scrolls down when the focusable's bottom plus a 9-pixel scaled margin passes the
		// viewport bottom: viewport 300, relative Y 280, height 40 and scale 1 scroll by 29.
		// Landing within the margin of the end then snaps to it.
		if (relativeY - actualBounds.Height + focusable.Bounds.Height + 9f * CandideUiSystem.Scale > 0f)
		{
			MoveThumb(relativeY - actualBounds.Height + focusable.Bounds.Height + 9f * CandideUiSystem.Scale);
			if ((float)ScrollYMaximum - ScrollYPosition < 9f * CandideUiSystem.Scale)
			{
				ScrollYPosition = ScrollYMaximum;
			}
		}
		else if (relativeY < 0f)
		{
			// When the focusable is above the top, this scrolls up by its offset plus its own
			// height: relative Y -20 and height 40 move by -60.
			MoveThumb(relativeY - focusable.Bounds.Height);
			if (ScrollYPosition < 9f * CandideUiSystem.Scale)
			{
				ScrollYPosition = 0;
			}
		}
		return focusable;
	}

	public void ScrollIntoPosition(RectangleF relativeBounds)
	{
		Rectangle actualBounds = ActualBounds;
		if (actualBounds.Height != 0)
		{
			// Bounds arrive in unscaled content coordinates. They are scaled and made relative to
			// the current scroll, then run through the same tests GetFocusable uses.
			RectangleF scaledBounds = relativeBounds * CandideUiSystem.Scale;
			float relativeY = scaledBounds.Top - ScrollYPosition;
			if (relativeY - actualBounds.Height + scaledBounds.Height + 9f * CandideUiSystem.Scale > 0f)
			{
				MoveThumb(relativeY - actualBounds.Height + scaledBounds.Height + 9f * CandideUiSystem.Scale);
				if ((float)ScrollYMaximum - ScrollYPosition < 9f * CandideUiSystem.Scale)
				{
					ScrollYPosition = ScrollYMaximum;
				}
			}
			else if (relativeY < 0f)
			{
				MoveThumb(relativeY - scaledBounds.Height);
				if (ScrollYPosition < 9f * CandideUiSystem.Scale)
				{
					ScrollYPosition = 0;
				}
			}
		}
	}
}
