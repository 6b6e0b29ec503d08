/*
 * Shows one world ordinance as a fixed column of icon, bold name and wrapped description. The
 * elements are built once and refilled whenever WorldOrdinance is set.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Shared.Models.Gods;
using Shared.Text;

namespace Calratec.CandideUI.WorshipUi.Altar;

/// <summary>
/// The details of the world ordinance picked in the altar's ordinance list: its icon, name and
/// description.
/// </summary>
public class OrdinanceView : CandideVerticalStackPanel
{
    private readonly CandideIcon _icon = new() { HorizontalAlignment = HorizontalAlignment.Center };
    private readonly CandideTextLabel _name = new() { TextStyle = CandideTextStyle.MainBold, HorizontalAlignment = HorizontalAlignment.Center };
    private readonly CandideTextLabel _description = new() { Wrap = true, HorizontalAlignment = HorizontalAlignment.Stretch };
    private WorldOrdinance? _worldOrdinance;

    public OrdinanceView()
    {
        DefaultColumnProportion = Proportion.Fill;
        AddChild(_icon);
        AddChild(_name);
        AddChild(_description);
    }

    public WorldOrdinance? WorldOrdinance
    {
        get => _worldOrdinance;
        set
        {
            _worldOrdinance = value;
            // Null clears only the stored value, so the last ordinance's icon and text stay
            // visible.
            if (value == null)
                return;
            _icon.Icon = value.IconId;
            _name.Text = value.Name.GetTranslation();
            // The description is one translated string, unlike the blessing view, where the model
            // writes its own text.
            _description.Text = value.Description.GetTranslation();
        }
    }
}
