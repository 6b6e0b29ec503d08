/*
 * Shows a small horizontal row with a favours icon followed by a label giving the character's
 * spendable favour points. The label is empty until OnFavourChanged is called with a Skills
 * object. That method fills a localised format string with CurrentFavourPoints; the owning window
 * calls it at build time and after each matching favour event.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.Graphics;
using DorleZa.Shared.Graphics;
using Shared.Models.Skill;
using Shared.Text;

namespace Calratec.CandideUI.SkillsAndFavourUi;

public class NewFavoursOverheadInfoControl : CandidePanel
{
    public NewFavoursOverheadInfoControl()
    {
        var icon = new CandideIcon(IconFlag.HudC)
        {
            Icon = "favours",
            Margin = new CandideThickness(0, 0, 6, 0),
        };

        var canvas = new CandidePanel();
        // The local canvas gets the icon, but only _mainPanel is added to this control.
        canvas.AddChild(icon);

        // The 8 px top margin pushes the label text down next to the icon.
        _availableFavourPoints = new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            Margin = new CandideThickness(0, 8, 0, 0),
        };

        _mainPanel.AddChild(icon);
        _mainPanel.AddChild(_availableFavourPoints);
        AddChild(_mainPanel);
    }

    public void OnSkillsChanged(Skills skills)
    {
    }

    public void OnFavourChanged(Skills skills)
    {
        // For example, with 3 current favour points, "3" is inserted into the
        // Skills_FavoursAvailablePoints_Description format.
        _availableFavourPoints.Text = StringDefinitions.GetFormatString("Skills_FavoursAvailablePoints_Description", skills.CurrentFavourPoints.ToString());
    }

    private readonly CandideTextLabel _availableFavourPoints;
    /// <summary>
    /// This is created at field initialisation, so the constructor can add the icon and label to
    /// it.
    /// </summary>
    private readonly CalratecHorizontalStackPanel _mainPanel = new();
}
