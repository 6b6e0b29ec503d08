using System;
using Calratec.CalratecUI;
using Calratec.Sound;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI;

/// <summary>
/// Base of every interface element. Sizes, margins, paddings and the *_Pixels offsets are in
/// interface pixels and are multiplied by CandideUiSystem.Scale at layout; Left and Top and all
/// bounds are in desktop pixels. Measure returns the size with margin and padding; Arrange places
/// the element in the rectangle its container gives it, by its alignment.
/// </summary>
public abstract class CandideUiElement
{
    private HorizontalAlignment _horizontalAlignment;
    private VerticalAlignment _verticalAlignment;
    private CandideThickness _margin;
    private CandideThickness _padding;
    private int? _width, _height, _minWidth, _maxWidth, _minHeight, _maxHeight;
    private int _left, _top;
    private int _leftPixels, _topPixels;
    private int _gridRow, _gridColumn, _gridRowSpan = 1, _gridColumnSpan = 1;
    private bool _visible = true;
    private CandideDesktop _desktop;
    private bool _isFocused;
    private bool _measureDirty = true;
    private Vector2 _lastAvailableSize;
    private Vector2 _lastMeasureSize;
    private Rectangle _containerBounds;
    private bool _transformDirty = true;
    private Transform _transform;
    private Vector2 _transformScale = Vector2.One;
    private Vector2 _transformOrigin;
    private float _rotation;

    public CandideUiElement Parent { get; internal set; }

    public string Tag { get; set; }

    public HorizontalAlignment HorizontalAlignment
    {
        get => _horizontalAlignment;
        set => SetLayoutValue(ref _horizontalAlignment, value);
    }

    public VerticalAlignment VerticalAlignment
    {
        get => _verticalAlignment;
        set => SetLayoutValue(ref _verticalAlignment, value);
    }

    public CandideThickness Margin
    {
        get => _margin;
        set => SetLayoutValue(ref _margin, value);
    }

    public CandideThickness Padding
    {
        get => _padding;
        set => SetLayoutValue(ref _padding, value);
    }

    /// <summary>
    /// Content width without the padding; null takes the measured width.
    /// </summary>
    public int? Width { get => _width; set => SetLayoutValue(ref _width, value); }
    public int? Height { get => _height; set => SetLayoutValue(ref _height, value); }
    public int? MinWidth { get => _minWidth; set => SetLayoutValue(ref _minWidth, value); }
    public int? MaxWidth { get => _maxWidth; set => SetLayoutValue(ref _maxWidth, value); }
    public int? MinHeight { get => _minHeight; set => SetLayoutValue(ref _minHeight, value); }
    public int? MaxHeight { get => _maxHeight; set => SetLayoutValue(ref _maxHeight, value); }

    /// <summary>
    /// Offset in desktop pixels from the aligned position; windows are dragged by it.
    /// </summary>
    public int Left { get => _left; set => SetArrangeValue(ref _left, value); }
    public int Top { get => _top; set => SetArrangeValue(ref _top, value); }

    /// <summary>
    /// Offset in interface pixels, added to Left and Top after scaling.
    /// </summary>
    public int Left_Pixels { get => _leftPixels; set => SetArrangeValue(ref _leftPixels, value); }
    public int Top_Pixels { get => _topPixels; set => SetArrangeValue(ref _topPixels, value); }

    public int GridRow { get => _gridRow; set => SetLayoutValue(ref _gridRow, value); }
    public int GridColumn { get => _gridColumn; set => SetLayoutValue(ref _gridColumn, value); }
    public int GridRowSpan { get => _gridRowSpan; set => SetLayoutValue(ref _gridRowSpan, value); }
    public int GridColumnSpan { get => _gridColumnSpan; set => SetLayoutValue(ref _gridColumnSpan, value); }

    public event EventHandler<bool> VisibilityChanged;

    public bool Visible
    {
        get => _visible;
        set
        {
            if (_visible == value)
                return;
            _visible = value;
            InvalidateMeasure();
            VisibilityChanged?.Invoke(this, value);
        }
    }

    public virtual bool Enabled { get; set; } = true;

    public float Opacity { get; set; } = 1f;

    /// <summary>
    /// Filled behind the element's border bounds; BackgroundAlpha, when set, replaces its alpha.
    /// </summary>
    public Color? Background { get; set; }
    public byte? BackgroundAlpha { get; set; }

