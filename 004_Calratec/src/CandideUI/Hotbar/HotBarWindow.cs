/*
 * A HUD window that shows four hot bar slots and rebuilds their layout whenever the input mode
 * changes. With a controller, the slots form a diamond (top, left, right, bottom) in an 82 by 82
 * panel at the bottom right. Otherwise they sit in a row 28 pixels apart, centered at the bottom.
 * While the window is shown, it forwards inventory changes of the local player's character to
 * every slot. Update refreshes the slots after each build and hides the panel when every slot
 * reports IsHud.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.Entities;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;

namespace Calratec.CandideUI.Hotbar;
public class HotBarWindow : CandideWindow
{
    /// <summary>
    /// The slot array is sized by this constant, but the row layout also hard-codes four slots in
    /// its loop bound and its width.
    /// </summary>
    public const int Slots = 4;
    private readonly HotBarSlot[] _hotBarSlots;
    private readonly CandidePanel _grid;
    
    private readonly CandideHotBarSlot[] _slots = new CandideHotBarSlot[Slots];
    /// <summary>
    /// False after construction or a rebuild, so the next Update calls SlotHasChanged on every slot
    /// once.
    /// </summary>
    private bool _initialized;

    public HotBarWindow(HotBarSlot[] hotBarSlots) : base(WindowGraphics.None)
    {
        _hotBarSlots = hotBarSlots;
        _grid = new CandidePanel();
        BuildUi();
        SetChild(_grid);
    }

    /// <summary>
    /// Records the input mode the current layout was built for; Update compares it with
    /// CandideUiSystem to detect a switch.
    /// </summary>
    private bool _controllerEnabled;

    private void BuildUi()
    {
        _controllerEnabled = CandideUiSystem.ControllerEnabled;
        // The old slot elements are removed and new ones created, so any state held in the
        // previous slots is lost on a rebuild.
        _grid.ClearChildren();
        if (_controllerEnabled)
        {
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Bottom;
            Margin = new CandideThickness(6, 6);
            _grid.Width = 82;
            _grid.Height = 82;
        
            _slots[0] = new CandideHotBarSlot(_hotBarSlots, 0)
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Top,
            };

            _slots[1] = new CandideHotBarSlot(_hotBarSlots, 1)
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
            };

            _slots[2] = new CandideHotBarSlot(_hotBarSlots, 2)
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
            };

            _slots[3] = new CandideHotBarSlot(_hotBarSlots, 3)
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Bottom,
            };
            _grid.AddChild(_slots[0], false);
            _grid.AddChild(_slots[1], false);
            _grid.AddChild(_slots[2], false);
            _grid.AddChild(_slots[3], false);
            return;
        }
        HorizontalAlignment = HorizontalAlignment.Center;
        VerticalAlignment = VerticalAlignment.Bottom;
        Margin = CandideThickness.Zero;
        _grid.Width = 28 * 4;
        _grid.Height = null;
        for (var index = 0; index < 4; index++)
        {
            _slots[index] = new CandideHotBarSlot(_hotBarSlots, index)
            {
                Margin = new CandideThickness(0, 12),
                Left_Pixels = 28 * index,
            };
            _grid.AddChild(_slots[index], false);
            // The row layout refreshes each slot right away; the diamond layout waits for the
            // first pass in Update.
            _slots[index].SlotHasChanged();
            
        }
    }

    protected override void OnWindowShown()
    {
        // This subscription is paired with the unsubscribe in OnWindowClosed, so a closed window
        // stops receiving events.
        SimpleInventoryController.InventoriesChanged += OnInventoriesChanged;
        base.OnWindowShown();
    }

    private void OnInventoriesChanged(GameStateActiveInventoriesArgs args)
    {
        // Only changes to the local player's character inventory matter, and events with a null
        // inventory are ignored.
        if (args.InventoryId != GameState.LocalPlayer.Character.Character.CharacterInventoryModel.InventoryId)
            return;

        if (args.Inventory == null)
            return;

        foreach (var variant in _slots)
        {
            variant.InventoriesHasChanged();
        }
    }

    public void UpdateSlotHasChanged(int index)
    {
        _slots[index].SlotHasChanged();
    }

    public void UpdateSlots()
    {
        for (int i = 0; i < Slots; i++)
        {
            _slots[i].SlotHasChanged();
        }
    }


    protected override void OnWindowClosed()
    {
        SimpleInventoryController.InventoriesChanged -= OnInventoriesChanged;
        base.OnWindowClosed();
    }

    public override void Update(GameTime gameTime)
    {
        if (!_initialized)
        {
            UpdateSlots();
            _initialized = true;
        }
        if (_controllerEnabled != CandideUiSystem.ControllerEnabled)
        {
            // The _initialized check has already run this frame, so the rebuilt slots are
            // refreshed on the following Update.
            _initialized = false;
            BuildUi();
        }
        
        // IsHud stays true only if every slot is in HUD mode, and in that case the slot panel is
        // hidden.
        IsHud = true;
        foreach (var variant in _slots)
        {
            if (variant.IsHud == false)
            {
                IsHud = false;
                break;
            }
        }

        _grid.Visible = !IsHud;
        

        base.Update(gameTime);
    }

    /// <summary>
    /// The window offers no focusable element.
    /// </summary>
    public override CandideUiElement GetFocusable()
    {
        return null;
    }
}
