/*
 * Starts a stack split on an inventory slot. It declines, returning false, when something is
 * already being dragged, when the slot holds no item instance or a stack of one or less, when the
 * slot refuses pickup, or when the mode manager is not the standard one. With a controller it
 * immediately drags a split of one item. With a mouse it opens a split window at the cursor.
 * Confirming the window either picks up the full stack through the slot or starts dragging a split
 * of the chosen size, and closing the window clears Window and BlockEnterPress.
 */
using Calratec.CandideUI.Components.Holder;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Windows;
using Calratec.PlayerMode;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Calratec.CalratecUI;

namespace Calratec.CandideUI;

public class CandideInventoryItemSpecialInteractionsHandler
{
    /// <summary>
    /// The split window that is open, or null when none is; Cancel closes it.
    /// </summary>
    public CandideStackSplitWindow Window;
    /// <summary>
    /// True from the moment the window is shown until it is confirmed or closed.
    /// </summary>
    public bool BlockEnterPress; //Hacky.

    public bool SpecialAction(CandideInventorySlot slot)
    {
        //Don't handle if currenty dragging item.
        if (CandideExtendedInteractionsHandler.DraggedContent != null)
        {
            return false;
        }

        ICandideDraggableHolderContent content = slot.GetPickupContent();

        //Must be item to split
        if (content is not ItemCalratecDraggableHolderContent itemComponent)
        {
            return false;
        }
        
        if (itemComponent.ItemInstance == null)
        {
            return false;
        }

        //Got to be able to place
        if (slot.AcceptsPickup == false)
        {
            return false;
        }
        
        //Disallow if only 1 in stack
        if (itemComponent.ItemInstance.StackCount <= 1)
        {
            // For example, a stack of 1 cannot be split, but a stack of 2 can.
            return false;
        }

        //Find window.

        if (Globals.Game.ModeManager is not StandardModeManager modeManager)
        {
            return false;
        }

        if (CandideUiSystem.ControllerEnabled)
        {
            if (CandideExtendedInteractionsHandler.DraggedContent == null)
            {
                // With a controller no window is shown; a split of one item is dragged at once.
                CandideExtendedInteractionsHandler.SetDraggedContent(new CandideSplitInventoryItemMockComponent(itemComponent, 1));
            }
            else
            {
                if (CandideExtendedInteractionsHandler.DraggedContent is CandideSplitInventoryItemMockComponent splitHandler)
                {
                    splitHandler.IncreaseSplitValue(1);
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            // The chosen amount ranges from 1 to the current stack count, e.g. 1 to 10 for a stack
            // of 10.
            Window = new CandideStackSplitWindow
                (1, itemComponent.ItemInstance.StackCount, i =>
                    {
                        // The slot is checked again on confirm because it may have emptied while
                        // the window was open.
                        if (slot == null || slot.IsEmptySlot)
                        {
                            WarningHelper.Warning("Slot turned empty while we were splitting.");
                            return;
                        }

                        // The amount is clamped to the stack: choosing 7 when only 5 remain gives
                        // 5, which is then handled as a full stack.
                        if (itemComponent.ItemInstance.StackCount < i)
                        {
                            WarningHelper.Warning("ItemInstance lost stack count while we were splitting");
                            i = itemComponent.ItemInstance.StackCount;
                        }

                        BlockEnterPress = false;

                        // The full stack goes through the slot's normal pickup instead of a split
                        // component.
                        if (i == itemComponent.ItemInstance.StackCount)
                        {
                            //Full stack
                            slot.TryPickupOrDrop();
                        }
                        else
                        {
                            // An amount of 0 picks nothing up.
                            if (i != 0)
                            {
                                CandideExtendedInteractionsHandler.SetDraggedContent(new CandideSplitInventoryItemMockComponent(
                                    itemComponent, i));
                            }
                        }


                    }
                    , () =>
                    {
                        // Close callback; it clears the window reference so Cancel then returns
                        // false.
                        Window = null;
                        BlockEnterPress = false;
                    });
            
            // Set before Show, so the flag is already true once the window is on the desktop.
            BlockEnterPress = true;

            Window.Show(modeManager.CandideDesktop, (int)MouseUiInputSystem.MouseWindowPosition.X, (int)MouseUiInputSystem.MouseWindowPosition.Y);
        }

        return true;
    }

    /// <summary>
    /// If returned false, then you may not call this on other holders that don't require focus
    /// </summary>
    /// <returns></returns>
    public bool Cancel()
    {
        // Closes the open window and reports whether one existed.
        if (Window != null)
        {
            Window.Close();
            return true;
        }

        return false;
    }
}
