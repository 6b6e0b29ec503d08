/*
 * Shows a draggable town map with one CitizenSlotHolder for each building citizen slot, laid over
 * the map. OnTownsChanged rebuilds the slot holders from the town's building list and centres the
 * map on the town. Update then repositions the holders every frame from the map's tile-to-screen
 * transform, so they follow panning and zoom. The _slots dictionary links slot ids to their
 * holders between these two steps. With a controller, the map cursor drives a simulated mouse over
 * the slots panel, and the dragged citizen's icon is drawn at the map centre.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.TownOverview.DisplayData;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Citizens;
using Calratec.GameModels.Models.Constructions;
using Calratec.Toolkit;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.TownOverview.Components;

public class AbstractMapControl : CandidePanel
{
    public CandideDraggableMap Map;
}

public class TownOverviewMap : AbstractMapControl
{
    private readonly TownOverviewControl _townOverviewControl;
    private readonly CandidePanel _slotsPanel;

    private TownOverviewDisplayData _displayData;
    
    private readonly ControllerMouseSimulator _mouseSimulator;

    /// <summary>
    /// Keyed by slot id; filled by OnTownsChanged and read by UpdateSlotPositions to find each
    /// slot's holder.
    /// </summary>
    private readonly Dictionary<Guid, CitizenSlotHolder> _slots = new();
    
    public TownOverviewMap(TownOverviewControl townOverviewControl)
    {
        _townOverviewControl = townOverviewControl;
        ClipToBounds = true;
        
        // The draw callback renders the shared exterior world map in full-screen context, passing
        // through the offset, scale and centre tile it receives.
        Map = new CandideDraggableMap(
            (context, _, worldRenderOffset, scale, mapCenterTilePos) =>
            {
                var world = ExteriorWorldHandler.WorldMap;
                world.Context = WorldMap.WorldMapContext.FullScreen;
                world.DrawTownMap(context.SpriteBatch, _, worldRenderOffset, scale, mapCenterTilePos);
            })
        {
            Width = Width,
            Height = Height,
            ZoomLevel = 7
        };

        var bg = new CandideImage
        {
            Width = Width, 
            Height = Height, 
            Background = Color.Black,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        _slotsPanel = new CandidePanel { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };

        _mouseSimulator = new ControllerMouseSimulator(_slotsPanel);
        
        AddChild(bg, false);
        AddChild(Map, false);
        AddChild(_slotsPanel, false);
    }

    /// <summary>
    /// Accepts new data only for the same town; once data is set, a different TownId throws. All
    /// slot holders are dropped and rebuilt, so existing holders do not survive a change.
    /// </summary>
    public void OnTownsChanged(TownOverviewDisplayData displayData)
    {
        if (_displayData != null)
        {
            if (_displayData.TownId != displayData.TownId)
            {
                throw new IxbelioDevelopmentException("Never should have come here");
            }
        }

        _displayData = displayData;
        _slotsPanel.ClearChildren();
        _slots.Clear();

        var town = _displayData.Town;
        // A null town leaves the map with no slots and its centre unchanged.
        if (town == null)
        {
            return;
        }
        
        Map.WoldTileCenterPos = town.Model.TileBounds.Center.ToVector2();

        foreach (Guid buildingId in town.Model.BuildingIds)
        {
            if (GameState.TryGetBuilding(buildingId, out Building? building))
            {
                foreach (CitizenSlot citizenSlot in building.CitizenSlots)
                {
                    var slot = new CitizenSlotHolder(_townOverviewControl)
                    {
                        CitizenSlot = citizenSlot
                    };
                    
                    // Indexing rather than Add keeps the last holder if two slots share an id.
                    _slots[citizenSlot.Id] = slot;
                    
                    _slotsPanel.AddChild(slot, false);
                }
            }
        }
    }

    public override void Update(GameTime gameTime)
    {
        if (CandideUiSystem.ControllerEnabled)
        {
            // The simulated cursor follows the map cursor only while this map holds controller
            // focus; otherwise it is cleared.
            if (ControllerUiInputSystem.FocusedElement == GetFocusable())
            {
                _mouseSimulator.SetCursorPosition(Map.CursorPosition);
            }
            else
            {
                _mouseSimulator.SetCursorPosition(null);
            }

            _mouseSimulator.Update();
        }
        
        base.Update(gameTime);

        var town = _displayData.Town;

        if (town != null)
        {
            UpdateSlotPositions(town);
        }
    }

    protected override void InternalDraw(UiRenderContext context)
    {
        base.InternalDraw(context);
        
        if (CandideUiSystem.ControllerEnabled)
        {
            // Draw dragged element
            if (CandideExtendedInteractionsHandler.DraggedContent is CitizenDraggableHolderContent dragged)
            {
                // With a controller, the dragged citizen's icon is drawn at the centre of the map
                // bounds rather than at a pointer position.
                context.DrawIcon(dragged.IconData.GetIcon(IconFlag.Small), Map.ActualBounds.Center.ToVector2(), Vector2.One, 0);
            }
        }
    }

    /// <summary>
    /// Places each building's slots in a grid centred on the building's tile centre. That centre is
    /// transformed to screen space and made relative to this control's screen position.
    /// </summary>
    private void UpdateSlotPositions(ClientTownModel town)
    { 
        Matrix maptT = Map.GetTileToScreenTransform();
        var centerPos = CalculateScreenPosition();

        foreach (var buildingId in town.Model.BuildingIds)
        {
            if (GameState.TryGetBuilding(buildingId, out var building))
            {
                if (building.CitizenSlots.Count == 0)
                    continue;
                
                Vector2 blockOrigin = building.Model.TileBounds.Center.ToVector2();
            
                Vector2 dest = Vector2.Zero;
                VectorExtension.Transform(ref blockOrigin, ref maptT, ref dest);
                var slotPos = dest - centerPos;

                // One slot uses a single column and more slots use two; rows round up. For
                // example, 5 slots give 2 columns and (4 / 2) + 1 = 3 rows, and slot 3 sits at row
                // 1, column 1.
                var columns = building.CitizenSlots.Count > 1 ? 2 : 1;
                var rows = ((building.CitizenSlots.Count - 1) / columns) + 1;
                
                for (int i = 0; i < building.CitizenSlots.Count; i++)
                {
                    var slot = building.CitizenSlots[i];
                    int row = i / columns;
                    int col = i % columns;

                    // A slot added to a building after the last OnTownsChanged has no holder, so
                    // it is skipped with a warning until the next rebuild.
                    if (!_slots.TryGetValue(slot.Id, out var slotView))
                    {
                        WarningHelper.Warning($"{nameof(TownOverviewMap)}: Slots dictionary did not contain slot with ID {slot.Id}. Add it here again perhaps?");
                        continue;
                    }
                    
                    // Cells are 28 units, scaled by the UI scale; subtracting half the grid size
                    // centres the grid on the building. At scale 1 with 3 rows, row 0 gets Top =
                    // slotPos.Y - 42.
                    slotView.Top = (int)(slotPos.Y  + row * 28 * CandideUiSystem.Scale - rows * 28 * CandideUiSystem.Scale / 2f);
                    slotView.Left = (int)(slotPos.X + col * 28 * CandideUiSystem.Scale - columns * 28 * CandideUiSystem.Scale / 2f);
                }
            }
        }
    }
}
