/*
 * Switches a single-child container between an empty placeholder grid and a
 * TownReportDescriptionComponent. UpdateInstanceData always routes the data through the
 * description component, and goes back to the placeholder only when the report is null.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using ObteRa.MessageModels.Towns;
using Microsoft.Xna.Framework;
using Shared.Models.Town;

namespace Calratec.CandideUI.TownReport;

public class TownReportDetailsView : CandideUiContainerSingleItem
{
    private readonly CandideGrid _placeholderPanel = new()
    {
        VerticalAlignment = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        DefaultColumnProportion = Proportion.Fill,
        DefaultRowProportion = Proportion.Fill,
    };

    private readonly TownReportDescriptionComponent _descriptionComponent;

    /// <summary>
    /// A reference comparison against the placeholder instance, so it is true only while that exact
    /// grid is the child.
    /// </summary>
    private bool IsShowingPlaceholder => Child == _placeholderPanel;

    public TownReportDetailsView()
    {
        _descriptionComponent = new TownReportDescriptionComponent
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
        };

        // The label is centered but gets no text here.
        _placeholderPanel.AddChild(new CandideTextLabel
        {
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
        });

        SetChild(_placeholderPanel);
    }

    /// <summary>
    /// The description component is attached before UpdateView runs, so the view it updates is the
    /// visible child. A null report then swaps the placeholder back in, after UpdateView has
    /// already cleared the list.
    /// </summary>
    public void UpdateInstanceData(TownsReportType type, TownReportSummaryModel report)
    {
        if (IsShowingPlaceholder)
        {
            SetChild(_descriptionComponent);
        }
        _descriptionComponent.UpdateView(type, report);

        if (report == null && !IsShowingPlaceholder)
        {
            SetChild(_placeholderPanel);
        }
    }
}
