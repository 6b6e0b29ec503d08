/*
 * Holds the construction the player is about to place and decides what a click on a tile does. The
 * constructor either hands a family of variants (wall directions, watermill facings) to a
 * SubPlacingConstruction or loads one model through SetConstruction. SetConstruction builds
 * PlacingConstructionData with the model's proximity checks and stores the click action in
 * _onTryPlace. Place runs that action only after the data's conditions pass. Service constructions
 * replace the action with one that removes things instead of creating a site, and demolition asks
 * for confirmation through a modal on ConstructionModeManager's desktop.
 */
using Calratec.CandideUI.Windows;
using static Shared.Models.WorldTile;
using System;
using System.Collections.Generic;
using Calratec.CalratecUI;
using Calratec.CalratecUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.PlayerMode.Construction.Constructing;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Data.Decorations;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Text;
using Calratec.CandideUI;
using Shared.Models;

namespace Calratec.PlayerMode.Construction;

public class PlacingConstruction
{
    /// <summary>
    /// Replaced as a whole by each SetConstruction call; the pass-through properties below read
    /// from it.
    /// </summary>
    public PlacingConstructionData PlacingConstructionData;
    /// <summary>
    /// Click action for a top-left tile and an optional town, returning whether something was
    /// placed or removed. It defaults to creating a construction site and is replaced for service
    /// constructions.
    /// </summary>
    private Func<Point, Guid?, bool> _onTryPlace;
    /// <summary>
    /// Cursor frame: 0 for buildings, ground, structures and decorations, and 1 or 2 for services
    /// depending on the action.
    /// </summary>
    public int CursorIconFrame;
    /// <summary>
    /// Non-null only for ids that have variants; Update forwards to it.
    /// </summary>
    public readonly SubPlacingConstruction? SubSelectedConstruction;
    /// <summary>
    /// Keeps the id passed in, such as "wall_wood", even when a variant such as
    /// "wall_wood_vertical" is what gets placed.
    /// </summary>
    public string DisplayConstructionId;

    public string ConstructionId => PlacingConstructionData.ConstructionId;

    public List<ISelectedConstructionProximityFunctionality> ProximityFunctionalities => PlacingConstructionData.ProximityFunctionalities;

    public ConstructionSpaceInfo SpaceInfo => PlacingConstructionData.SpaceInfo;

    public PlacingConstruction(string constructionId)
    {
        DisplayConstructionId = constructionId;
        // Ids with directional or facing variants map to those variant ids; any other id is placed
        // as it is.
        string[]? subConstructionIds = constructionId switch
        {
            "wall_wood" => new[] { "wall_wood_horizontal", "wall_wood_vertical", "wall_wood_corner" },
            "gate_wood" => new[] { "gate_wood_horizontal", "gate_wood_vertical" },
            "wall_stone" => new[] { "wall_stone_horizontal", "wall_stone_vertical", "wall_stone_corner" },
            "wall_concrete" => new[] { "wall_concrete_horizontal", "wall_concrete_vertical", "wall_concrete_corner" },
            "wall_marble" => new[] { "wall_marble_horizontal", "wall_marble_vertical", "wall_marble_corner" },
            "watermill:0" => new[] { "watermill:0:south", "watermill:0:west", "watermill:0:north", "watermill:0:east" },
            _ => null
        };

        if (subConstructionIds != null)
        {
            // Variant path: the selection starts at the first variant, and the constructor returns
            // without calling SetConstruction itself.
            SubSelectedConstruction = new SubPlacingConstruction(subConstructionIds, this);
            SubSelectedConstruction.SetSelectedIndex(0);
            return;
        }

        SubSelectedConstruction = null;
        SetConstruction(constructionId);
    }

    public bool Place(Point placingTopLeftTile, Guid? townId, string placingBiomeCategory)
    {
        // The && short-circuits, so the click action runs only when the placement conditions hold;
        // otherwise nothing happens and false is returned.
        return PlacingConstructionData.HasConditionsMet(placingTopLeftTile, placingBiomeCategory) && _onTryPlace(placingTopLeftTile, townId);
    }

    public void Update()
    {
        SubSelectedConstruction?.Update();
    }

    public void DrawInWorldUi(SpriteBatch batch, Point placingTopLeftTile)
    {
        PlacingConstructionData.DrawInWorldUi(batch, placingTopLeftTile);
    }

