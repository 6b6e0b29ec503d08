using System;
using Calratec.CandideUI.Components.Holder;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.Sound;
using Calratec.Toolkit;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CalratecUI;

namespace Calratec.CandideUI;

/// <summary>
/// Global state for the single item being dragged in the interface, shared by mouse and controller
/// input.
/// </summary>
public static class CandideExtendedInteractionsHandler
{
    /// <summary>
    ///     Icon graticule sprite without shadow.
    /// </summary>
    public static SpriteSheet GraticuleSpriteSheet = Content.SpriteSheet(
        "media/interface/ui_parts/menu_selectiongraticule_16_normal_strip3",
        8, 8);

    /// <summary>
    ///     Icon graticule sprite with highlight.
    /// </summary>
    public static SpriteSheet ActiveGraticuleSpriteSheet = Content.SpriteSheet(
        "media/interface/ui_parts/menu_selectiongraticule_16_activated_strip3",
        8, 8);

    /// <summary>
    ///     When dragging items, this flag will be reset at the start of the next <see cref="Update"/>
    /// </summary>
    public static bool JustDroppedDraggedContent;

    /// <summary>
    ///     Current dragged content.
    /// </summary>
    public static ICandideDraggableHolderContent DraggedContent { get; private set; }
    
    /// <summary>
    ///     Special interaction implementation for inventory items.
    /// </summary>
    public static CandideInventoryItemSpecialInteractionsHandler InventoryItemSpecialHandler = new();
    
    /// <summary>
    ///     Special interaction implementation for coins.
    /// </summary>
    public static CandideInventoryMoneySpecialInteractionsHandler MoneySpecialInteractionsHandler = new();
    
    /// <summary>
    ///     Called when there is a change in <see cref="DraggedContent"/>. Give the <see cref="DraggedContent"/> as eventargs. If null, it's a drop. If not null, it's a pickup.
    /// </summary>
    public static event EventHandler<ICandideDraggableHolderContent> DraggedContentChanged;
    
    /// <summary>
    /// Internal flow.
    /// </summary>
    public static void NotifyDraggedContentChanged()
    {
        DraggedContentChanged?.Invoke(null, DraggedContent);
    }

    /// <summary>
    ///     Set content to null, call <see cref="DraggedContentChanged"/>.<br/>
    /// </summary>
    public static void TakeDraggedContent()
    {
        // Null here is logged and reported, but the drop still proceeds and the event still fires.
        if (DraggedContent == null)
        {
            WarningHelper.Warning("You forgot to check DraggedContent for null");
            Shared.Analytics.AnalyticsManager.TrackError("You forgot to check DraggedContent for null." + Environment.StackTrace);
        }

        // Lets code running later in this same frame see that a drop just happened; cleared at the
        // start of the next Update.
        JustDroppedDraggedContent = true;
        
        DraggedContent = null;
        DraggedContentChanged?.Invoke(null, DraggedContent);
    }

    /// <summary>
    /// Internal flow. Reset the dragged content.
    /// </summary>
    public static void ResetDraggedContent()
    {
        DraggedContent = null;
        // Unlike a drop, a reset also closes any open stack split windows.
        InventoryItemSpecialHandler.Cancel();
        MoneySpecialInteractionsHandler.Cancel();
        DraggedContentChanged?.Invoke(null, DraggedContent);
    }

    public static void SetDraggedContent(ICandideDraggableHolderContent content)
    {
        // Only one item can be dragged at a time; callers must drop or reset first.
        if (DraggedContent != null)
        {
            throw new IxbelioDevelopmentException("You forgot to empty DraggedContent");
        }
        
        SoundPlayer.PlayEventOneShot("event:/interface/holder_pickup");
        
        DraggedContent = content;
        DraggedContentChanged?.Invoke(null, DraggedContent);
    }

    /// <summary>
    /// Update dragged content and also stack
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        StackTimer.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

        if (JustDroppedDraggedContent)
        {
            JustDroppedDraggedContent = false;
        }

        //Drop dragged item if escape/cancel pressed
        if (CandideUiSystem.ControllerEnabled)
        {
            // With a controller, cancel or close drops the dragged item, and both presses are
            // consumed so no window closes in the same frame.
            if (DraggedContent != null && (Keybinds.CancelAction.Pressed() || Keybinds.UiClose.Pressed()))
            {
                Keybinds.CancelAction.PressConsumed = true;
                Keybinds.UiClose.PressConsumed = true;

                SoundPlayer.PlayEventOneShot("event:/interface/cancel");
                TakeDraggedContent();
                
                return;
            }
        }
        else
        {
            //If no dialog covers, drop item.
            if (!CandideUiSystem.IsMouseOverGui && DraggedContent != null && Keybinds.UiPrimary.Pressed() &&
                DraggedContent.OnDropped())
            {

                // Locks stop the same click from also triggering an attack or another interface
                // press.
                MouseUiInputSystem.SoftLockMouseLeft = true;
                Globals.Game.PlayerController.AttackHeldLock = true;

                TakeDraggedContent();
            }

            // A secondary click always cancels the drag, whether over the interface or not.
            if (Keybinds.UiSecondary.Pressed() && DraggedContent != null)
            {
                MouseUiInputSystem.SoftLockMouseRight = true;
                Globals.Game.PlayerController.AltAttackHeldLock = true;
                SoundPlayer.PlayEventOneShot("event:/interface/cancel");
                TakeDraggedContent();
            }
        }

    }

    /// <summary>
    /// Draw dragged content.
    /// </summary>
    public static void Draw(SpriteBatch batch)
    {
        if (DraggedContent != null)
        {
            if (CandideUiSystem.ControllerEnabled)
            {
                if (ControllerUiInputSystem.FocusedElement != null)
                {
                    // With a controller the icon sits at the focused element's bottom-right
                    // corner, converted from interface to screen units.
                    Vector2 position = ControllerUiInputSystem.FocusedElement.CalculateScreenPosition() +
                                       ControllerUiInputSystem.FocusedElement.InteractionBounds.Size.ToVector2();

                    var pos = position * Globals.InterfaceOutputScale;

                    DorleZa.Shared.Graphics.Icon icon = DraggedContent.IconData.GetIcon();

                    icon.SpriteSheet.Draw(batch, pos, icon.Frame,
                        Color.White, CandideUiSystem.Scale, 1);
                
                    FontManager.OculiTabularOutline.RenderFont.DrawText(batch, DraggedContent.GetStackInfo(),
                        pos + new Vector2(8 * (Globals.InterfaceScale + 1)),
                        Color.White);
                }
            }

            //Draw dragged content, only events active, rest should be in InteractionProcessor.

            if (InputManager.MouseActive)
            {
                Point mousePos = InputManager.NewMouseState.State.Position;
                // Mouse positions are already in screen units, so only a 5 pixel offset is added.
                Vector2 posv = mousePos.ToVector2() + new Vector2(5);

                DorleZa.Shared.Graphics.Icon icon = DraggedContent.IconData.GetIcon();

                icon.SpriteSheet.Draw(batch, posv, icon.Frame,
                    Color.White, CandideUiSystem.Scale, 1);
                
                // Stack text is offset by 8 times one more than the interface scale; at scale 2
                // that is 24 pixels.
                FontManager.OculiTabularOutline.RenderFont.DrawText(batch, DraggedContent.GetStackInfo(),
                    posv + new Vector2(8 * (Globals.InterfaceScale + 1)),
                    Color.White);
            }
        }
    }

    public static readonly UiItemPickupStacking StackTimer = new();
}
