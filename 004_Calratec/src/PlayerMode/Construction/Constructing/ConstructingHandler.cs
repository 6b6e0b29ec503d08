/*
 * Drives construction placement for the player. SetSelectedConstruction chooses what is being
 * placed and picks a placement style. Update turns the cursor into a top-left tile and a biome
 * category each frame. DrawInWorldUi draws the preview. Both Update and DrawInWorldUi pass work to
 * one of four static drawing handlers chosen by PlacementStyle. They pass this instance, so those
 * handlers can read the tile, biome, keybinds and InfinitePlacing, and can clear the selection.
 * Update should run before drawing so that PlacingTopLeftTile and PlacingBiomeCategory match the
 * current cursor.
 */
using Microsoft.Xna.Framework;
using Calratec;
using Calratec.Database;
using Calratec.Input;
using Calratec.Toolkit;
using ObteRa.Models.Town;
using System;
using Calratec.GameModels;
using Calratec.GameModels.Systems;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Construction;

namespace Calratec.PlayerMode.Construction.Constructing
{
    public class ConstructingHandler
    {
        /// <summary>
        /// Raised at the end of each real selection change with the new PlacingConstruction, which
        /// is null when the selection was cleared.
        /// </summary>
        public event EventHandler<PlacingConstruction> SelectedConstructionChanged;

        public PlacingConstruction PlacingConstruction;

        public string PlacingBiomeCategory;

        public Point PlacingTopLeftTile;

        /// <summary>
        /// The drawing handlers treat these keybinds as the place action and the alternate action.
        /// SetSelectedConstruction swaps them for the site-removal tool, and ResetAll restores
        /// them.
        /// </summary>
        public SuperKeybind Primary = Keybinds.UiPrimary;

        public SuperKeybind Secondary = Keybinds.UiSecondary;

        public ConstructionSpaceInfo.PlacementStyle PlacementStyle;
        /// <summary>
        /// True for the Draggable, Rectangle and Line styles. The draggable handler keeps the
        /// selection after a successful place only when this is set.
        /// </summary>
        public bool InfinitePlacing;
        
        /// <summary>
        /// Rectangle is a value type, so moving this copy to the placing tile leaves the caller's
        /// bounds untouched. Only the width and height of constructionTileBounds matter here.
        /// </summary>
        public string GetBiomeCategory(Rectangle constructionTileBounds, Point placingTopLeftTile)
        {
            constructionTileBounds.X = placingTopLeftTile.X;
            constructionTileBounds.Y = placingTopLeftTile.Y;
            return BiomeCategoryHelper.GetBiomeCategory(constructionTileBounds);
        }

        public void SetSelectedConstruction(string constructionId)
        {
            // Re-selecting the current id returns here, with no reset and no event. With nothing
            // selected, a null id also returns here.
            if (PlacingConstruction?.ConstructionId == constructionId)
            {
                return;
            }

            var constructionDefinition = ConstructionDataBase.GetConstructionOrNull(constructionId);

            ResetDrawing();

            // The site-removal tool swaps primary and secondary, so its main action sits on the UI
            // secondary binding. Every other id restores the normal mapping.
            if (constructionId == "service:remove_construction_site")
            {
                Primary = Keybinds.UiSecondary;
                Secondary = Keybinds.UiPrimary;
            }
            else
            {
                Primary = Keybinds.UiPrimary;
                Secondary = Keybinds.UiSecondary;
            }

            // A null or empty id clears the selection instead of creating a placement.
            PlacingConstruction =
                string.IsNullOrEmpty(constructionId) ? null : new PlacingConstruction(constructionId);

            InfinitePlacing = constructionDefinition?.ConstructionSpaceInfo?.PlacingStyle is 
                ConstructionSpaceInfo.PlacementStyle.Draggable or
                ConstructionSpaceInfo.PlacementStyle.Rectangle or 
                ConstructionSpaceInfo.PlacementStyle.Line;

            // Falls back to Single when the id has no definition, so the switches in Update and
            // DrawInWorldUi still get a handled style.
            PlacementStyle = constructionDefinition?.ConstructionSpaceInfo.PlacingStyle ?? ConstructionSpaceInfo.PlacementStyle.Single;
            
            SelectedConstructionChanged?.Invoke(this, PlacingConstruction);
        }

