/*
 * Wraps another element in a panel together with a centred spinner and a centred text label, for
 * content that loads and may fail. ShowError puts the message in the label, disables the wrapped
 * element and hides the spinner, while FinishedLoading only hides the spinner.
 */
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;

namespace Calratec.CandideUI.Components;

public class CandideErrorTextWrapper : CandidePanel
{
    private readonly CandideUiElement _overWrappingElement;
    private readonly CandideTextLabel _textLabel;

    private bool _showingError;
    private readonly Spinner _spinner;

    public bool ShowingError
    {
        get => _showingError;
        set
        {
            // Assigning the current value does nothing, so the element and label are toggled only
            // on a real change.
            if (value == _showingError) return;

            _showingError = value;
            _overWrappingElement.Enabled = !value;
            _textLabel.Visible = value;
        }
    }

    public void ShowError(string message)
    {
        _textLabel.Text = message;
        ShowingError = true;
        _spinner.Visible = false;
    }

    public CandideErrorTextWrapper(CandideUiElement overWrappingElement)
    {
        _textLabel = new CandideTextLabel
        {
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
        };
        _spinner = new Spinner(0.5f)
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
        };
        _overWrappingElement = overWrappingElement;
        AddChild(_overWrappingElement);
        AddChild(_textLabel);
        AddChild(_spinner);
    }

    public void FinishedLoading()
    {
        _spinner.Visible = false;
    }
}
