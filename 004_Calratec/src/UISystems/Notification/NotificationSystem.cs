/*
 * Turns client event-bus messages into notification state and pop-ups. Static Notify flags record
 * unread items: handlers set them when new favour, quests, reports or tutorials arrive, and clear
 * them when the matching window is opened. Each new quest that is not auto-tracked, each raid or
 * day report, and each tutorial queues a message through UiNotificationSystem. The message's click
 * action opens the related window. NotificationMessage is the immutable record that the queue
 * stores for each pop-up.
 */
using System;
using DorleZa.Shared.Helpers;
using ObteRa.EventBus;
using ObteRa.MessageModels.Towns;
using Calratec.CandideUI;
using Calratec.CandideUI.Tutorial;
using Calratec.GameModels;
using Calratec.Toolkit;
using Microsoft.Xna.Framework.Graphics;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Text;

namespace Calratec.UISystems.Notification;

public class NotificationMessage
{
    /// <summary>
    /// Passed through from ShowNotification's useButtonBg; every caller in NotificationSystem
    /// passes true.
    /// </summary>
    public readonly bool UseButtonBg;
    
    /// <summary>
    /// Invoked by the notification window on click; each handler here opens the window for the item
    /// that raised it.
    /// </summary>
    public readonly Action OnClick;
    
    public readonly string Title;
    public readonly string Message;
    public readonly string CallToAction;
    
    public readonly string Icon;

    public NotificationMessage(string title, string message, string callToAction, string icon, bool useButtonBg, Action onClick)
    {
        UseButtonBg = useButtonBg;
        
        OnClick = onClick;
        
        Title = title;
        Message = message;
        CallToAction = callToAction;
        
        Icon = icon;
    }
}

public static class NotificationSystem
{
    // These are sent to the player for the things they need from the town report
    public static bool NotifyDayReport;
    public static bool NotifyFavourPoint;
    public static bool NotifyTutorial;
    public static Tutorials NextTutorial;
    public static bool NotifyNewQuest;
    public static bool NotifyRaidReport;
    /// <summary>
    /// Holds the town of the most recent raid report; each new report overwrites it.
    /// </summary>
    public static Guid NextTownId;

    /// <summary>
    /// Each handler is bound by event name on "client-bus", and receives the event's payload as an
    /// object.
    /// </summary>
    [EventBusAttribute("on-tutorial-journed-opened", true, "client-bus")]
    private static void OpenedTutorialJournal(object arg)
    {
        NotifyTutorial = false;
    }
    
    [EventBusAttribute("on-skills-and-favours-opened", true, "client-bus")]
    private static void OpenedSkillsAndFavours(object arg)
    {
        NotifyFavourPoint = false;
    }
    
    [EventBusAttribute("on-day-reports-opened", true, "client-bus")]
    private static void OpenedDayReports(object arg)
    {
        NotifyDayReport = false;
    }
    
    [EventBusAttribute("on-raid-reports-opened", true, "client-bus")]
    private static void OpenedRaidReports(object arg)
    {
        NotifyRaidReport = false;
    }

    [EventBusAttribute("gained-favour", true, "client-bus")]
    private static void GainedFavour(object arg)
    {
        NotifyFavourPoint = true;
    }
    
    [EventBusAttribute("new-world-quests", true, "client-bus")]
    private static void NewWorldQuests(object arg)
    {
        // A payload that is not a QuestInstanceModel array is ignored.
        if (arg is not QuestInstanceModel[] quests) return;

        foreach (var q in quests)
        {
            // The definition is looked up by QuestId, and its Name and Id are used for the text
            // and the click action.
            var quest = QuestsDataBase.GetQuestOrMissing(q.QuestId);
            
            // Auto-tracked quests get no pop-up and do not set NotifyNewQuest.
            if (quest.AutoTrackWhenAdded) continue;
            
            // The queue holds at most four messages. A batch of six untracked quests arriving with
            // an empty queue therefore shows four and drops two. Each closure captures its own
            // loop variable, so each pop-up opens its own quest.
            UiNotificationSystem.ShowNotification(
                StringDefinitions.GetString("Notifications_NewWorldQuest"),
                $"{StringExtensions.GetTranslation(quest.Name)}",
                StringDefinitions.GetString("Notifications_QuestLog_Check"),
                "scroll:red",
                () =>
                {
                    PlayerUi.ShowObjectivesWindow(quest.Id);
                },
                true);
            
            // The flag is set even when ShowNotification dropped the message because the queue was
            // full.
            NotifyNewQuest = true;
        }
    }
    
