/*
 * Tooltip content shown while a construction is being placed: the biome category of the placement
 * spot and the text from each proximity functionality of that placement. Update rebuilds both
 * every frame from ConstructionModeManager and does nothing when no placement is in progress.
 */
using System.Text;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Helpers;
using Calratec.PlayerMode.Construction;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Construction;
using Shared.Text;

namespace Calratec.CandideUI.ConstructionsUi;

public class ConstructionPlacementInfoTooltipWindow : CandideWindow
{
    private readonly CandideVerticalStackPanel _panel = new();

    private readonly Components.CandideIconLabel _biomeIconLabel = new();

    private readonly CandidePanel _proximityPanel = new();

    public ConstructionPlacementInfoTooltipWindow(WindowGraphics graphics) : base(graphics)
    {
        _panel.AddChild(_biomeIconLabel);
        _panel.AddChild(_proximityPanel);

        SetChild(_panel);
    }

    public override void Update(GameTime gameTime)
    {
        var placingConstruction = ConstructionModeManager.PlacingConstruction;
        // Without a placement the method returns before base.Update, so the children keep whatever
        // they showed last.
        if (placingConstruction == null)
        {
            return;
        }
        base.Update(gameTime);
        var biomeCategory =
            BiomeCategoryDataBase.GetBiomeCategoryOrMissing(ConstructionModeManager.PlacingBiomeCategory);
        var construction = ConstructionDataBase.GetConstructionOrMissing(placingConstruction.ConstructionId);
        UpdateFields(construction, biomeCategory, placingConstruction);
    }

    private void UpdateFields(ConstructionModel construction, BiomeCategoryData biomeCategory,
        PlacingConstruction placingConstruction)
    {
        _biomeIconLabel.Text = biomeCategory.Name.GetTranslation();
        _biomeIconLabel.Icon = biomeCategory.IconId;

        // Every proximity functionality appends its own text to the shared builder; the combined
        // text is parsed into UI elements below.
        Sb.Clear();
        foreach (var proximityFunctionality in placingConstruction.ProximityFunctionalities)
        {
            proximityFunctionality.GetTooltipString(Sb);
        }

        // The panel is rebuilt every frame; when no functionality wrote anything it stays empty.
        _proximityPanel.ClearChildren();
        if (Sb.Length > 0)
        {
            _proximityPanel.AddChild(TextToUiElementsHelper.ParseString(Sb.ToString()));
        }
    }

    /// <summary>
    /// Static, so one buffer is reused by every instance of this window; it is cleared at the start
    /// of each use.
    /// </summary>
    private static readonly StringBuilder Sb = new();
}
