/*
 * Coin version of the stack split. It declines when something is being dragged, when the slot
 * holds no money content or zero coins, when the slot refuses pickup, or when the mode manager is
 * not the standard one. Otherwise it always opens a split window at the mouse position, with no
 * controller path. Confirming the full amount picks up through the slot, a smaller nonzero amount
 * drags a split money component, and closing the window clears the handler state.
 */
using DorleZa.Shared.Helpers;
using Calratec.CandideUI.Components.Holder;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CandideUI.Windows;
using Calratec.PlayerMode;
using Calratec.CalratecUI;

namespace Calratec.CandideUI;

public class CandideInventoryMoneySpecialInteractionsHandler
{
    /// <summary>
    /// The open split window, or null; Cancel closes it.
    /// </summary>
    public CandideStackSplitWindow Window;
    public bool BlockEnterPress; //Hacky.

    public bool SpecialAction(CoinSlot slot)
    {
        //Don't handle if currenty dragging item.
        if (CandideExtendedInteractionsHandler.DraggedContent != null)
        {
            return false;
        }

        ICandideDraggableHolderContent content = slot.GetPickupContent();

        //Must be money to split
        if (content is not MoneyCalratecDraggableHolderContent moneyComponent)
        {
            return false;
        }

        //Disallow if no coins
        if (moneyComponent.CoinAmount == 0)
        {
            return false;
        }

        //Got to be able to place
        if (slot.AcceptsPickup == false)
        {
            return false;
        }
        //Show window
        if (Globals.Game.ModeManager is not StandardModeManager modeManager)
        {
            return false;
        }

        // The range is 1 to the coin amount cast to int, e.g. 1 to 250 for 250 coins.
        Window = new CandideStackSplitWindow
            (1, (int)moneyComponent.CoinAmount, i =>
                {
                    BlockEnterPress = false;

                    // The full amount goes through the slot's normal pickup; an amount of 0 does
                    // nothing.
                    if (i == (int)moneyComponent.CoinAmount)
                    {
                        //Full stack
                        slot.TryPickupOrDrop();
                    }
                    else
                    {
                        if (i != 0)
                        {
                            CandideExtendedInteractionsHandler.SetDraggedContent(new CandideSplitInventoryMoneyMockComponent(
                                moneyComponent, i));
                        }
                    }
                }
                , () =>
                {
                    // Close callback that resets the handler so a new split can start.
                    Window = null;
                    BlockEnterPress = false;
                });

        // Stays true until the window is confirmed or closed.
        BlockEnterPress = true;

        Window.Show(modeManager.CandideDesktop, (int)MouseUiInputSystem.MouseWindowPosition.X, (int)MouseUiInputSystem.MouseWindowPosition.Y);
        
        return true;
    }

    /// <summary>
    /// If returned false, then you may not call this on other holders that don't require focus
    /// </summary>
    /// <returns></returns>
    public bool Cancel()
    {
        // Returns true only when a window was open and has been asked to close.
        if (Window != null)
        {
            Window.Close();
            return true;
        }

        return false;
    }
}
