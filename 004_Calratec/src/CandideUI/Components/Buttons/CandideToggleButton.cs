/*
 * Button that holds an on/off state and flips it on each click. A change fires Toggled with the
 * new value, then either ToggledOn and OnToggledOnAction, or ToggledOff. Because IsPressed also
 * returns true while toggled, a button that is on keeps its pressed look. SetToggleSilent changes
 * the state without raising anything, and assigning GetTooltipContent marks the tooltip as
 * updated.
 */
using Calratec.CandideUI.Tooltip;
using Calratec.Sound;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Components.Buttons;

public class CandideToggleButton : CandideButtonBase, ITooltipContent
{
    public event EventHandler<bool> Toggled;
    public event EventHandler ToggledOn;
    public event EventHandler ToggledOff;
    private bool _isToggled;
    public bool LockWhenToggledOn;
    /// <summary>
    /// Runs after the ToggledOn event handlers, only when the state turns on.
    /// </summary>
    public System.Action OnToggledOnAction;
    private Func<IEnumerable<CandideUiElement>> _getTooltipContent;
    /// <summary>
    /// A toggled-on button reads as pressed even without input.
    /// </summary>
    protected override bool IsPressed => base.IsPressed || _isToggled;

    public bool IsToggled
    {
        get => _isToggled;
        set
        {
            // Assigning the same value raises nothing, so listeners see only real changes.
            if (_isToggled == value)
            {
                return;
            }

            _isToggled = value;
            Toggled?.Invoke(this, _isToggled);
            if (_isToggled)
            {
                ToggledOn?.Invoke(this, EventArgs.Empty);
                OnToggledOnAction?.Invoke();
            }
            else
            {
                ToggledOff?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Skips all events and OnToggledOnAction. This suits syncing the state from data without
    /// running handlers.
    /// </summary>
    public void SetToggleSilent(bool isToggled)
    {
        _isToggled = isToggled;
    }

    /// <summary>
    /// Null or empty means the click plays no sound.
    /// </summary>
    public string OnToggledSoundEvent = "";

    public CandideToggleButton()
    {
        // The constructor installs this as the click handler, so replacing OnClickAction later
        // removes the toggle behavior.
        OnClickAction = () =>
        {
            // With LockWhenToggledOn, a click on a button that is on does nothing, not even the
            // sound. Only code that sets IsToggled can turn it off.
            if (IsToggled && LockWhenToggledOn)
            {
                return;
            }

            if (!string.IsNullOrEmpty(OnToggledSoundEvent))
            {
                SoundPlayer.PlayEventOneShot(OnToggledSoundEvent);
            }
            
            IsToggled = !IsToggled;
        };
    }

    /// <summary>
    /// Assigning new content sets TooltipHasBeenUpdated so the tooltip can rebuild. This class
    /// never clears the flag.
    /// </summary>
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent
    {
        get => _getTooltipContent;
        set
        {
            _getTooltipContent = value;
            TooltipHasBeenUpdated = true;
        }
    }
    public Vector2 LocalLeftAnchorPoint => new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Vector2 LocalRightAnchorPoint => new Vector2(InteractionBounds.Width + 2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }
}