    /// <summary>
    /// Drawing is cut to the border bounds.
    /// </summary>
    public bool ClipToBounds { get; set; }

    /// <summary>
    /// HUD elements are drawn but never hovered by the mouse.
    /// </summary>
    public bool IsHud { get; set; }

    public DragDirection DragDirection { get; set; } = DragDirection.None;
    public virtual bool IsDraggable => DragDirection != DragDirection.None;

    public bool AcceptsDoubleClick { get; set; }

    /// <summary>
    /// Set when the element wants to be moved to the front of its container on the next update.
    /// </summary>
    public bool RequestBringToFront { get; set; }

    #region Controller focus

    /// <summary>
    /// Keeps controller navigation inside this element; see GetControllerFocusContainerElement.
    /// </summary>
    public bool ControllerContainFocus { get; set; }

    /// <summary>
    /// With it, a navigation that no child handles moves to the nearest focusable child in that
    /// direction inside this element.
    /// </summary>
    public bool ControllerUseDefaultNavigation { get; set; } = true;

    public bool RejectsFocus { get; set; }

    /// <summary>
    /// Handlers for a navigation that reaches this element unhandled; they return whether it was
    /// handled.
    /// </summary>
    public Func<bool> OnControllerNavigatedLeft { get; set; }
    public Func<bool> OnControllerNavigatedRight { get; set; }
    public Func<bool> OnControllerNavigatedUp { get; set; }
    public Func<bool> OnControllerNavigatedDown { get; set; }

    public virtual bool Focusable => Visible && !RejectsFocus && GetFocusable() != null;

    public event EventHandler<bool> FocusChanged;

    /// <summary>
    /// Set by ControllerUiInputSystem on the element that holds the controller focus.
    /// </summary>
    public bool IsFocused
    {
        get => _isFocused;
        set
        {
            if (_isFocused == value)
                return;
            _isFocused = value;
            if (!value)
                OnLostControllerFocus();
            FocusChanged?.Invoke(this, value);
        }
    }

    protected virtual void OnLostControllerFocus()
    {
    }

    /// <summary>
    /// The element that takes the controller focus for this one; null when it takes none.
    /// </summary>
    public virtual CandideUiElement GetFocusable() => null;

    /// <summary>
    /// Asks the containers above to focus this element.
    /// </summary>
    public bool RequestFocus()
    {
        if (!Focusable)
            return false;
        if (Parent != null)
            return Parent.RequestFocus(this);
        return Desktop?.RequestDesktopFocus(this) ?? false;
    }

    /// <summary>
    /// A child asks to be focused; the request goes up to the root, which decides.
    /// </summary>
    protected virtual bool RequestFocus(CandideUiElement child)
    {
        if (Parent != null)
            return Parent.RequestFocus(this);
        return Desktop != null && Desktop != this && Desktop.RequestDesktopFocus(this);
    }

    /// <summary>
    /// Focuses the element that this one offers; used as a navigation handler between panels.
    /// </summary>
    public bool ControllerTryNavigateInto()
    {
        var focusable = GetFocusable() ?? GetClosestFocusableToElement(null);
        return focusable != null && focusable.RequestFocus();
    }

    public virtual bool OnControllerNavigation(ControllerNavigation navigation)
    {
        var handler = navigation switch
        {
            ControllerNavigation.Left => OnControllerNavigatedLeft,
            ControllerNavigation.Right => OnControllerNavigatedRight,
            ControllerNavigation.Up => OnControllerNavigatedUp,
            _ => OnControllerNavigatedDown,
        };
        if (handler != null && handler())
            return true;

        if (!ControllerUseDefaultNavigation)
            return false;
        var focused = ControllerUiInputSystem.FocusedElement;
        if (focused == null || focused == this)
            return false;
        var next = GetClosestFocusableToElementAngle(focused, navigation.ToVector2(),
            ControllerNavigationExtensions.MaxAngleDeviation);
        return next != null && next.RequestFocus();
    }

    public virtual bool OnControllerNextWindowNavigation(bool forward) => false;

    public virtual CandideUiElement GetControllerFocusContainerElement() => ControllerContainFocus ? this : null;

    public virtual CandideUiElement GetClosestFocusableToElement(CandideUiElement otherElement) => null;

    public virtual CandideUiElement GetClosestFocusableToElementAngle(CandideUiElement otherElement, Vector2 targetDir,
        float maxAngleDeviation) => null;

