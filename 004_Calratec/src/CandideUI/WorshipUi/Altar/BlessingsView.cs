/*
 * Shows one blessing as a fixed column of icon, bold name and wrapped text. The three elements are
 * built once, and only their contents change when CurrentBlessing is set.
 */
using System.Text;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Shared.Models.Gods;
using Shared.Text;

namespace Calratec.CandideUI.WorshipUi.Altar;

/// <summary>
/// The details of the blessing picked in the altar's blessing list: its icon, name and what it
/// grants.
/// </summary>
public class BlessingsView : CandideVerticalStackPanel
{
    private readonly CandideIcon _icon = new() { HorizontalAlignment = HorizontalAlignment.Center };
    private readonly CandideTextLabel _name = new() { TextStyle = CandideTextStyle.MainBold, HorizontalAlignment = HorizontalAlignment.Center };
    private readonly CandideTextLabel _description = new() { Wrap = true, HorizontalAlignment = HorizontalAlignment.Stretch };
    private Blessing? _currentBlessing;

    public BlessingsView()
    {
        DefaultColumnProportion = Proportion.Fill;
        AddChild(_icon);
        AddChild(_name);
        AddChild(_description);
    }

    public Blessing? CurrentBlessing
    {
        get => _currentBlessing;
        set
        {
            _currentBlessing = value;
            // Setting null clears only the stored blessing; the previous icon, name and text stay
            // on screen.
            if (value == null)
                return;
            _icon.Icon = value.IconId;
            _name.Text = value.Name.GetTranslation();
            var sb = new StringBuilder();
            // The blessing writes its own description into the builder, and the second argument is
            // the default of its type.
            value.GetDescriptionText(sb, default);
            _description.Text = sb.ToString();
        }
    }
}
