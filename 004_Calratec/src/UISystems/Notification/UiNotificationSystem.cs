/*
 * Queues notification messages and shows them one at a time in a NotificationWindow on a private
 * CandideDesktop. ShowNotification only enqueues, and refuses new messages once four are waiting.
 * Update pulls the next message whenever no window is visible; while one is visible, it keeps the
 * desktop sized to the UI render target and updates it. Draw renders the desktop once a window has
 * been created.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Towns;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;
using Calratec.GameModels;
using Calratec.Text;
using Calratec.Toolkit;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Text;

namespace Calratec.UISystems.Notification;

public static class UiNotificationSystem
{
    /// <summary>
    /// Counts only messages waiting to be shown; the visible one has already been dequeued, so up
    /// to five can exist at once.
    /// </summary>
    private static readonly int MaxQueueSize = 4;
    private static readonly Queue<NotificationMessage> Notifications = new(MaxQueueSize);
    
    public static NotificationWindow Window;
    public static CandideDesktop Desktop = new();
    
    public static void Update(Microsoft.Xna.Framework.GameTime gameTime)
    {
        // At most one message is dequeued per frame, so the next pop-up appears on the first frame
        // after the current window is hidden.
        if (Window is null || !Window.Visible)
        {
            if (Notifications.Count == 0) return;
            
            var next = Notifications.Dequeue();
            PlayNext(next);
        }
        else
        {
            Desktop.DesktopWidth = Globals.Game.UiRenderTarget.Width;
            Desktop.DesktopHeight = Globals.Game.UiRenderTarget.Height;
            Desktop.Update(gameTime);
        }
    }

    public static void Draw()
    {
        // Draw does nothing until the first PlayNext has created a window.
        if (Window is null) return;
        
        Desktop.Draw();
    }

    public static void PlayNext(NotificationMessage notification)
    {
        // Any previous window is closed before it is replaced, so only one notification window is
        // on the desktop at a time.
        Window?.Close();

        Window = new NotificationWindow(notification)
        {
            Visible = true,
            MaxWidth = 300
        };

        // The desktop is sized before Show so the new window lays out against the current
        // render-target size.
        Desktop.DesktopWidth = Globals.Game.UiRenderTarget.Width;
        Desktop.DesktopHeight = Globals.Game.UiRenderTarget.Height;

        Window.Show(Desktop);
    }

    public static void ShowNotification(string title, string message, string callToAction, string iconId, Action onClick, bool useButtonBg = false)
    {
        // When the queue is full the new message is dropped with a warning, not the oldest one.
        if (Notifications.Count >= MaxQueueSize)
        {
            WarningHelper.Warning($"ShowNotification: Notifications queue is full. Discarding {title}");
            return;
        }
        
        Notifications.Enqueue(new NotificationMessage(title, message, callToAction, iconId, useButtonBg, onClick));
    }

    /// <summary>
    /// Clears only the pending messages; a window already on screen stays until it is hidden.
    /// </summary>
    public static void ClearAll()
    {
        Notifications.Clear();
    }
}