    #endregion

    #region Mouse and controller input

    public bool IsHovered { get; private set; }

    public event EventHandler MouseEntered;
    public event EventHandler MouseLeft;
    public event EventHandler MousePrimaryDown;
    public event EventHandler Clicked;

    /// <summary>
    /// Played on every full click; an empty or null name plays no sound.
    /// </summary>
    public string OnClickedSoundEvent { get; set; } = "";

    private void OnFullClick()
    {
        if (!string.IsNullOrEmpty(OnClickedSoundEvent))
            SoundPlayer.PlayEventOneShot(OnClickedSoundEvent);
        Clicked?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnMouseEnter()
    {
        IsHovered = true;
        MouseEntered?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnMouseLeave()
    {
        IsHovered = false;
        MouseLeft?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnMousePrimaryDown()
    {
        MousePrimaryDown?.Invoke(this, EventArgs.Empty);
    }

    public virtual void OnMouseSecondaryDown()
    {
    }

    public virtual void OnMouseFullClick()
    {
        OnFullClick();
    }

    public virtual void OnMouseDoubleClick()
    {
    }

    public virtual void OnMouseScroll(float delta)
    {
    }

    /// <summary>
    /// Returns whether a drag of this element starts.
    /// </summary>
    public virtual bool OnMouseDragStart() => IsDraggable;

    public virtual void OnMouseDragEnd()
    {
    }

    public virtual void OnControllerAPressed()
    {
    }

    public virtual void OnControllerAFullClick()
    {
        OnFullClick();
    }

    public virtual void OnControllerXPressed()
    {
    }

    public virtual void OnControllerYPressed(bool yWasHeld)
    {
    }

    public virtual void OnControllerPickupPartialDown()
    {
    }

    public virtual void OnControllerPickupPartialFullClick()
    {
    }

    /// <summary>
    /// Returns whether the close request was handled.
    /// </summary>
    public virtual bool OnUiClosePressed() => false;

    #endregion

    #region Mounting

    public event EventHandler Dismounted;

    /// <summary>
    /// Joining a desktop calls OnMount, leaving it calls OnDismount.
    /// </summary>
    public virtual CandideDesktop Desktop
    {
        get => _desktop;
        internal set
        {
            if (_desktop == value)
                return;
            var old = _desktop;
            _desktop = value;
            if (old != null)
            {
                OnDismount();
                Dismounted?.Invoke(this, EventArgs.Empty);
            }
            if (value != null)
                OnMount();
        }
    }

    protected virtual void OnMount()
    {
    }

    protected virtual void OnDismount()
    {
    }

    #endregion

    #region Layout

    /// <summary>
    /// The element's rectangle with its margin, as arranged.
    /// </summary>
    public Rectangle LayoutBounds { get; protected set; }

    /// <summary>
    /// The element's rectangle without the margin.
    /// </summary>
    public Rectangle Bounds => Shrink(LayoutBounds, Margin);

    public Rectangle BorderBounds => Bounds;

    /// <summary>
    /// The content area: the bounds without the padding.
    /// </summary>
    public Rectangle ActualBounds => Shrink(Bounds, Padding);

    /// <summary>
    /// The border bounds in the element's own space (Transform takes them to the screen).
    /// </summary>
    public virtual Rectangle InteractionBounds => new(Point.Zero, BorderBounds.Size);

    private static Rectangle Shrink(Rectangle rect, CandideThickness thickness)
    {
        int scale = CandideUiSystem.Scale;
        return new Rectangle(rect.X + thickness.Left * scale, rect.Y + thickness.Top * scale,
            rect.Width - (thickness.Left + thickness.Right) * scale,
            rect.Height - (thickness.Top + thickness.Bottom) * scale);
    }

    private void SetLayoutValue<T>(ref T field, T value)
    {
        if (Equals(field, value))
            return;
        field = value;
        InvalidateMeasure();
    }

    private void SetArrangeValue<T>(ref T field, T value)
    {
        if (Equals(field, value))
            return;
        field = value;
        InvalidateArrange();
    }

    public virtual void InvalidateMeasure()
    {
        _measureDirty = true;
        InvalidateArrange();
        Parent?.InvalidateMeasure();
    }

    public void InvalidateArrange()
    {
        (Parent == null ? Desktop : null)?.InvalidateLayout();
        Parent?.InvalidateArrange();
    }

    /// <summary>
    /// The size this element takes, margin and padding included, when given availableSize.
    /// Hidden elements take none.
    /// </summary>
    public Vector2 Measure(Vector2 availableSize)
    {
        if (!Visible)
            return Vector2.Zero;
        if (!_measureDirty && _lastAvailableSize == availableSize)
            return _lastMeasureSize;

        int scale = CandideUiSystem.Scale;
        var extra = new Vector2((Margin.Left + Margin.Right + Padding.Left + Padding.Right) * scale,
            (Margin.Top + Margin.Bottom + Padding.Top + Padding.Bottom) * scale);
        var available = Vector2.Max(availableSize - extra, Vector2.Zero);
        if (Width.HasValue)
            available.X = Width.Value * scale;
        if (Height.HasValue)
            available.Y = Height.Value * scale;
        if (MaxWidth.HasValue)
            available.X = Math.Min(available.X, MaxWidth.Value * scale);
        if (MaxHeight.HasValue)
            available.Y = Math.Min(available.Y, MaxHeight.Value * scale);

        var size = InternalMeasure(available);
        if (Width.HasValue)
            size.X = Width.Value * scale;
        if (Height.HasValue)
            size.Y = Height.Value * scale;
        size = ClampSize(size, scale);

        _lastAvailableSize = availableSize;
        _lastMeasureSize = size + extra;
        _measureDirty = false;
        return _lastMeasureSize;
    }

    private Vector2 ClampSize(Vector2 size, int scale)
    {
        if (MinWidth.HasValue)
            size.X = Math.Max(size.X, MinWidth.Value * scale);
        if (MaxWidth.HasValue)
            size.X = Math.Min(size.X, MaxWidth.Value * scale);
        if (MinHeight.HasValue)
            size.Y = Math.Max(size.Y, MinHeight.Value * scale);
        if (MaxHeight.HasValue)
            size.Y = Math.Min(size.Y, MaxHeight.Value * scale);
        return size;
    }

    /// <summary>
    /// The content size, padding excluded, for the space left inside margin and padding.
    /// </summary>
    protected virtual Vector2 InternalMeasure(Vector2 availableSize) => Vector2.Zero;

    /// <summary>
    /// Places the element inside the container's rectangle: stretched or aligned, then moved by
    /// Left/Top and the scaled Left_Pixels/Top_Pixels.
    /// </summary>
    public void Arrange(Rectangle containerBounds)
    {
        _containerBounds = containerBounds;
        int scale = CandideUiSystem.Scale;
        var size = Measure(containerBounds.Size.ToVector2());
        var marginX = (Margin.Left + Margin.Right) * scale;
        var marginY = (Margin.Top + Margin.Bottom) * scale;

        int width = (int)size.X;
        int height = (int)size.Y;
        if (HorizontalAlignment == HorizontalAlignment.Stretch && !Width.HasValue)
            width = Stretched(containerBounds.Width, marginX, Padding.Left + Padding.Right, MinWidth, MaxWidth, scale);
        if (VerticalAlignment == VerticalAlignment.Stretch && !Height.HasValue)
            height = Stretched(containerBounds.Height, marginY, Padding.Top + Padding.Bottom, MinHeight, MaxHeight, scale);

        int x = HorizontalAlignment switch
        {
            HorizontalAlignment.Center => containerBounds.X + (containerBounds.Width - width) / 2,
            HorizontalAlignment.Right => containerBounds.Right - width,
            _ => containerBounds.X,
        };
        int y = VerticalAlignment switch
        {
            VerticalAlignment.Center => containerBounds.Y + (containerBounds.Height - height) / 2,
            VerticalAlignment.Bottom => containerBounds.Bottom - height,
            _ => containerBounds.Y,
        };
        x += Left + Left_Pixels * scale;
        y += Top + Top_Pixels * scale;

        LayoutBounds = new Rectangle(x, y, width, height);
        InvalidateTransform();
        InternalArrange();
    }

    /// <summary>
    /// Size along a stretched axis: the container's, with the content part kept within min and
    /// max.
    /// </summary>
    private static int Stretched(int containerSize, int margin, int padding, int? min, int? max, int scale)
    {
        int content = containerSize - margin - padding * scale;
        if (max.HasValue)
            content = Math.Min(content, max.Value * scale);
        if (min.HasValue)
            content = Math.Max(content, min.Value * scale);
        return Math.Max(content, 0) + margin + padding * scale;
    }

    /// <summary>
    /// Arranges the children inside ActualBounds.
    /// </summary>
    public virtual void InternalArrange()
    {
    }

    /// <summary>
    /// Arranges again in the last container rectangle, after a change that the next layout pass
    /// would otherwise only pick up later.
    /// </summary>
    public void UpdateArrange()
    {
        _measureDirty = true;
        Arrange(_containerBounds);
    }

    #endregion

    #region Transform

    /// <summary>
    /// Scale of this element and its children around TransformOrigin.
    /// </summary>
    public Vector2 TransformScale
    {
        get => _transformScale;
        set
        {
            _transformScale = value;
            InvalidateTransform();
        }
    }

    /// <summary>
    /// Point of the border bounds, from (0,0) top-left to (1,1) bottom-right, that scaling and
    /// rotation keep in place.
    /// </summary>
    public Vector2 TransformOrigin
    {
        get => _transformOrigin;
        set
        {
            _transformOrigin = value;
            InvalidateTransform();
        }
    }

    public float Rotation
    {
        get => _rotation;
        set
        {
            _rotation = value;
            InvalidateTransform();
        }
    }

    /// <summary>
    /// From this element's own space, whose origin is its top left corner (where its interaction
    /// bounds lie and its callers draw and hit test from), to the screen.
    /// </summary>
    public Transform Transform
    {
        get
        {
            var transform = LayoutTransform;
            var position = new Transform(BorderBounds.Location.ToVector2(), Vector2.Zero, Vector2.One, 0f);
            transform.AddTransform(ref position);
            return transform;
        }
    }

    /// <summary>
    /// From the layout space that the bounds are arranged in to the screen: the parent's after this
    /// element's own scale and rotation. The drawing takes it.
    /// </summary>
    internal Transform LayoutTransform
    {
        get
        {
            if (!_transformDirty)
                return _transform;
            var transform = Parent?.LayoutTransform ?? new Transform(Vector2.Zero, Vector2.Zero, Vector2.One, 0f);
            if (_transformScale != Vector2.One || _rotation != 0f)
            {
                var bounds = BorderBounds;
                var origin = bounds.Location.ToVector2() + _transformOrigin * bounds.Size.ToVector2();
                var own = new Transform(Vector2.Zero, origin, _transformScale, _rotation);
                transform.AddTransform(ref own);
            }
            _transform = transform;
            _transformDirty = false;
            return _transform;
        }
    }

    internal virtual void InvalidateTransform()
    {
        _transformDirty = true;
    }

    public Vector2 CalculateScreenPosition() => Transform.Apply(Vector2.Zero);

    /// <summary>
    /// A screen position in this element's layout space.
    /// </summary>
    public Vector2 ToLocal(Vector2 screenPosition)
    {
        var inverse = Matrix.Invert(LayoutTransform.Matrix);
        return screenPosition.Transform(ref inverse);
    }

    #endregion

    public virtual void Update(GameTime gameTime)
    {
    }

    /// <summary>
    /// Draws the background and the content with this element's transform and opacity, cut to
    /// the border bounds when ClipToBounds is set.
    /// </summary>
    public void Draw(UiRenderContext context)
    {
        if (!Visible)
            return;

        var oldTransform = context.Transform;
        var oldOpacity = context.Opacity;
        var oldScissor = context.Scissor;
        var oldScissorEnabled = context.ScissorEnabled;
        context.Transform = LayoutTransform;
        context.AddOpacity(Opacity);

        if (ClipToBounds)
        {
            context.ScissorEnabled = true;
            context.Scissor = Rectangle.Intersect(oldScissor, LayoutTransform.Apply(BorderBounds));
        }

        if (Background.HasValue)
        {
            var color = Background.Value;
            if (BackgroundAlpha.HasValue)
                color.A = BackgroundAlpha.Value;
            context.DrawRectangle(BorderBounds, color);
        }

        InternalDraw(context);

        if (ClipToBounds)
        {
            context.ScissorEnabled = oldScissorEnabled;
            context.Scissor = oldScissor;
        }

        context.Opacity = oldOpacity;
        context.Transform = oldTransform;
    }

    protected virtual void InternalDraw(UiRenderContext context)
    {
    }
}
