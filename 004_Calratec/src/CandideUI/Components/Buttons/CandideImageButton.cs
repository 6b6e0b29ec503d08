/*
 * Button drawn from frames of one sprite sheet. It is separate from CandideButtonBase but repeats
 * its focus, click and press logic. Before each draw, InternalDraw picks the disabled, pressed,
 * hovered or normal frame in that priority and writes it to the inner image. DisableForTime
 * switches the button off, and Update counts the timer down and switches it back on when it runs
 * out. Tooltip content comes through ITooltipContent.
 */
using Calratec.CandideUI.Tooltip;
using DorleZa.Shared.Graphics;
using Calratec.Input;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideImageButton : CandideUiContainerSingleItem, ITooltipContent
{
    /// <summary>
    /// Frame indices into the sheet, one per visual state, fixed at construction.
    /// </summary>
    private readonly int _normalFrame;
    private readonly int _hoveredFrame;
    private readonly int _pressedFrame;
    private readonly int _disabledFrame;

    protected bool ForcePress;
    /// <summary>
    /// Same rule as the base buttons: hovered, primary key held and nothing being dragged, or
    /// ForcePress.
    /// </summary>
    protected virtual bool IsPressed => ForcePress || (IsHovered && Keybinds.UiPrimary.Held() && CandideExtendedInteractionsHandler.DraggedContent == null);

    public SpriteSheet SpriteSheet
    {
        get => _image.SpriteSheet;
        set => _image.SpriteSheet = value;
    }

    public override bool Enabled
    {
        get => base.Enabled;
        set
        {
            base.Enabled = value;
            // A disabled button shows the disabled frame and is also drawn at half opacity.
            _image.Opacity = Enabled ? 1f : 0.5f;
        }
    }

    private readonly CandideImage _image;

    public Action OnClickAction;

    public CandideImageButton(SpriteSheet spriteSheet, int normalFrame, int hoveredFrame, int pressedFrame, int disabledFrame)
    {
        _normalFrame = normalFrame;
        _hoveredFrame = hoveredFrame;
        _pressedFrame = pressedFrame;
        _disabledFrame = disabledFrame;
        Padding = new CandideThickness(2);
        // The image starts on the normal frame; InternalDraw replaces it on the first draw.
        _image = new CandideImage()
        {
            SpriteSheet = spriteSheet,
            Frame = normalFrame
        };
        SetChild(_image);
    }
    /// <summary>
    /// Seconds left before the button re-enables. It is set only by DisableForTime.
    /// </summary>
    private float _forceDisableTimer;

    /// <summary>
    /// Calling this again restarts the countdown instead of adding to it. For example, the 1-second
    /// default in a 60 fps loop keeps the button off for about 60 frames.
    /// </summary>
    public void DisableForTime(float seconds = 1f)
    {
        _forceDisableTimer = seconds;
        Enabled = false;
    }

    public override void Update(GameTime gameTime)
    {
        // The countdown pauses if other code enables the button. Any remaining time resumes the
        // next time it is disabled.
        if (Enabled == false && _forceDisableTimer > 0)
        {
            _forceDisableTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (_forceDisableTimer <= 0)
            {
                Enabled = true;
            }
        }

        base.Update(gameTime);
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Disabled wins over pressed and pressed wins over hovered. A held key over a disabled
        // button therefore still shows the disabled frame.
        if (Enabled == false)
        {
            _image.Frame = _disabledFrame;
        }
        else if (IsPressed)
        {
            _image.Frame = _pressedFrame;
        }
        else if (IsHovered)
        {
            _image.Frame = _hoveredFrame;
        }
        else
        {
            _image.Frame = _normalFrame;
        }

        // The frame is chosen before the base draw so the image renders the current state in the
        // same frame.
        base.InternalDraw(context);
    }

    public override CandideUiElement GetFocusable()
    {
        return this;
    }

    /// <summary>
    /// Base handling runs first, then the optional click callback.
    /// </summary>
    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();
        OnClickAction?.Invoke();
    }

    public override void OnControllerAFullClick()
    {
        base.OnControllerAFullClick();
        OnClickAction?.Invoke();
    }
    
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    /// <summary>
    /// At Scale 2 and a width of 50, the right anchor is (54, -4).
    /// </summary>
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
