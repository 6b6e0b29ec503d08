/*
 * Shows one fuel source of a job as a fuel slot for dropping items, next to a fire icon with a
 * progress bar, a count and a tooltip. The constructor builds both parts and applies the given
 * model once through SetState. After that, Update looks the source up on the active job every
 * frame and feeds it back into SetState, so the display follows game state without outside calls.
 * The tooltip reads _sourceValue each time it is built, so it reflects whatever the last SetState
 * stored.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Components.Displays;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using ObteRa.Models;
using Calratec.GameModels.Models.Jobs;
using Microsoft.Xna.Framework;
using Shared.Text;
using Calratec.GameModels.Services;

namespace Calratec.CandideUI.JobUiNew.UserControls.SubControls;

public class FuelSourceUserControl : CalratecHorizontalStackPanel, ISourceUserControl
{
    private readonly Guid _jobId;
    private readonly Guid _sourceId;
    /// <summary>
    /// This is the last fuel value applied. The tooltip lambda reads it, so SetState stores it
    /// before anything else.
    /// </summary>
    private float _sourceValue;
    private readonly CandideTextLabel _stackText;
    private readonly ProgressBarIconDisplay _fuelDisplay;
    private readonly FuelItemSlot _giftSlot;

    public FuelSourceUserControl(SourceModel sourceModel, Guid jobId)
    {
        _jobId = jobId;
        _sourceId = sourceModel.Id;
        _sourceValue = sourceModel.Value;
            
        _fuelDisplay = new ProgressBarIconDisplay
        {
            Icon = "fire",
            GetTooltipContent =  () =>
            {
                // A value of exactly zero shows the empty text; any other value, fractions
                // included, shows the running text.
                if (_sourceValue == 0)
                {
                    // Repeat with a count of 1 yields a sequence holding one label.
                    return Enumerable.Repeat(new CandideTextLabel
                    {
                        Wrap = true,
                        StringId = "Job_SourceFuel_Empty"
                    }, 1);
                }
                else
                {
                    return Enumerable.Repeat(new CandideTextLabel
                    {
                        Wrap = true,
                        StringId = "Job_SourceFuel_Running"
                    }, 1);
                }
            }
        };

        var fuel = new CandidePanel
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _stackText = new CandideTextLabel
        {
            TextStyle = CandideTextStyle.ItemStackText,
            TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Right,
            HorizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment = VerticalAlignment.Bottom,
        };
        fuel.AddChild(_stackText);

        // The count label goes inside the display's grid, aligned to its bottom-right corner.
        _fuelDisplay.Grid.AddChild(fuel);

        _giftSlot = new FuelItemSlot(_jobId, sourceModel)
        {
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new CandideThickness(0, 0, 6, 0)
        };
        AddChild(_giftSlot);
        AddChild(_fuelDisplay);

        SetState(sourceModel);
    }

    public void SetState(SourceModel sourceModel)
    {
        _sourceValue = sourceModel.Value;
        // The value splits into a whole count and a fraction. For 2.3, the ceiling is 3, shown as
        // "3", and the bar is at 0.3. For 2.0, the text is "2" with an empty bar. For 0, the count
        // is hidden and the bar stays at 0.
        var floor = MathF.Truncate(_sourceValue);
        var ceiling = Math.Ceiling(_sourceValue);
        var decimals = _sourceValue - floor;
        
        // Math.Ceiling returns a double here, and the "0." format prints it with no decimal
        // digits.
        if (ceiling > 0)
        {
            _stackText.Visible = true;
            _stackText.Text = ceiling.ToString("0.");
        }
        else
        {
            _stackText.Visible = false;
        }
        
        _fuelDisplay.ProgressBar.Progress = decimals;
        // Any positive fuel shows the icon fully opaque; anything else dims it to half.
        if (_sourceValue > 0)
        {
            _fuelDisplay.CandideIcon.Opacity = 1f;
        }
        else
        {
            _fuelDisplay.CandideIcon.Opacity = 0.5f;
        }
    }

    public override void Update(GameTime gameTime)
    {
        // If the job is no longer active, nothing is refreshed and the last state stays on screen.
        // Every source with a matching id is applied, not only the first.
        if (GameState.TryGetActiveJob(_jobId, out var job))
        {
            foreach (var source in job.Model.InfrastructureSources)
            {
                if (source.Id != _sourceId)
                {
                    continue;
                }

                SetState(source);
            }
        }

        base.Update(gameTime);
    }
}
