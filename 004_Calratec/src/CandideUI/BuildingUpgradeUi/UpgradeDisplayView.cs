/*
 * Fixed-width 250-pixel black panel that shows a construction's icon, its centred name and, when
 * present, its wrapped description. Update clears and rebuilds every child from the given model,
 * so it can be called whenever the shown construction changes without leaving stale rows.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels.Models.Items;
using DorleZa.Shared.Graphics;
using ObteRa.Helpers;
using Microsoft.Xna.Framework;
using Shared.Models.Construction;

namespace Calratec.CandideUI.BuildingUpgradeUi;

public class UpgradeDisplayView : CandideVerticalStackPanel
{
    public UpgradeDisplayView()
    {
        MaxWidth = 250;
        MinWidth = 250;
        Background = Color.Black;
        Padding =  new CandideThickness(12);
        HorizontalAlignment = HorizontalAlignment.Stretch;
        DefaultColumnProportion = Proportion.Fill;
    }

    public void Update(ConstructionModel construction)
    {
        ClearChildren();
        AddChild(new CandideIcon(IconFlag.Large) { Icon = construction.IconId, HorizontalAlignment = HorizontalAlignment.Center });
        AddChild(new CandideTextLabel{StringId = construction.Name, Margin = new CandideThickness(0, 12), HorizontalAlignment = HorizontalAlignment.Stretch, TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center});
        // The description is optional; without it, the panel holds just the icon and name.
        if (construction.Description.HasValue)
        {
            AddChild(new CandideTextLabel() { StringId = construction.Description.Value, Wrap = true, Padding = new CandideThickness(6)});
        }
    }
}