        /// <summary>
        /// Clears the drawing state, the cursor-derived values and the selection without raising
        /// SelectedConstructionChanged.
        /// </summary>
        public void ResetAll()
        {
            ResetDrawing();
            Reset();
            PlacingConstruction = null;

            Primary = Keybinds.UiPrimary;
            Secondary = Keybinds.UiSecondary;
        }

        public void ResetDrawing()
        {
            LineDrawingHandler.Reset();
            DraggableDrawingHandler.Reset();
            RectangleDrawingHandler.Reset();
            SingleDrawingHandler.Reset();
        }
        
        public void Reset()
        {
            PlacingBiomeCategory = null;
            PlacingTopLeftTile = new Point();
        }

        public void Update(TownModel town)
        {
            if (PlacingConstruction == null)
            {
                return;
            }

            var constructionPosition = RtsPlayerInputController.Instance.PlacingPosition;
            var buildingPlot = PlacingConstruction.SpaceInfo.GetMainArea.TileBounds;
            // Centers the plot on the cursor: the position in tiles, plus 0.5, minus half the plot
            // size, truncated toward zero. A cursor 6.25 tiles across with a 3-wide plot gives
            // 6.25 + 0.5 - 1.5 = 5.25, so column 5.
            PlacingTopLeftTile = new Point((int)(constructionPosition.X / SharedGlobals.TileSize + 0.5f - buildingPlot.Width / 2f),
                (int)(constructionPosition.Y / SharedGlobals.TileSize + 0.5f - buildingPlot.Height / 2f));

            // The biome is read for the main area's size, placed at the top-left tile just
            // computed.
            var constructionData = ConstructionDataBase.GetConstructionOrMissing(PlacingConstruction.ConstructionId);
            PlacingBiomeCategory =
                GetBiomeCategory(constructionData.ConstructionSpaceInfo.GetMainArea.TileBounds,
                    PlacingTopLeftTile);

            PlacingConstruction.Update();
            
            // An unknown style throws rather than silently skipping placement.
            switch (PlacementStyle)
            {
                case ConstructionSpaceInfo.PlacementStyle.Single:
                    SingleDrawingHandler.Update(PlacingConstruction, town, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Draggable:
                    DraggableDrawingHandler.Update(PlacingConstruction, town, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Line:
                    LineDrawingHandler.Update(PlacingConstruction, town, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Rectangle:
                    RectangleDrawingHandler.Update(PlacingConstruction, town, this);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void DrawInWorldUi(Microsoft.Xna.Framework.Graphics.SpriteBatch batch)
        {
            // With nothing selected, the overlay for any construction under the cursor is drawn
            // instead of a preview.
            if (PlacingConstruction == null)
            {
                ConstructionSitesSystem.DrawInWorldTileOverlayForConstructionUnderMouse(batch, RtsPlayerInputController.Instance.PlacingPosition);
                return;
            }

            PlacingConstruction.DrawInWorldUi(batch, PlacingTopLeftTile);
            
            switch (PlacementStyle)
            {
                case ConstructionSpaceInfo.PlacementStyle.Single:
                    SingleDrawingHandler.DrawInWorldUi(batch, PlacingConstruction, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Draggable:
                    DraggableDrawingHandler.DrawInWorldUi(batch, PlacingConstruction, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Line:
                    LineDrawingHandler.DrawInWorldUi(batch, PlacingConstruction, this);
                    break;
                case ConstructionSpaceInfo.PlacementStyle.Rectangle:
                    RectangleDrawingHandler.DrawInWorldUi(batch, PlacingConstruction, this);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