    public void SetConstruction(string constructionId)
    {
        ConstructionModel? model = ConstructionDataBase.GetConstructionOrNull(constructionId);
        // An unknown id throws here, before any field of this object is changed.
        if (model == null)
        {
            throw new IxbelioDevelopmentException("Construction was null.");
        }

        var proximityFunctionalities = new List<ISelectedConstructionProximityFunctionality>();
        // The lambda captures model, so the site is created for whichever construction was current
        // when this line ran.
        _onTryPlace = (topLeftTilePos, townId) => ConstructionSitesManager.CreateConstructionSite(model, topLeftTilePos, townId);

        switch (model.Type)
        {
            case ConstructionType.None:
                break;
            case ConstructionType.Building:
                CursorIconFrame = 0;
                if (model.GetSpawnedObject() is BuildingData buildingData)
                {
                    if (buildingData.EntityProximityFunctionality.HasValue)
                    {
                        proximityFunctionalities.Add(new SelectedConstructionEntityProximityFunctionality(buildingData.EntityProximityFunctionality.Value));
                    }
                    if (buildingData.BuildingProximityFunctionality.HasValue)
                    {
                        proximityFunctionalities.Add(new SelectedConstructionBuildingsProximityFunctionality(buildingData.BuildingProximityFunctionality.Value));
                    }
                    if (buildingData.TileProximityFunctionality.HasValue)
                    {
                        proximityFunctionalities.Add(new SelectedConstructionTileProximityFunctionality(buildingData.TileProximityFunctionality.Value));
                    }
                    if (buildingData.CanStartTown)
                    {
                        // Buildings that can start a town get a town-distance check with 64 and
                        // float.MaxValue as its bounds.
                        proximityFunctionalities.Add(new SelectedConstructionTownDistanceFunctionality(64f, float.MaxValue));
                    }
                }
                break;
            case ConstructionType.Ground:
                CursorIconFrame = 0;
                break;
            case ConstructionType.Structure:
                CursorIconFrame = 0;
                break;
            case ConstructionType.Service:
                // Service types get their action from SetServiceAction; a service id not listed
                // there keeps the construction-site action, with frame 1.
                CursorIconFrame = 1;
                SetServiceAction(model.Id);
                break;
            case ConstructionType.Decoration:
                CursorIconFrame = 0;
                // Decorations get a stats check only if they give citizen bonuses or a positive
                // appeal; plain decorations get none.
                if (model.GetSpawnedObject() is DecorationData decorationData &&
                    (decorationData.CitizenStatBonuses != null || decorationData.BuildingAppeal > 0f))
                {
                    proximityFunctionalities.Add(new SelectedConstructionCitizenStatsProximityFunctionality(decorationData.Radius, decorationData.CitizenStatBonuses, decorationData.BuildingAppeal));
                }
                break;
            default:
                // Any ConstructionType not handled above throws before PlacingConstructionData is
                // replaced.
                throw new ArgumentOutOfRangeException();
        }

        // Assigned last, after all proximity checks have been collected.
        PlacingConstructionData = new PlacingConstructionData(model, proximityFunctionalities);
    }

    private void SetServiceAction(string serviceId)
    {
        switch (serviceId)
        {
            case "service:remove_construction_site":
                // The town parameter is discarded; only the demolish action uses it.
                _onTryPlace = (point, _) => ConstructionSitesManager.TryRemoveConstructionSiteAtPosition(point);
                CursorIconFrame = 1;
                break;
            case "service:remove_tree":
                _onTryPlace = (point, _) => EntityManager.TryRemoveStubInTileBounds(new Rectangle(point, new Point(1, 1)));
                CursorIconFrame = 2;
                break;
            case "service:remove_road":
                _onTryPlace = (point, _) =>
                {
                    var ground = GameState.WorldTiles[point.X, point.Y].Ground;
                    // Only road ground can be removed; any other tile returns false with no
                    // change.
                    if (!TileDataBase.Grounds[(int)ground].Flags.HasFlags(GroundTileFlags.Road))
                    {
                        return false;
                    }

                    // Replaces the tile's ground with VariableGround and passes null for the
                    // structure. The sound plays at the tile coordinates times TileSize, which are
                    // world units.
                    WorldTileService.SendFillRectangle(new Rectangle(point, new Point(1, 1)), GroundType.VariableGround, null);
                    SoundPlayer.Play3DEventOneShot("event:/buildings/construction_remove", point.ToVector3Xy() * SharedGlobals.TileSize, 1f, 1f);
                    return true;
                };
                CursorIconFrame = 2;
                break;
            case "service:remove_wall":
                _onTryPlace = (point, _) =>
                {
                    StructureType structure = GameState.WorldTiles[point.X, point.Y].Structure;
                    // Only wood and brick wall structures qualify; the fill then passes null
                    // ground and StructureType.None.
                    if (structure is not (StructureType.WallWood or StructureType.WallBrick))
                    {
                        return false;
                    }

                    WorldTileService.SendFillRectangle(new Rectangle(point, new Point(1, 1)), null, StructureType.None);
                    return true;
                };
                CursorIconFrame = 2;
                break;
            case "service:remove_all_walls":
                _onTryPlace = (point, _) =>
                {
                    // Returns true whatever TryRemoveWallAtPoint finds.
                    EntityManager.TryRemoveWallAtPoint(point);
                    return true;
                };
                CursorIconFrame = 2;
                break;
            case "service:demolish_building":
                _onTryPlace = TryDemolishAtPoint;
                CursorIconFrame = 1;
                break;
            case "service:remove_crop":
                _onTryPlace = (point, _) =>
                {
                    // Tiles without a crop return false before TryRemoveCrop is called.
                    if (!GameState.Crops.ContainsKey(point))
                    {
                        return false;
                    }

                    CropManager.TryRemoveCrop(point);
                    return true;
                };
                CursorIconFrame = 1;
                break;
        }
    }

