/*
 * Chooses the entity's sprite frame once at initialization from biome variation. It uses
 * configurable row indices for the default, detail and tall-detail variants, plus optional
 * randomization. Nothing changes the frame after that.
 */
using Calratec.GameModels;
using Calratec.Graphics.VisualDebug;
using DorleZa.Shared.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;

namespace Calratec.Entities.Controllers.Other;

[ControllerParameter("biome_default_row", 0)]
[ControllerParameter("biome_detail_row", 1)]
[ControllerParameter("biome_talldetail_row", 2)]
[ControllerParameter("randomize_appearance", false)]
public class TileAndBiomeBasedAppearanceController: AbstractController
{
    /// <summary>
    /// The initial values mirror the parameter defaults and are overwritten in EntityInitialize.
    /// </summary>
    private int _defaultRow;
    private int _detailRow = 1;
    private int _tallDetailRow = 2;
    private bool _randomizeAppearance = false;

    public override void EntityInitialize()
    {
        _defaultRow = Parameters.GetInt("biome_default_row", 0);
        _detailRow = Parameters.GetInt("biome_detail_row", 1);
        _tallDetailRow = Parameters.GetInt("biome_talldetail_row", 2);
        _randomizeAppearance = Parameters.GetBool("randomize_appearance", false);
        // The frame is computed once here; later biome or tile changes do not update it.
        var frame = BiomeSpriteVariationHelper.GetFrameFromBiomeVariationWithDetailRows(Entity, _defaultRow, _detailRow, _tallDetailRow, false, _randomizeAppearance);
        Entity.Frame = frame;
    }
}
