/*
 * Shows furniture pieces as a wrapped, centred grid of sprites that can be hovered, clicked or
 * stepped through with a controller, in one of three modes: owned pieces, style and rotation
 * choice for one piece, or craftable recipes. A SetUp method builds a list of (furniture,
 * rotation, alternate, style) entries, where null entries act as row breaks, and
 * LayoutFurnitureOptionsToShow turns that list into Placements. Hover tests, drawing, measuring,
 * navigation and tooltips all read Placements. Each frame, Update recomputes the hovered entry
 * from the mouse and chooses the tooltip source, while SelectOption stores the selection and
 * raises SelectionChanged. Placement rects are kept in unscaled units and multiplied by
 * CandideUiSystem.Scale only when drawn, measured or reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.JobUiNew.State;
using Calratec.CandideUI.Tooltip;
using Calratec.Database.Doodad;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.World;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.GameModels;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Text;
using Calratec.CalratecUI;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Calratec.PlayerMode.Furniture;

/// <summary>
/// Acts both as a UI element and as its own tooltip provider: GetTooltipContent, the anchor points
/// and TooltipHasBeenUpdated come from this class, and _tooltipRect ties the anchors to whichever
/// entry the tooltip last described.
/// </summary>
public class FurnitureListView : CandideUiElement, ITooltipContent
{
    /// <summary>
    /// Layout result in row order, pairing each option key (furniture id, rotation index, alternate
    /// index, style index) with its rect in unscaled local units. It is cleared and rebuilt by
    /// every layout pass, and a key repeated in the source list appears here more than once.
    /// </summary>
    public readonly List<((string furnitureId, int rot, int alt, int style) furnitureOption, RectangleF placement)> Placements = new();

    /// <summary>
    /// The key need not be present in Placements. SelectedPlacementRect is where controller
    /// navigation starts, so the two are normally set together; SetUpRotationAndStyleView's
    /// blackout path and Clear reset only the key.
    /// </summary>
    public (string furnitureId, int rot, int alt, int style)? SelectedFurnitureOption = null;
    public RectangleF SelectedPlacementRect = default;

    /// <summary>
    /// Recomputed from the mouse on every Update. HoveredPlacementRect keeps its last value when
    /// nothing is hovered, and StyleSelect mode never writes it.
    /// </summary>
    public (string furnitureId, int rot, int alt, int style)? HoveredFurnitureOption = null;
    public RectangleF HoveredPlacementRect = default;

    /// <summary>
    /// Padding unit for the layout: each item takes its frame width plus Spacing * 2 + 4, and each
    /// row gets Spacing * 4 of extra height.
    /// </summary>
    public int Spacing = 2;
    /// <summary>
    /// Compared against a recipe's level requirement in Crafting mode; the result decides
    /// selectability, greying and which tooltip lines are shown.
    /// </summary>
    public int CraftingLevel = 0;

    /// <summary>
    /// Read only by SetUpRecipeView, as an ordinal, case-sensitive substring test on the translated
    /// display name; null or whitespace disables the filter.
    /// </summary>
    public string FilterText;
    public string FilterTag;

    /// <summary>
    /// Chooses the hover rules in Update, the extra checks in CanSelectOption, the look of each
    /// sprite in InternalDraw and the tooltip lines.
    /// </summary>
    public ViewStyle FurnitureViewStyle = ViewStyle.Inventory;
    
    /// <summary>
    /// Counted down in seconds by Update in Inventory mode when no controller is active. Once it
    /// reaches zero or below, a selection whose stored amount is missing or not positive is
    /// dropped, so a positive value postpones that check.
    /// </summary>
    public float SkipCheckStorageTimer = 0;
    
    /// <summary>
    /// Written by GetTooltipContentBase from the selected or hovered rect and read by the two
    /// anchor point properties.
    /// </summary>
    private RectangleF _tooltipRect = default;

    /// <summary>
    /// Set by SetUpRotationAndStyleView. In StyleSelect mode it turns off mouse hovering and
    /// switches drawing to the blacked-out styles.
    /// </summary>
    private bool _blackOutOptions;

    /// <summary>
    /// The argument is CanSelectOption for the newly selected key, or false when Clear empties the
    /// view.
    /// </summary>
    public event Action<bool> SelectionChanged;
    /// <summary>
    /// Raised only after a controller move has actually changed the selection.
    /// </summary>
    public event Action ControllerSelectionChanged;

    /// <summary>
    /// If Placements is empty, nothing is selected.
    /// </summary>
    public void TrySelectFirstElement()
    {
        // Takes the first entry in layout order, and only when nothing is selected yet, so an
        // existing selection survives repeated calls.
        if (!SelectedFurnitureOption.HasValue && Placements.Count > 0)
        {
            var placement = Placements.FirstOrDefault();
            SelectOption(placement.furnitureOption, placement.placement);
        }
    }

    /// <summary>
    /// Returns false for a null id, an unknown id, a doodad missing from the database or one
    /// without the furniture render flag. It then applies the mode rule: Crafting rejects a piece
    /// above CraftingLevel unless it is already owned, Inventory needs an entry in
    /// FurnitureAmounts, and StyleSelect adds no check.
    /// </summary>
    public bool CanSelectOption((string furnitureId, int rot, int alt, int style) furnitureOption)
    {
        if (furnitureOption.furnitureId == null)
            return false;
        
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureOption.furnitureId, out var furnitureData))
            return false;

        // rot and alt must be valid indices into Rotations, since they are used directly; Item1 of
        // the rotation entry is the doodad id.
        var doodadId = furnitureData.Rotations[furnitureOption.rot][furnitureOption.alt].Item1;

        if (!DoodadDatabaseManager.TryGetEntityBaseData(doodadId, out var doodad))
            return false;
        
        if (!doodad.Mask.HasFlags(Shared.Entity.Components.Component.FURNITURE_RENDER_COMPONENT))
            return false;
        
        if (FurnitureViewStyle == ViewStyle.Crafting)
        {
            // With no recipe this is null, and the lifted comparison null > CraftingLevel is
            // false, so pieces without a recipe pass the level check.
            int? levelRequirement = furnitureData.Recipe?.LevelRequirement;
            if (levelRequirement > CraftingLevel && !PlayerGameState.FurnitureAmounts.ContainsKey(furnitureOption.furnitureId))
            {
                return false;
            }
        }
        else if (FurnitureViewStyle == ViewStyle.Inventory)
        {
            // Only the presence of the key is checked, so an entry stored with amount 0 is still
            // selectable here.
            if (!PlayerGameState.FurnitureAmounts.ContainsKey(furnitureOption.furnitureId))
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Does not call CanSelectOption before storing the key. The sound plays and SelectionChanged
    /// fires even for a reselection or an unselectable key, with selectability passed as the event
    /// argument; mouse clicks filter through CanSelectOption first, while controller moves do not.
    /// </summary>
    public void SelectOption((string furnitureId, int rot, int alt, int style) furnitureOption, RectangleF placement)
    {
        SoundPlayer.PlayEventOneShot("event:/interface/furniture/ui_furniture_select", 1f, 1f);
        SelectedFurnitureOption = furnitureOption;
        SelectedPlacementRect = placement;
        SelectionChanged?.Invoke(CanSelectOption(furnitureOption));
    }

    /// <summary>
    /// Makes sure something is selected, then moves the selection to the best entry in the pushed
    /// direction.
    /// </summary>
    public override bool OnControllerNavigation(ControllerNavigation navigation)
    {
        if (!SelectedFurnitureOption.HasValue)
        {
            TrySelectFirstElement();
        }
        
        // Still nothing selected after the attempt means Placements is empty; the method returns
        // true without any change.
        if (!SelectedFurnitureOption.HasValue)
        {
            return true;
        }

        var selectedData = SelectedFurnitureOption.Value;
        // The search starts from SelectedPlacementRect rather than from a fresh lookup of the key,
        // so a stale rect moves the starting point.
        if (GetClosestFocusableToElementAngle(selectedData, SelectedPlacementRect, navigation.ToVector2(), ControllerNavigationExtensions.MaxAngleDeviation) is { } iTem)
        {
            SelectOption(iTem.furnitureOption, iTem.placement);
            ControllerSelectionChanged?.Invoke();
            // Marks the tooltip as changed because, with a controller, tooltip content follows the
            // selection instead of the hover.
            TooltipHasBeenUpdated = true;
            return true;
        }

        // No entry lies within the allowed angle of the direction, so the selection stays where it
        // was.
        return false;
    }

    /// <summary>
    /// Lists every known piece that fits the current world mode, each shown as rotation 0,
    /// alternate 0, style 0. Pieces are grouped by placement criterion and first tag, and no row
    /// breaks are inserted between groups.
    /// </summary>
    public void SetUpSidebarView()
    {
        var allToShow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();

        bool interior = WorldHandler.Mode == WorldHandler.WorldMode.Interior;
        // When the mode is neither Interior nor Exterior, both flags are false and no piece is
        // filtered out by its criterion.
        bool exterior = WorldHandler.Mode == WorldHandler.WorldMode.Exterior;

        // Case-insensitive ordinal ordering of keys decides the group order; inside a group,
        // pieces keep the enumeration order of DataMap.
        var sortByTag = new SortedDictionary<string, List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>>(StringComparer.OrdinalIgnoreCase);
        
        foreach (var dt in FurnitureDataBase.DataMap.Values)
        {
            if (dt.PlacementCriteria == FurnitureData.FurniturePlacementCriteria.Exterior && interior)
            {
                continue;
            }
            
            if (dt.PlacementCriteria == FurnitureData.FurniturePlacementCriteria.Interior && exterior)
            {
                continue;
            }
            
            // A piece whose first rotation's first alternate has no doodad is left out, because
            // that doodad supplies the sprite shown in this view.
            if (!DoodadDatabaseManager.TryGetEntityBaseData(dt.Rotations[0][0].Item1, out var doodad)) continue;
            
            // Leading digit of the sort key, so Exterior groups come first, then Any, then
            // Interior, then any other criterion.
            int preSort = dt.PlacementCriteria switch
            {
                FurnitureData.FurniturePlacementCriteria.Exterior => 0,
                FurnitureData.FurniturePlacementCriteria.Any => 1,
                FurnitureData.FurniturePlacementCriteria.Interior => 2,
                _ => 3,
            };

            // Example: an Any piece tagged "Lamp" gets "1Lamp" and an Exterior piece tagged "Tree"
            // gets "0Tree", so the tree group comes first. A piece with no tags gets just "0",
            // which sorts before "0Tree".
            string sortKey = $"{preSort}{dt.Tags.FirstOrDefault()}";

            if (!sortByTag.TryGetValue(sortKey, out var typeElements))
            {
                typeElements = [(dt, 0, 0, 0)];       // Add to list
                sortByTag[sortKey] = typeElements;    // Assign to dict
            }
            else
            {
                typeElements.Add((dt, 0, 0, 0));    // Add to list
            }
        }

        // Flattens the groups in key order into one continuous list; because there are no null
        // entries, rows wrap only on width.
        foreach (var typeElements in sortByTag.Values)
        {
            allToShow.AddRange(typeElements);
        }

        LayoutFurnitureOptionsToShow(allToShow);
    }

    /// <summary>
    /// Shows every alternate and style of one rotation and selects the given key. It returns
    /// without touching the current layout when the id is unknown.
    /// </summary>
    public void SetUpStyleView(string furnitureId, int currentRotation, int currentAlternate, int currentStyle)
    {
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
        {
            return;
        }
        
        var furnitureToShow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();

        // currentRotation must be a valid index into Rotations.
        for (int i = 0; i < furnitureData.Rotations[currentRotation].Length; i++)
        {
            var value = furnitureData.Rotations[currentRotation][i];
            if (DoodadDatabaseManager.TryGetEntityBaseData(value.Item1, out var doodad))
            {
                // Item3 holds one frame-index array per style, so each style index becomes its own
                // entry.
                for (int j = 0; j < value.Item3.Length; j++)
                {
                    (FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex) element = (furnitureData, currentRotation, i, j);
                    
                    furnitureToShow.Add(element);
                }

                // When Item4 is set, a null entry follows, which ends the row after this
                // alternate.
                if (value.Item4)
                {
                    furnitureToShow.Add((null, 0, 0, 0));
                }
            }
        }
        
        LayoutFurnitureOptionsToShow(furnitureToShow);

        var selectedFurnitureOption = (furnitureId, currentRotation, currentAlternate, currentStyle);
        SelectedFurnitureOption = selectedFurnitureOption;
        // If the key was not laid out, the rect becomes the default empty rect, and navigation
        // then measures from that point.
        SelectedPlacementRect = GetOptionPlacement(selectedFurnitureOption);
    }

    /// <summary>
    /// Linear search using tuple equality on all four key parts; the first match wins, and a miss
    /// returns the default rect.
    /// </summary>
    private RectangleF GetOptionPlacement((string furnitureId, int rot, int alt, int style) selectedFurnitureOption)
    {
        foreach (var build in Placements)
        {
            if (build.furnitureOption == selectedFurnitureOption)
            {
                return build.placement;
            }
        }
        
        return default;
    }

    /// <summary>
    /// Shows every rotation, alternate and style of one piece, either in the piece's manual order
    /// or in index order. With blackOutOptions set, the selection is cleared and the view is drawn
    /// blacked out.
    /// </summary>
    public void SetUpRotationAndStyleView(string furnitureId, int currentRotation, int currentAlternate, int currentStyle, bool blackOutOptions = false)
    {
        if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var furnitureData))
        {
            return;
        }
        
        var furnitureToShow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();

        var manualStyleOrder = furnitureData.ManualStyleOrderView;
        
        // Each group is a list of (rotation, alternate, style) triples, and a null row break
        // follows every group. This path does not check doodads, but the layout skips entries
        // whose doodad is missing.
        if (manualStyleOrder != null)
        {
            foreach (var group in manualStyleOrder)
            {
                foreach (var subGroup in group)
                {
                    int i = subGroup.Item1;
                    int j = subGroup.Item2;
                    int k = subGroup.Item3;
                    
                    (FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex) element = (furnitureData, i, j, k);
                    
                    furnitureToShow.Add(element);
                }

                furnitureToShow.Add((null, 0, 0, 0));
            }
        }
        else
        {
            // Without a manual order, entries are listed rotation by rotation and alternate by
            // alternate, with a row break after each alternate whose Item4 is set.
            for (int i = 0; i < furnitureData.Rotations.Length; i++)
            {
                for (int j = 0; j < furnitureData.Rotations[i].Length; j++)
                {
                    var value = furnitureData.Rotations[i][j];
                    if (DoodadDatabaseManager.TryGetEntityBaseData(value.Item1, out var doodad))
                    {
                        for (int k = 0; k < value.Item3.Length; k++)
                        {
                            (FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex) element = (furnitureData, i, j, k);
                    
                            furnitureToShow.Add(element);
                        }

                        if (value.Item4)
                        {
                            furnitureToShow.Add((null, 0, 0, 0));
                        }
                    }
                }
            }
        }

        LayoutFurnitureOptionsToShow(furnitureToShow);

        // Stored after the layout; Update and InternalDraw read it from the next frame on.
        _blackOutOptions = blackOutOptions;
        if (_blackOutOptions)
        {
            // Only the key is cleared, so SelectedPlacementRect keeps its old value;
            // SelectionChanged is not raised on either branch.
            SelectedFurnitureOption = null;
        }
        else
        {
            var selectedFurnitureOption = (furnitureId, currentRotation, currentAlternate, currentStyle);
            SelectedFurnitureOption = selectedFurnitureOption;
            SelectedPlacementRect = GetOptionPlacement(selectedFurnitureOption);
        }
    }

    /// <summary>
    /// Lists the pieces named by the job state, in the state's order, after the FilterText test.
    /// Unknown ids are skipped and repeated ids appear twice; unlike the sidebar, pieces are not
    /// filtered by world mode.
    /// </summary>
    public void SetUpRecipeView(JobFurnitureState furnitureState)
    {
        var allToShow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();

        var sortByTag = new SortedDictionary<string, List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>>(StringComparer.OrdinalIgnoreCase);
        
        foreach (var furnitureId in furnitureState.Furnitures)
        {
            if (!FurnitureDataBase.DataMap.TryGetValue(furnitureId, out var dt)) continue;
            
            // Whitespace-only filter text counts as no filter. Otherwise the translated name must
            // contain the text exactly, including case.
            if (!string.IsNullOrWhiteSpace(FilterText) && !dt.DisplayNameKey.GetTranslation().Contains(FilterText))
            {
                continue;
            }
            
            // Same grouping as SetUpSidebarView: a missing base doodad excludes the piece, and the
            // key is the criterion digit plus the first tag.
            if (!DoodadDatabaseManager.TryGetEntityBaseData(dt.Rotations[0][0].Item1, out var doodad)) continue;
            
            int preSort = dt.PlacementCriteria switch
            {
                FurnitureData.FurniturePlacementCriteria.Exterior => 0,
                FurnitureData.FurniturePlacementCriteria.Any => 1,
                FurnitureData.FurniturePlacementCriteria.Interior => 2,
                _ => 3,
            };

            string sortKey = $"{preSort}{dt.Tags.FirstOrDefault()}";

            if (!sortByTag.TryGetValue(sortKey, out var typeElements))
            {
                typeElements = [(dt, 0, 0, 0)];       // Add to list
                sortByTag[sortKey] = typeElements;    // Assign to dict
            }
            else
            {
                typeElements.Add((dt, 0, 0, 0));      // Add to list
            }
        }

        foreach (var typeElements in sortByTag.Values)
        {
            allToShow.AddRange(typeElements);
        }

        LayoutFurnitureOptionsToShow(allToShow);
    }

    /// <summary>
    /// Works in two passes. The first splits the entries into rows and records each row's used
    /// width and height. The second centres each row horizontally and writes the final rects into
    /// Placements, bottom-aligning sprites within their row.
    /// </summary>
    private void LayoutFurnitureOptionsToShow(List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)> furnitureToShowList)
    {
        // Placements drives InternalMeasure, so the measured height is invalidated before the list
        // changes.
        InvalidateMeasure();
        Placements.Clear();

        // Falls back to 256 units when no width is set, then keeps 8 units as side margin; for
        // example, 256 gives 248 usable units.
        int fullSpaceWidth = (Width ?? 256) / 1;
        fullSpaceWidth -= 8;
        int remainingWidth = fullSpaceWidth;

        Vector2 currentTopLeft = new Vector2(0, 6);

        int currentLineHeight = 0;
        
        var rows = new List<(List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)> furnitureToShowList , int widthUsed, int lineHeight)>();
        var currentRow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();
        
        // Closes the current row even when it is empty, so a null entry directly after a wrap, or
        // two nulls in a row, adds an empty row of height Spacing * 4 as a vertical gap.
        void PreLayoutNewLine()
        {
            rows.Add((currentRow, fullSpaceWidth - remainingWidth, currentLineHeight + Spacing * 4));
            remainingWidth = fullSpaceWidth;
            currentTopLeft.X = 0;
            currentTopLeft.Y += currentLineHeight + Spacing * 8;
            currentLineHeight = 0;
            
            currentRow = new List<(FurnitureData furnitureData, int rotation, int rotationOptionIndex, int variationIndex)>();
        }
        
        foreach (var (furnitureData, currentRotation, currentRotationIndex, currentVariationIndex) in furnitureToShowList)
        {
            // Empty
            if (furnitureData == null)
            {
                PreLayoutNewLine();
                continue;
            }
            
            var value = furnitureData.Rotations[currentRotation][currentRotationIndex];

            if (DoodadDatabaseManager.TryGetEntityBaseData(value.Item1, out var doodad))
            {
                var sprite = doodad.SpriteSheet;
                // The first frame of the chosen style's frame list is the one measured and drawn.
                int frameIndex = value.Item3[currentVariationIndex][0];

                // Example with Spacing 2: a 40-unit frame takes 40 + 4 + 4 = 48 units. Five of
                // these fill 240 of 248 units, so the sixth wraps to a new row.
                int width = sprite.GetFrame(frameIndex).Width + Spacing * 2 + 4;
                
                // The wrap happens before the item is added, so an item wider than the whole line
                // is placed on its own row after an empty one.
                if (remainingWidth < width)
                {
                    PreLayoutNewLine();
                }
                
                remainingWidth -= width;
                // Row height comes from the sheet's SpriteHeight, while the second pass places
                // each sprite by its own frame height.
                currentLineHeight = Math.Max(currentLineHeight, sprite.SpriteHeight);
                
                currentRow.Add((furnitureData, currentRotation, currentRotationIndex, currentVariationIndex));
            }
        }
        
        // The last row has no break after it, so it is added here unless it is empty, as it is
        // after a trailing null entry.
        if (currentRow.Count > 0)
        {
            rows.Add((currentRow, fullSpaceWidth - remainingWidth, currentLineHeight + Spacing * 4));
        }

        int layoutY = 6;
        foreach (var (row, widthUsed, lineHeight) in rows)
        {
            // Centres the row. Example: 240 of 248 units used gives (248 - 240) / 2 - 2 = 2 as the
            // starting x.
            int layoutX = (fullSpaceWidth - widthUsed) / 2 - 2;

            currentLineHeight = lineHeight;
            
            foreach (var (furnitureData, currentRotation, currentRotationIndex, currentVariationIndex) in row)
            {
                var value = furnitureData.Rotations[currentRotation][currentRotationIndex];
                
                if (DoodadDatabaseManager.TryGetEntityBaseData(value.Item1, out var doodad))
                {
                    var sprite = doodad.SpriteSheet;
                    int frameIndex = value.Item3[currentVariationIndex][0];
                    var frame = sprite.GetFrame(frameIndex);

                    // The bottom of every sprite sits at layoutY + lineHeight - Spacing. Example:
                    // lineHeight 48, Spacing 2 and a 30-unit frame at layoutY 6 give y = 6 + 48 -
                    // 2 - 30 = 22, with x offset by Spacing.
                    var position = new Vector2(layoutX, layoutY) + new Vector2(Spacing, currentLineHeight - Spacing - frame.Height);
                    Placements.Add((
                        (furnitureData.Id, currentRotation, currentRotationIndex, currentVariationIndex),
                        new RectangleF(position, frame.Size.ToVector2())));

                    // Must match the width formula of the first pass; otherwise the row width used
                    // for centring no longer equals the width actually consumed.
                    int width = frame.Width + Spacing * 2 + 4;
                    layoutX += width;
                }
            }

            layoutY += lineHeight;
        }
    }
    
    public override void Update(GameTime gameTime)
    {
        // Converts the mouse position from window pixels into this element's unscaled local units,
        // the same space the Placements rects use.
        var mousePos = (MouseUiInputSystem.MouseWindowPosition - Transform.Matrix.Translation.ToVector2()) / CandideUiSystem.Scale;

        if (FurnitureViewStyle == ViewStyle.Inventory)
        {
            // Remembered so the tooltip is refreshed only when the hovered entry changes.
            var last = HoveredFurnitureOption;
            
            HoveredFurnitureOption = null;
            if (IsHovered)
            {
                foreach (var build in Placements)
                {
                    // Only pieces with a positive stored amount can be hovered, so pieces that are
                    // missing or have zero left show no tooltip and cannot be clicked.
                    if (PlayerGameState.FurnitureAmounts.TryGetValue(build.furnitureOption.furnitureId, out int buildingCount) && buildingCount > 0 && build.placement.Contains(mousePos))
                    {
                        HoveredFurnitureOption = build.furnitureOption;
                        HoveredPlacementRect = build.placement;
                        break;
                    }
                }
            }
        
            if (last != HoveredFurnitureOption)
            {
                TooltipHasBeenUpdated = true;
            }

            // Selection pruning runs only for mouse use, so with a controller the selection stays
            // even after the stock is used up.
            if (!CandideUiSystem.ControllerEnabled)
            {
                SkipCheckStorageTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (SkipCheckStorageTimer <= 0 && SelectedFurnitureOption != null)
                {
                    if (!PlayerGameState.FurnitureAmounts.TryGetValue(SelectedFurnitureOption.Value.furnitureId, out int buildingCount) || buildingCount <= 0)
                    {
                        SelectedFurnitureOption = null;
                        SelectedPlacementRect = default;
                    }
                }
            }
        }
        else if (FurnitureViewStyle == ViewStyle.StyleSelect)
        {
            // StyleSelect hover neither updates HoveredPlacementRect nor flags a tooltip update,
            // because this mode shows no tooltip.
            HoveredFurnitureOption = null;
            if (IsHovered && !_blackOutOptions)
            {
                foreach (var build in Placements)
                {
                    // Hit-tests a copy of the rect enlarged by 4 units, so small style sprites are
                    // easier to hover; the first match in layout order wins.
                    if (build.placement.InflateReturnCopy(4, 4).Contains(mousePos))
                    {
                        HoveredFurnitureOption = build.furnitureOption;
                        break;
                    }
                }
            }
        }
        else if (FurnitureViewStyle == ViewStyle.Crafting)
        {
            // In Crafting mode every placed entry is hoverable, whether owned or not.
            var last = HoveredFurnitureOption;
            
            HoveredFurnitureOption = null;
            if (IsHovered)
            {
                foreach (var build in Placements)
                {
                    if (build.placement.Contains(mousePos))
                    {
                        HoveredFurnitureOption = build.furnitureOption;
                        HoveredPlacementRect = build.placement;
                        break;
                    }
                }
            }
        
            if (last != HoveredFurnitureOption)
            {
                TooltipHasBeenUpdated = true;
            }
        }

        // With a controller, the tooltip follows the selection; with a mouse, it follows the
        // hover. StyleSelect never gets a tooltip source.
        if (CandideUiSystem.ControllerEnabled)
        {
            if (SelectedFurnitureOption == null || FurnitureViewStyle == ViewStyle.StyleSelect)
            {
                GetTooltipContent = null;
            }
            else
            {
                GetTooltipContent = GetTooltipContentBase;
            }
        }
        else
        {
            if (HoveredFurnitureOption == null ||  FurnitureViewStyle == ViewStyle.StyleSelect)
            {
                GetTooltipContent = null;
            }
            else
            {
                GetTooltipContent = GetTooltipContentBase;
            }
        }
    }

    /// <summary>
    /// Selects the hovered entry together with its stored rect, but only if CanSelectOption accepts
    /// it; clicks on empty space do nothing.
    /// </summary>
    public override void OnMouseFullClick()
    {
        base.OnMouseFullClick();

        if (HoveredFurnitureOption is not { } hoveredOption)
            return;
        
        if (!CanSelectOption(hoveredOption))
            return;
        
        SelectOption(hoveredOption, HoveredPlacementRect);
    }

    
    
    /// <summary>
    /// Draws every placement with the visual chosen from mode, ownership, level, selection and
    /// hover, then draws the count badge where an amount is known.
    /// </summary>
    protected override void InternalDraw(UiRenderContext context)
    {
        if (Placements.Count == 0) return;

        var shader = DeferredRenderer.SpriteColorShader;
        // The technique is chosen once; DrawFurnitureSprite changes only the LerpColor parameter
        // between draws and re-selects the same technique in the white-outline cases.
        shader.CurrentTechnique = shader.Techniques["Color"];
        // Nearest filtering keeps the scaled pixel sprites sharp.
        context.SetTextureFiltering(UiRenderContext.TextureFiltering.Nearest);

        int scale = CandideUiSystem.Scale;

        foreach (var (furnitureOption, placement) in Placements)
        {
            if (FurnitureDataBase.DataMap.TryGetValue(furnitureOption.furnitureId, out var furnitureData))
            {
                // Each rotation entry holds the doodad id, rotated bounds, the per-style frame map
                // and the row-break flag; only the id and frame map are used for drawing.
                var (doodadId, rotatedBounds, indexingMap, _) = furnitureData.Rotations[furnitureOption.rot][furnitureOption.alt];

                if (DoodadDatabaseManager.TryGetEntityBaseData(doodadId, out var doodad))
                {
                    var sprite = doodad.SpriteSheet;
                    int frameIndex = indexingMap[furnitureOption.style][0];

                    // Any case not set below keeps this blacked-out look, for example a Crafting
                    // piece that is neither owned nor within level.
                    var visual = ElementVisualStyle.BlackedOut;
                    int amount = 0;
                    // Inventory: an owned entry is Normal, or GreyedOut at amount 0, with a yellow
                    // outline when selected and a white one when hovered; an unowned entry shows
                    // only the selection outline.
                    if (FurnitureViewStyle == ViewStyle.Inventory)
                    {
                        if (PlayerGameState.FurnitureAmounts.TryGetValue(furnitureOption.furnitureId, out amount))
                        {
                            visual = ElementVisualStyle.Normal;
                          
                            if (amount == 0)
                            {
                                visual = ElementVisualStyle.GreyedOut;

                                if (Equals(SelectedFurnitureOption, furnitureOption))
                                {
                                    visual = ElementVisualStyle.GreyedOutYellowOutline;
                                }
                                else if (Equals(HoveredFurnitureOption, furnitureOption))
                                {
                                    visual = ElementVisualStyle.GreyedOutWhiteOutline;
                                }
                            }
                            else if (Equals(SelectedFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalYellowOutline;
                            }
                            else if (Equals(HoveredFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalWhiteOutline;
                            }
                        }
                        else if (Equals(SelectedFurnitureOption, furnitureOption))
                        {
                            visual = ElementVisualStyle.BlackedOutYellowOutline;
                        }
                    }
                    else if (FurnitureViewStyle == ViewStyle.StyleSelect)
                    {
                        // StyleSelect: the blackout flag decides the base look, and the selection
                        // outline takes precedence over the hover outline.
                        if (_blackOutOptions)
                        {
                            visual = ElementVisualStyle.BlackedOut;

                            if (Equals(SelectedFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.BlackedOutYellowOutline;
                            }
                            else if (Equals(HoveredFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.BlackedOutWhiteOutline;
                            }
                        }
                        else
                        {
                            visual = ElementVisualStyle.Normal;
                            
                            if (Equals(SelectedFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalYellowOutline;
                            }
                            else if (Equals(HoveredFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalWhiteOutline;
                            }
                        }
                    }
                    else if (FurnitureViewStyle == ViewStyle.Crafting)
                    {
                        // A null recipe makes this comparison false, so a piece without a recipe
                        // counts as failing the level check when drawn.
                        bool skillCheckPassed = furnitureData.Recipe?.LevelRequirement <= CraftingLevel;
                                
                        // The non-short-circuit | runs TryGetValue in every case, so amount is
                        // filled for the badge even when the level check alone would pass.
                        if (PlayerGameState.FurnitureAmounts.TryGetValue(furnitureOption.furnitureId, out amount) | skillCheckPassed)
                        {
                            visual = ElementVisualStyle.Normal;
                          
                            // An owned piece above the crafting level is drawn greyed out, while a
                            // piece within level is drawn Normal whether owned or not.
                            if (!skillCheckPassed)
                            {
                                visual = ElementVisualStyle.GreyedOut;

                                if (Equals(SelectedFurnitureOption, furnitureOption))
                                {
                                    visual = ElementVisualStyle.GreyedOutYellowOutline;
                                }
                                else if (Equals(HoveredFurnitureOption, furnitureOption))
                                {
                                    visual = ElementVisualStyle.GreyedOutWhiteOutline;
                                }
                            }
                            else if (Equals(SelectedFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalYellowOutline;
                            }
                            else if (Equals(HoveredFurnitureOption, furnitureOption))
                            {
                                visual = ElementVisualStyle.NormalWhiteOutline;
                            }
                        }
                        else if (Equals(SelectedFurnitureOption, furnitureOption))
                        {
                            visual = ElementVisualStyle.BlackedOutYellowOutline;
                        }
                    }

                    // Checked last so that a doodad without the furniture render flag is always
                    // shown as Invalid, whatever the mode decided.
                    if (!doodad.Mask.HasFlags(Shared.Entity.Components.Component.FURNITURE_RENDER_COMPONENT))
                    {
                        visual = ElementVisualStyle.Invalid;
                    }
                    
                    DrawFurnitureSprite(context, shader, sprite, sprite.GetFrame(frameIndex), placement.Position, scale, visual, amount);
                }
            }
        }
    }

    /// <summary>
    /// position is in unscaled units. Pixel offsets are added before multiplying by scale, so a
    /// one-unit offset becomes scale pixels on screen. Outlined styles draw tinted, offset copies
    /// first and the sprite on top; each tinted draw sets LerpColor, applies the shader and then
    /// resets it to null so the next draw is untinted.
    /// </summary>
    private static void DrawFurnitureSprite(UiRenderContext context, Effect shader, SpriteSheet sprite, Rectangle frameRect, Vector2 position, float scale, ElementVisualStyle visual, int amount)
    {
        switch (visual)
        {
            case ElementVisualStyle.GreyedOutYellowOutline:
                shader.Parameters["LerpColor"].SetValue(new Vector4(1f, 0.75f, 0f, 0.75f));
                context.SetShader(shader);
                // x and y step through 0 to 2, so the offsets run from -1 to 1 on each axis around
                // the sprite's position, forming the outline behind it.
                for (int i = 0; i < 9; i++)
                {
                    if (i == 5) continue;
                    int x = (i % 3);
                    int y = (i / 3);
                    context.DrawSprite(sprite, frameRect, (position + new Vector2(x - 1, y - 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 255));
                }
                // The shader is reset before LerpColor is changed for the greyed-out fill drawn on
                // top of the outline.
                context.SetShader(null);
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.7f, 0.7f, 0.7f, 0.4f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                context.SetShader(null);
                break;
            case ElementVisualStyle.GreyedOutWhiteOutline:
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.9f, 0.9f, 0.9f, 0.9f));
                shader.CurrentTechnique = shader.Techniques["Color"];
                context.SetShader(shader);
                for (int i = 0; i < 9; i++)
                {
                    if (i == 5) continue;
                    int x = (i % 3);
                    int y = (i / 3);
                    context.DrawSprite(sprite, frameRect, (position + new Vector2(x - 1, y - 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 255));
                }
                context.SetShader(null);
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.7f, 0.7f, 0.7f, 0.4f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                context.SetShader(null);
                break;
            case ElementVisualStyle.NormalYellowOutline:
                shader.Parameters["LerpColor"].SetValue(new Vector4(1f, 0.75f, 0f, 0.75f));
                context.SetShader(shader);
                for (int i = 0; i < 9; i++)
                {
                    if (i == 5) continue;
                    int x = (i % 3);
                    int y = (i / 3);
                    context.DrawSprite(sprite, frameRect, (position + new Vector2(x - 1, y - 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 255));
                }
                // Normal fill: the sprite is drawn untinted over the outline.
                context.SetShader(null);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                break;
            case ElementVisualStyle.NormalWhiteOutline:
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.9f, 0.9f, 0.9f, 0.9f));
                shader.CurrentTechnique = shader.Techniques["Color"];
                context.SetShader(shader);
                for (int i = 0; i < 9; i++)
                {
                    if (i == 5) continue;
                    int x = (i % 3);
                    int y = (i / 3);
                    context.DrawSprite(sprite, frameRect, (position + new Vector2(x - 1, y - 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 255));
                }
                context.SetShader(null);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                break;
            case ElementVisualStyle.Normal:
                // A translucent copy offset one unit down and right serves as a drop shadow
                // beneath the sprite.
                context.DrawSprite(sprite, frameRect, (position + new Vector2(1, 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 0, 100));
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                break;
            case ElementVisualStyle.GreyedOut:
                context.DrawSprite(sprite, frameRect, (position + new Vector2(1, 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 0, 75));
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.7f, 0.7f, 0.7f, 0.4f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255, 128));
                context.SetShader(null);
                break;
            // Same layout as GreyedOut but with a different tint, marking doodads without the
            // furniture render flag.
            case ElementVisualStyle.Invalid:
                context.DrawSprite(sprite, frameRect, (position + new Vector2(1, 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 0, 75));
                shader.Parameters["LerpColor"].SetValue(new Vector4(0.7f, 0f, 0f, 0.4f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255, 128));
                context.SetShader(null);
                break;
            case ElementVisualStyle.BlackedOutYellowOutline:
                shader.Parameters["LerpColor"].SetValue(new Vector4(1f, 0.75f, 0f, 0.75f));
                context.SetShader(shader);
                for (int i = 0; i < 9; i++)
                {
                    if (i == 5) continue;
                    int x = (i % 3);
                    int y = (i / 3);
                    context.DrawSprite(sprite, frameRect, (position + new Vector2(x - 1, y - 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(0, 0, 255));
                }
                context.SetShader(null);
                shader.Parameters["LerpColor"].SetValue(new Vector4(0x4C / 255f, 0x29 / 255f, 0x1A / 255f, 1f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                context.SetShader(null);
                break;
            // BlackedOut and BlackedOutWhiteOutline have no case of their own and land here: two
            // tinted copies offset diagonally up-left and down-right, then a tinted copy at the
            // position.
            default:
                shader.Parameters["LerpColor"].SetValue(new Vector4(0x31 / 255f, 0x14 / 255f, 0x10 / 255f, 1f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, (position + new Vector2(-1, -1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255, 168));
                context.SetShader(null);
                shader.Parameters["LerpColor"].SetValue(new Vector4(0x73 / 255f, 0x41 / 255f, 0x30 / 255f, 1f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, (position + new Vector2(1, 1)) * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255, 168));
                context.SetShader(null);
                shader.Parameters["LerpColor"].SetValue(new Vector4(0x4C / 255f, 0x29 / 255f, 0x1A / 255f, 1f));
                context.SetShader(shader);
                context.DrawSprite(sprite, frameRect, position * scale, Vector2.One, 0f, Vector2.Zero, new Color(255, 255, 255));
                context.SetShader(null);
                break;
        }

        // The count badge appears only for positive amounts, so StyleSelect, which passes 0, and
        // empty stock show no number.
        if (amount > 0)
        {
            var font = FontManager.OculiTabular.RenderFont;

            var text = amount.ToString();
            var textScale = Vector2.One * 0.7f;
            var textSize = font.MeasureString(text, textScale);
            // Anchors the text's bottom-right corner 5 units beyond the frame's bottom-right
            // corner, by subtracting the measured text size from that point.
            var pos = position * scale + frameRect.Size.ToVector2() * scale + new Vector2(5, 5) * scale - textSize;
            
            // The black copy is shifted by textScale pixels, so it shows as a shadow behind the
            // white text drawn next.
            context.DrawString(font, text, pos + Vector2.One * textScale, Color.Black, textScale);
            context.DrawString(font, text, pos, Color.White, textScale);
        }
    }

    /// <summary>
    /// Height is the lowest placement bottom plus 8 units of margin, converted to pixels; width
    /// takes all available space. Example: a lowest bottom of 60 at scale 3 gives (60 + 8) * 3 =
    /// 204.
    /// </summary>
    protected override Vector2 InternalMeasure(Vector2 availableSize)
    {
        float height = 0;
        foreach (var (_, placement) in Placements)
        {
            height = Math.Max(height, placement.Bottom);
        }
        height += 8;

        return new Vector2(availableSize.X, height * CandideUiSystem.Scale);
    }

    /// <summary>
    /// Empties the layout and both keys, then reports an unselectable state to listeners;
    /// SelectedPlacementRect and HoveredPlacementRect keep their old values.
    /// </summary>
    public void Clear()
    {
        Placements.Clear();
        SelectedFurnitureOption = null;
        HoveredFurnitureOption = null;

        InvalidateMeasure();
        SelectionChanged?.Invoke(false);
    }

    /// <summary>
    /// Selects the first placement with this id, whatever its rotation, alternate or style. It
    /// plays no sound and raises no event, and leaves the selection unchanged when the id is not
    /// laid out.
    /// </summary>
    public void Select(string furnitureId)
    {
        foreach (var (furnitureOption, placement) in Placements)
        {
            if (furnitureOption.furnitureId == furnitureId)
            {
                SelectedFurnitureOption = furnitureOption;
                SelectedPlacementRect = placement;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first matching placement's top-left corner in scaled pixels, relative to this
    /// element. It returns zero when nothing is selected or the selected key is not laid out.
    /// </summary>
    public Vector2 GetSelectionScreenPosition()
    {
        if (SelectedFurnitureOption is not { } selectedOption)
            return Vector2.Zero;
        
        foreach (var (furnitureOption, placement) in Placements)
        {
            if (Equals(furnitureOption, selectedOption))
            {
                return placement.Position * CandideUiSystem.Scale;
            }
        }
        
        return Vector2.Zero;
    }
    
    /// <summary>
    /// Scores every other placement by how well it lines up with targetDir from the reference
    /// rect's centre and how far away it is. Candidates outside the angle limit are skipped, and
    /// the lowest score wins.
    /// </summary>
    public ((string furnitureId, int rot, int alt, int style) furnitureOption, RectangleF placement)? GetClosestFocusableToElementAngle(
        (string furnitureId, int rot, int alt, int style) otherElement, RectangleF otherPlacement, Vector2 targetDir,
        float maxAngleDeviation)
    {
        var otherRect = otherPlacement;
        var otherCenter = otherRect.Center;

        ((string furnitureId, int rot, int alt, int style) furnitureOption, RectangleF placement)? closestChild = null;
        float bestScore = float.MaxValue;
        
        foreach (var (furnitureOption, placement) in Placements)
        {
            // The reference key itself is excluded by comparing all four key parts.
            if (furnitureOption.furnitureId == otherElement.furnitureId
                && furnitureOption.rot == otherElement.rot
                && furnitureOption.alt == otherElement.alt
                && furnitureOption.style == otherElement.style)
            {
                continue;
            }

            var childRect = placement;
            var pointOnRectClosest = childRect.GetClosestPointOnRect(otherCenter);
            
            // If targetDir is a unit vector, this dot product is the cosine of the angle to the
            // candidate's nearest point; NormalizeReturnSafe guards the case where that point is
            // the centre itself.
            var controllerFactor = Vector2.Dot(targetDir, (pointOnRectClosest - otherCenter).NormalizeReturnSafe());
            if (controllerFactor < maxAngleDeviation)
                continue;
            
            // The gap between the two rects, which is smaller for adjacent items than the distance
            // between their centres.
            var distance = childRect.DistanceToOtherRectangle(otherRect);
            // A well-aligned candidate gets a smaller multiplier. Example: one straight ahead
            // (factor 1) with gap 10 and no side offset scores 0.33 * 10 = 3.3, and one at factor
            // 0.8 with gap 5 and side offset 3 scores 0.53 * 8 = 4.24, so the straight one wins.
            var score = (1.33f - controllerFactor) * (distance + Math.Abs(Vector2.Dot(targetDir.ToNormalDirection(), childRect.Center - otherCenter)));
            
            // The strict comparison keeps the earlier entry in layout order when two scores tie.
            if (score < bestScore)
            {
                bestScore = score;
                closestChild = (furnitureOption, placement);
            }
        }
        
        return closestChild;
    }

    /// <summary>
    /// Reassigned on every Update to either GetTooltipContentBase or null.
    /// </summary>
    public Func<IEnumerable<CandideUiElement>> GetTooltipContent { get; set; }

    /// <summary>
    /// With a controller, the anchor sits at the element's left edge at the bottom of the tooltip
    /// rect; with a mouse, it sits at the rect's bottom-left corner. Both are converted to scaled
    /// pixels and nudged 2 units.
    /// </summary>
    public Vector2 LocalLeftAnchorPoint => CandideUiSystem.ControllerEnabled
        ? _tooltipRect.Bottom * CandideUiSystem.Scale * new Vector2(0, 1) + new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale)
        : _tooltipRect.BottomLeft * CandideUiSystem.Scale + new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);

    /// <summary>
    /// With a controller, the anchor uses the element's full width instead of the rect's right
    /// edge, so the tooltip clears the whole list.
    /// </summary>
    public Vector2 LocalRightAnchorPoint => CandideUiSystem.ControllerEnabled
        ? new Vector2(Bounds.Width / CandideUiSystem.Scale, _tooltipRect.Bottom) * CandideUiSystem.Scale + new Vector2(-2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale)
        : _tooltipRect.BottomRight * CandideUiSystem.Scale + new Vector2(2 * CandideUiSystem.Scale, -2 * CandideUiSystem.Scale);
    public Func<CandideTooltipGrowthDirection> GetPreferredTooltipGrowthDirection { get; set; } = () => CandideTooltipGrowthDirection.Left;

    public Func<IEnumerable<CandideUiElement>> GetComparisonTooltipContent { get; set; }
    public bool TooltipHasBeenUpdated { get; set; }

    /// <summary>
    /// Builds the tooltip labels for the selected entry (controller) or the hovered one (mouse),
    /// and first stores that entry's rect so the anchor points follow it. It returns an empty list
    /// when there is no entry, in StyleSelect mode or for an unknown id.
    /// </summary>
    private IEnumerable<CandideUiElement> GetTooltipContentBase()
    {
        (string furnitureId, int rot, int alt, int style) option;
        if(CandideUiSystem.ControllerEnabled)
        {
            if (SelectedFurnitureOption is not null)
            {
                option = SelectedFurnitureOption.Value;
                _tooltipRect = SelectedPlacementRect;
            }
            else
            {
                return [];
            }
        }
        else
        {
            if (HoveredFurnitureOption is not null)
            {
                option = HoveredFurnitureOption.Value;
                _tooltipRect = HoveredPlacementRect;
            }
            else
            {
                return [];
            }
        }

        if (FurnitureViewStyle == ViewStyle.StyleSelect)
        {
            return [];
        }
        
        if (!FurnitureDataBase.DataMap.TryGetValue(option.furnitureId, out var furnitureData))
        {
            return [];
        }

        // amount stays 0 when the piece is not owned, so the amount line shows 0.
        int amount = 0;
        bool hasFurniture = PlayerGameState.FurnitureAmounts.TryGetValue(option.furnitureId, out amount);

        // Controller tooltips use the larger main text style; mouse tooltips use the small one.
        var textStyle = CandideUiSystem.ControllerEnabled ? CandideTextStyle.Main : CandideTextStyle.MainSmall;

        if (FurnitureViewStyle == ViewStyle.Inventory)
        {
            // The description line is added only when a description key exists; otherwise just the
            // name and amount are shown.
            if (furnitureData.DescriptionKey is not {} descriptionKey)
            {
                return
                [
                    new CandideTextLabel
                    {
                        StringId = furnitureData.DisplayNameKey,
                    },
                    new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                        TextStyle = textStyle,
                        TextColor = StyleHelper.TextLightBlue,
                    },
                ];
            }
            
            return
            [
                new CandideTextLabel
                {
                    StringId = furnitureData.DisplayNameKey,
                },
                new CandideTextLabel
                {
                    StringId = descriptionKey,
                    TextStyle = CandideTextStyle.MainItalic,
                    TextColor = StyleHelper.TextDescriptionColor,
                },
                new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                    TextStyle = textStyle,
                    TextColor = StyleHelper.TextLightBlue,
                },
            ];
        }
        else if (FurnitureViewStyle == ViewStyle.Crafting)
        {
            // A piece without a recipe counts as level 0 here, so it gets the plain tooltip
            // whenever CraftingLevel is at least 0.
            int levelRequirement = furnitureData.Recipe?.LevelRequirement ?? 0;

            if (levelRequirement <= CraftingLevel)
            {
                if (furnitureData.DescriptionKey is not {} descriptionKey)
                {
                    return
                    [
                        new CandideTextLabel
                        {
                            StringId = furnitureData.DisplayNameKey,
                        },
                        new CandideTextLabel
                        {
                            Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                            TextStyle = textStyle,
                            TextColor = StyleHelper.TextLightBlue,
                        },
                    ];
                }
            
                return
                [
                    new CandideTextLabel
                    {
                        StringId = furnitureData.DisplayNameKey,
                    },
                    new CandideTextLabel
                    {
                        StringId = descriptionKey,
                        TextStyle = CandideTextStyle.MainItalic,
                        TextColor = StyleHelper.TextDescriptionColor,
                    },
                    new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                        TextStyle = textStyle,
                        TextColor = StyleHelper.TextLightBlue,
                    },
                ];
            }

            // Above the required level but owned: the usual lines plus a warning with the required
            // level.
            if (hasFurniture)
            {
                if (furnitureData.DescriptionKey is not {} descriptionKey)
                {
                    return
                    [
                        new CandideTextLabel
                        {
                            StringId = furnitureData.DisplayNameKey,
                        },
                        new CandideTextLabel
                        {
                            Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                            TextStyle = textStyle,
                            TextColor = StyleHelper.TextLightBlue,
                        },
                        new CandideTextLabel
                        {
                            Text = StringDefinitions.GetFormatString("Buildings_CitizenSkillRequired", levelRequirement.ToString()),
                            TextStyle = textStyle,
                            TextColor = StyleHelper.TextWarningColor,
                        },
                    ];
                }
            
                return
                [
                    new CandideTextLabel
                    {
                        StringId = furnitureData.DisplayNameKey,
                    },
                    new CandideTextLabel
                    {
                        StringId = descriptionKey,
                        TextStyle = CandideTextStyle.MainItalic,
                        TextColor = StyleHelper.TextDescriptionColor,
                    },
                    new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("FurnitureUi_TooltipAmount", amount.ToString()),
                        TextStyle = textStyle,
                        TextColor = StyleHelper.TextLightBlue,
                    },
                    new CandideTextLabel
                    {
                        Text = StringDefinitions.GetFormatString("Buildings_CitizenSkillRequired", levelRequirement.ToString()),
                        TextStyle = textStyle,
                        TextColor = StyleHelper.TextWarningColor,
                    },
                ];
            }
            
            // Neither within level nor owned: only the level warning is shown, in the larger main
            // style even with a mouse.
            return
            [
                new CandideTextLabel
                {
                    Text = StringDefinitions.GetFormatString("Buildings_CitizenSkillRequired", levelRequirement.ToString()),
                    TextStyle = CandideTextStyle.Main,
                    TextColor = StyleHelper.TextWarningColor,
                },
            ];
        }

        // Reached for any mode without its own branch.
        return [];
    }

    /// <summary>
    /// Per-entry draw state combining a base look (BlackedOut, GreyedOut, Normal, or Invalid for a
    /// doodad without the furniture render flag) with an optional outline; DrawFurnitureSprite
    /// switches on it.
    /// </summary>
    private enum ElementVisualStyle
    {
        Invalid = 0,
        BlackedOut = 1,
        GreyedOut = 2,
        Normal = 3,
        BlackedOutWhiteOutline = 4,
        GreyedOutWhiteOutline = 5,
        NormalWhiteOutline = 6,
        BlackedOutYellowOutline = 7,
        GreyedOutYellowOutline = 8,
        NormalYellowOutline = 9,
    }

    /// <summary>
    /// Selects which rules Update, CanSelectOption, InternalDraw and the tooltip apply.
    /// </summary>
    public enum ViewStyle
    {
        Inventory = 0,
        StyleSelect = 1,
        Crafting = 2,
    }
}
