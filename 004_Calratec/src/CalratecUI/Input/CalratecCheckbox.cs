/*
 * Implements a clickable checkbox element drawn from one of three sprite sizes. A mouse primary
 * press and a controller A press both go through Toggle, which flips IsToggledOn unless
 * LockWhenToggledOn is holding it on. The IsToggledOn setter raises Toggled and then either
 * ToggledOn or ToggledOff, and only does so when the value really changes. CheckboxType chooses
 * the sprites drawn in InternalDraw and the square size returned by InternalMeasure, and changing
 * it invalidates the measure so layout picks up the new size.
 */
using System;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;
using Calratec.CandideUI.Input;

namespace Calratec.CalratecUI.Input;

public class CalratecCheckbox : CandideUiElement
{
    /// <summary>
    /// The sheets are static, so every instance shares them. Each sheet's frame size matches its
    /// box size. Only frame 0 is drawn: the background first, then the check mark on top.
    /// </summary>
    private readonly static SpriteSheet SmallBoxSheet = Content.SpriteSheet("media/interface/checkbox/menu_checkbox_16_bg", 16, 16);

    private readonly static SpriteSheet SmallCheckMarkSheet =
        Content.SpriteSheet("media/interface/checkbox/menu_checkbox_16_checkmark", 16, 16);

    private readonly static SpriteSheet MediumBoxSheet = Content.SpriteSheet("media/interface/checkbox/menu_checkbox_24_bg", 24, 24);

    private readonly static SpriteSheet MediumCheckMarkSheet =
        Content.SpriteSheet("media/interface/checkbox/menu_checkbox_24_checkmark", 24, 24);

    private readonly static SpriteSheet LargeBoxSheet = Content.SpriteSheet("media/interface/checkbox/menu_checkbox_32_bg", 32, 32);

    private readonly static SpriteSheet LargeCheckMarkSheet =
        Content.SpriteSheet("media/interface/checkbox/menu_checkbox_32_checkmark", 32, 32);

    /// <summary>
    /// These are unscaled pixel sizes. InternalMeasure multiplies them by CandideUiSystem.Scale, so
    /// a Medium box at scale 2 measures 48x48.
    /// </summary>
    private const int SmallSize = 16;
    private const int MediumSize = 24;
    private const int LargeSize = 32;
    private CheckboxType _checkboxType;
    private bool _isToggledOn;
    /// <summary>
    /// When true, user input can turn the box on but can no longer turn it off. Assigning
    /// IsToggledOn from code still works either way.
    /// </summary>
    public bool LockWhenToggledOn;

    public CheckboxType CheckboxType
    {
        get => _checkboxType;
        set
        {
            if (_checkboxType == value) return;
            _checkboxType = value;
            // Layout must re-run InternalMeasure, because the box size depends on the type.
            InvalidateMeasure();
        }
    }

    public event EventHandler<bool>? Toggled;
    public event EventHandler? ToggledOn;
    public event EventHandler? ToggledOff;

    public bool IsToggledOn
    {
        get => _isToggledOn;
        set
        {
            // Assigning the current value returns here, so no event is raised.
            if (_isToggledOn == value) return;
            _isToggledOn = value;
            // The general Toggled event fires before the state-specific event.
            Toggled?.Invoke(this, _isToggledOn);

            if (_isToggledOn)
            {
                ToggledOn?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                ToggledOff?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public CalratecCheckbox(CheckboxType checkboxType)

    {
        // The field is set directly, so construction does not call InvalidateMeasure.
        _checkboxType = checkboxType;
    }

    public override void Update(GameTime gameTime)
    {
    }

    public override void OnMousePrimaryDown()
    {
        base.OnMousePrimaryDown();
        Toggle();
    }

    public override void OnControllerAPressed()
    {
        base.OnControllerAPressed();
        Toggle();
    }

    void Toggle()
    {
        // A locked box that is already on ignores the press entirely, so no events fire.
        if (LockWhenToggledOn && IsToggledOn)
        {
            return;
        }

        IsToggledOn = !IsToggledOn;
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        // Both layers are drawn at the border's top-left corner, which lets the check mark overlay
        // the box exactly.
        var bounds = BorderBounds;
        Vector2 position = bounds.Location.ToVector2();

        switch (_checkboxType)
        {
            case CheckboxType.Small:
                context.DrawSprite(SmallBoxSheet, 0, position, Vector2.One, 0, false);

                if (_isToggledOn)
                {
                    context.DrawSprite(SmallCheckMarkSheet, 0, position, Vector2.One, 0, false);
                }

                break;

            case CheckboxType.Medium:
                context.DrawSprite(MediumBoxSheet, 0, position, Vector2.One, 0, false);

                if (_isToggledOn)
                {
                    context.DrawSprite(MediumCheckMarkSheet, 0, position, Vector2.One, 0, false);
                }

                break;

            case CheckboxType.Large:
                context.DrawSprite(LargeBoxSheet, 0, position, Vector2.One, 0, false);

                if (_isToggledOn)
                {
                    context.DrawSprite(LargeCheckMarkSheet, 0, position, Vector2.One, 0, false);
                }

                break;

            default:
                // Any enum value other than the three sizes throws, both here and in
                // InternalMeasure.
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        Vector2 size;

        switch (_checkboxType)
        {
            case CheckboxType.Small:
                size = new Vector2(SmallSize) * CandideUiSystem.Scale;
                break;

            case CheckboxType.Medium:
                size = new Vector2(MediumSize) * CandideUiSystem.Scale;

                break;

            case CheckboxType.Large:
                size = new Vector2(LargeSize) * CandideUiSystem.Scale;

                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return size;
    }
}