    private static bool TryDemolishAtPoint(Point point, Guid? townId)
    {
        var desktop = ConstructionModeManager.Instance.CalratecDesktop;
        // Only one modal at a time: a click while a confirmation is already open does nothing.
        if (CandideModalWindow.ModalAlreadyExists(desktop))
        {
            return false;
        }

        // Demolition needs a town; without one, or if the town id is not found, no building is
        // searched.
        if (!townId.HasValue)
        {
            return false;
        }

        if (!GameState.TryGetTown(townId.Value, out var town))
        {
            return false;
        }

        // Candidates are only this town's buildings whose tile bounds contain the point, and the
        // first match decides.
        foreach (Guid buildingId in town.Model.BuildingIds)
        {
            if (GameState.TryGetBuilding(buildingId, out var targetBuilding) && targetBuilding.Model.TileBounds.Contains(point))
            {
                // Count includes the core itself, so Count > 1 means other buildings remain; a
                // town that has only its core can demolish it.
                if (targetBuilding.Model.BuildingTypeId == "town_core" && town.Model.BuildingIds.Count > 1)
                {
                    CandideModalWindow.ShowErrorModal(desktop, StringDefinitions.GetString("Constructions_DemolishTownCoreError"));
                    return false;
                }

                var buildingConstruction = ConstructionDataBase.GetConstructionOrMissing(targetBuilding.Model.ConstructionId);
                // UI input is enabled while the modal is open, and both the confirm and cancel
                // callbacks disable it again.
                ControllerUiInputSystem.DisableUiTemporarily = false;
                CandideModalWindow.ShowConfirmationModal(desktop,
                    StringDefinitions.GetFormatString("Constructions_DemolishConfirmation", buildingConstruction.Name.GetTranslation()),
                    () =>
                    {
                        BuildingsManager.TryRemoveBuilding(targetBuilding.Model.Id);
                        ControllerUiInputSystem.DisableUiTemporarily = true;
                    },
                    () =>
                    {
                        ControllerUiInputSystem.DisableUiTemporarily = true;
                    });
                // True means the modal was shown; the building is removed only if the player
                // confirms.
                return true;
            }
        }

        // Decorations are searched across all of GameState.Decorations, not only those of the
        // town.
        foreach (var (_, targetDecoration) in GameState.Decorations)
        {
            if (!targetDecoration.Model.TileBounds.Contains(point)) continue;

            var decorationConstruction = ConstructionDataBase.GetConstructionOrMissing(targetDecoration.Model.ConstructionId);
            ControllerUiInputSystem.DisableUiTemporarily = false;
            CandideModalWindow.ShowConfirmationModal(desktop,
                StringDefinitions.GetFormatString("Constructions_DemolishConfirmation", decorationConstruction.Name.GetTranslation()),
                () =>
                {
                    DecorationsManager.TryRemoveDecoration(targetDecoration.Model.Id);
                    ControllerUiInputSystem.DisableUiTemporarily = true;
                },
                () =>
                {
                    ControllerUiInputSystem.DisableUiTemporarily = true;
                });
            return true;
        }

        // Last fallback tries to remove a fortification, and false is returned whatever that call
        // does.
        EntityManager.TryRemoveFortificationInTileBounds(point);
        return false;
    }
}
