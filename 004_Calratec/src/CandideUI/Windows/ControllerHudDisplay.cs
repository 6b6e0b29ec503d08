/*
 * Shows a centred HUD label, 12 units above the bottom edge, naming the entity that the player
 * controller would interact with next. The label only appears while controller input is enabled.
 * The entity name is used as a string key: a translation is shown when one exists, and in debug
 * builds the raw key is shown in angle brackets. In every other case the label is hidden and
 * cleared. Visibility is decided before base.Update, so each frame uses the current state.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Text;

namespace Calratec.CandideUI.Windows;

public class ControllerHudDisplay : CandideWindow
{
    private readonly CandideTextLabel _label = new()
    {
        TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
        TextStyle = CandideTextStyle.MainBig
    };

    public ControllerHudDisplay() : base(WindowGraphics.None)
    {
        IsHud = true;
        SetChild(_label);
        Margin = new CandideThickness(0, 0, 0, 12);
    }

    public override void Update(GameTime gameTime)
    {
        if (CandideUiSystem.ControllerEnabled)
        {
            var interactionHighlighted = Globals.Game.PlayerController.NextInteractionHighlightedEntity;
            if (interactionHighlighted is not null)
            {
                if (StringDefinitions.TryGetString(interactionHighlighted.Name, out var str))
                {
                    Visible = true;
                    _label.Text = str;
                }
                else if (Globals.Debug)
                {
                    Visible = true;
                    // Debug fallback; for a name key "Chest" without a translation the label reads
                    // "<Chest>".
                    _label.Text = $"<{interactionHighlighted.Name}>";
                }
                else
                {
                    Visible = false;
                    _label.Text = string.Empty;
                }
            }
            else
            {
                Visible = false;
                _label.Text = string.Empty;
            }
        }
        else
        {
            Visible = false;
            _label.Text = string.Empty;
        }

        // Runs after Visible and Text are set, so layout and drawing use this frame's values.
        base.Update(gameTime);
    }
}