    [EventBusAttribute("new-personal-quests", true, "client-bus")]
    private static void NewPersonalQuestsAdded(object arg)
    {
        if (arg is not QuestInstanceModel[] quests) return;
        
        foreach (var q in quests)
        {
            var quest = QuestsDataBase.GetQuestOrMissing(q.QuestId);

            // Same filtering and queuing as for world quests; only the title string differs.
            if (quest.AutoTrackWhenAdded) continue;
            
            UiNotificationSystem.ShowNotification(
                StringDefinitions.GetString("Notifications_NewPersonalQuest"),
                $"{StringExtensions.GetTranslation(quest.Name)}",
                StringDefinitions.GetString("Notifications_QuestLog_Check"),
                "scroll:red",
                () =>
                {
                    PlayerUi.ShowObjectivesWindow(quest.Id);
                },
                true);
            
            NotifyNewQuest = true;
        }
    }
    
    [EventBusAttribute("quest-completed", true, "client-bus")]
    private static void QuestCompleted(object arg)
    {
    }
    
    [EventBusAttribute("new-raid-report", true, "client-bus")]
    private static void NewRaidReport(object arg)
    {
        // Only a boxed Guid is accepted as the town ID.
        if (arg is not Guid townId) return;

        NotifyRaidReport = true;
        NextTownId = townId;

        // The message is null, so only the title and call to action are shown. The click opens the
        // raid tab for this specific town.
        UiNotificationSystem.ShowNotification(
            StringDefinitions.GetString("Notifications_Favours_RaidReport"),
            null,
            StringDefinitions.GetString("Notifications_TownReports_Check"),
            "town_core",
            () =>
            {
                PlayerUi.ShowTownReportWindow(TownsReportType.Raid, townId);
            },
            true);
    }
    
    [EventBusAttribute("new-day-report", true, "client-bus")]
    private static void NewDayReport(object arg)
    {
        // With no towns known, the day report raises no flag and no pop-up.
        if (GameState.Towns.Count == 0) return;
        
        NotifyDayReport = true;
        
        UiNotificationSystem.ShowNotification(
            StringDefinitions.GetString("Notifications_Favours_DailyReport"),
            null,
            StringDefinitions.GetString("Notifications_TownReports_Check"),
            "town_core",
            () =>
            {
                PlayerUi.ShowTownReportWindow(TownsReportType.DayReport);
            },
            true);
    }

    /// <summary>
    /// Called directly rather than through the bus. It records the tutorial so that the journal can
    /// open at it.
    /// </summary>
    public static void OnTutorialNotification(Tutorials tutorial)
    {
        NotifyTutorial = true;
        NextTutorial = tutorial;
        
        // The key is built from the enum's numeric value, so a tutorial with value 3 reads
        // "Tutorial_3".
        var tutorialText = StringDefinitions.GetString($"Tutorial_{(int) tutorial}");
        
        UiNotificationSystem.ShowNotification(
            StringDefinitions.GetFormatString("Notifications_NewTutorial", tutorialText),
            null,
            StringDefinitions.GetString("Notifications_NewTutorial_Check"),
            "ui:tutorial",
            () =>
            {
                PlayerUi.ShowTutorialJournalWindow(tutorial);
            },
            true);
    }
}
