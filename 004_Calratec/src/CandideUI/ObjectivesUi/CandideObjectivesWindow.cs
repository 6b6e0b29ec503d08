/*
 * Shows the quest log: four quest lists in a scrolling column on the left and a description pane
 * on the right. Picking an entry in any list raises SelectedChanged, which looks up the quest data
 * and active instance, fills the description and tells every list the new id. While the window is
 * shown it listens to the quest manager's personal and world change events. It uses them to clear
 * a selection that finished or failed, refresh the shown instance and rebuild the lists. The
 * selected quest id is kept in a static field so a later window reopens on the same quest.
 */
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using static DorleZa.Shared.Content;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Quests;

namespace Calratec.CandideUI.ObjectivesUi;

public class CandideObjectivesWindow : CalratecExtendedCustomGraphicsWindow
{
    /// <summary>
    /// Static, so it outlives the window: the constructor falls back to it when no target quest is
    /// given. It is set only after a successful selection and cleared when the selected quest
    /// finishes or fails, or when ResetRemembered runs.
    /// </summary>
    private static string? _rememberedSelectedQuest;

    public static readonly bool[] RememberedExpandedLists = [true, true, false, false];

    /// <summary>
    /// Puts both static fields back to their initial values: the flags to the same pattern as their
    /// initializer and the remembered quest to none. The next window then opens on the placeholder
    /// unless a target is passed.
    /// </summary>
    public static void ResetRemembered()
    {
        RememberedExpandedLists[0] = true;
        RememberedExpandedLists[1] = true;
        RememberedExpandedLists[2] = false;
        RememberedExpandedLists[3] = false;
        _rememberedSelectedQuest = null;
    }

    private readonly CandidePanel _mainPanel = new()
    {
        VerticalAlignment = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch
    };

    /// <summary>
    /// Its SelectedQuestId, which is null while the placeholder shows, is what this window treats
    /// as the current selection when it rebuilds the lists.
    /// </summary>
    public readonly QuestDescriptionView DescriptionView = new(false)
    {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        Left_Pixels = 301,
        Top_Pixels = 5,
        Width = 318,
        Height = 384,
        Padding = new CandideThickness(12, 12, 12 - CandideVerticalScrollViewer.ScrollbarWidth, 12),
        ControllerContainFocus = true
    };

    private readonly QuestList _questPersonalList = new(QuestList.QuestListType.Personal);
    private readonly QuestList _questWorldList = new(QuestList.QuestListType.World);
    private readonly QuestList _questFinishedPersonalList = new(QuestList.QuestListType.PersonalFinished);
    private readonly QuestList _questFinishedWorldList = new(QuestList.QuestListType.WorldFinished);

    public CandideObjectivesWindow(string targetSelectedQuest = null) : base(new CustomBackgroundArgs()
    {
        SpriteSheet = Content.SpriteSheet("media/interface/new_ui_parts/ui_quests")
    })
    {
        _questPersonalList.SelectedChanged += QuestListOnSelectedChanged;
        _questWorldList.SelectedChanged += QuestListOnSelectedChanged;
        _questFinishedPersonalList.SelectedChanged += QuestListOnSelectedChanged;
        _questFinishedWorldList.SelectedChanged += QuestListOnSelectedChanged;

        CandidePanel leftSidePanel = new()
        {
            Padding = Margin = new CandideThickness(5, 5, 6, 5)
        };

        CandideVerticalScrollViewer scrollViewer = new()
        {
            Height = 384,
            Width = 291,
            Background = Color.Black,
        };

        CandideVerticalStackPanel listsPanel = new()
        {
            Padding = new CandideThickness(0, 0, 9, 0),
            ControllerUseDefaultNavigation = true
        };

        listsPanel.AddChild(_questPersonalList, false);
        listsPanel.AddChild(_questWorldList, false);
        listsPanel.AddChild(_questFinishedPersonalList, false);
        listsPanel.AddChild(_questFinishedWorldList, false);

        scrollViewer.SetChild(listsPanel);

        leftSidePanel.AddChild(scrollViewer, false);

        _mainPanel.AddChild(leftSidePanel, false);

        _mainPanel.AddChild(DescriptionView, false);

        SetChild(_mainPanel);

        // The static manager events are joined on Showed and left on Closed, so a closed window
        // stops receiving quest updates and the manager's events no longer hold its handlers.
        Showed += (sender, args) =>
        {
            QuestsManager.WorldQuestsChanged += QuestsManagerOnWorldQuestsChanged;
            QuestsManager.PersonalQuestsChanged += QuestsManagerOnPersonalQuestsChanged;
        };

        Closed += (sender, args) =>
        {
            QuestsManager.WorldQuestsChanged -= QuestsManagerOnWorldQuestsChanged;
            QuestsManager.PersonalQuestsChanged -= QuestsManagerOnPersonalQuestsChanged;
        };

        // An explicit target wins, then the remembered quest, else the placeholder. This runs
        // before the lists are filled so each list gets the resulting SelectedQuestId.
        if (!string.IsNullOrEmpty(targetSelectedQuest))
        {
            SetSelectedQuest(targetSelectedQuest);
        }
        else if (string.IsNullOrEmpty(_rememberedSelectedQuest))
        {
            DescriptionView.SetNoQuestSelected();
        }
        else
        {
            SetSelectedQuest(_rememberedSelectedQuest);
        }

        _questPersonalList.UpdateQuests(true, true, DescriptionView.SelectedQuestId);
        _questWorldList.UpdateQuests(true, true, DescriptionView.SelectedQuestId);
        _questFinishedPersonalList.UpdateQuests(true, true, DescriptionView.SelectedQuestId);
        _questFinishedWorldList.UpdateQuests(true, true, DescriptionView.SelectedQuestId);

        // Controller right from the lists moves focus into the description, and left from the
        // description returns it.
        listsPanel.OnControllerNavigatedRight = () => DescriptionView.RequestFocus();
        DescriptionView.OnControllerNavigatedLeft = () => listsPanel.RequestFocus();
    }

    /// <summary>
    /// The element's Tag carries the quest id, which FinishedQuestDisplayControl sets from
    /// QuestData.Id. A null element or tag only logs a warning and leaves the current selection as
    /// it is.
    /// </summary>
    private void QuestListOnSelectedChanged(object sender, CandideUiElement? e)
    {
        string? questId = e?.Tag;

        if (questId == null)
        {
            WarningHelper.Warning("Couldn't find quest ID in the element's tag");
            return;
        }
        
        SetSelectedQuest(questId);
    }


    private void SetSelectedQuest(string questId)
    {
        // Personal instances are checked first, then world ones. If the id is in neither,
        // TryGetValue leaves questInstance null and the description is filled from the quest data
        // alone.
        if (!GameState.LocalPlayer!.Character.Character.ActivePersonalQuest.TryGetValue(questId, out var questInstance))
        {
            GameState.ActiveWorldQuests.TryGetValue(questId, out questInstance);
        }

        var quest = QuestsDataBase.GetQuestOrNull(questId);

        // Unknown ids stop here, before the remembered id or the list selections change, so the
        // previous selection stays in effect.
        if (quest == null)
        {
            WarningHelper.Warning("Couldn't find quest from quest ID " + questId);
            return;
        }

        DescriptionView.UpdateInstanceData(quest, questInstance);

        // Remembered only after the description accepted the quest. Every list is told because the
        // id may belong to any of the four.
        _rememberedSelectedQuest = questId;
        _questWorldList.SelectedHasChanged(questId);
        _questPersonalList.SelectedHasChanged(questId);
        _questFinishedPersonalList.SelectedHasChanged(questId);
        _questFinishedWorldList.SelectedHasChanged(questId);
    }

    /// <summary>
    /// Example: with q1 selected and finishedQuests [q1], removeSelection becomes true, the pane
    /// returns to the placeholder and each list is rebuilt with SelectedQuestId null. If q1 is
    /// still active instead, its latest instance goes to the pane and the lists keep q1.
    /// </summary>
    private void UpdateQuests(List<string> finishedQuests, List<string> failedQuests, List<string> addedQuests)
    {
        // True when any batch has entries; with all three empty the selection checks are skipped,
        // but the lists below are still refreshed.
        bool newQuests = finishedQuests.Count != 0 || failedQuests.Count != 0 || addedQuests.Count != 0;

        bool removeSelection = false;

        if (newQuests && DescriptionView.SelectedQuestId != null)
        {
            foreach (var questId in finishedQuests)
            {
                if (questId == DescriptionView.SelectedQuestId)
                {
                    removeSelection = true;
                    break;
                }
            }

            if (!removeSelection)
            {
                foreach (var questId in failedQuests)
                {
                    if (questId == DescriptionView.SelectedQuestId)
                    {
                        removeSelection = true;
                        break;
                    }
                }
            }

        }

        if (removeSelection)
        {
            DescriptionView.SetNoQuestSelected();
            _rememberedSelectedQuest = null;
        }
        else
        {
            var questId = DescriptionView.SelectedQuestId;

            if (!string.IsNullOrEmpty(questId))
            {
                var quest = QuestsDataBase.GetQuestOrMissing(questId);

                QuestInstanceModel? instanceModel;

                // The quest type decides where the live instance is looked up, and Mixed tries
                // world quests before the player's personal ones. A Citizen quest or an unknown
                // type throws, which ends the update before the lists refresh.
                switch (quest.QuestType)
                {
                    case QuestType.Personal:
                        if (!GameState.LocalPlayer!.Character.Character.ActivePersonalQuest.TryGetValue(questId, out instanceModel))
                        {
                            // The selected quest has no active instance, so the description is
                            // left as it was; the lists below are still refreshed.
                            break;
                        }
                        break;
                    case QuestType.World:
                        if (!GameState.ActiveWorldQuests.TryGetValue(questId, out instanceModel))
                        {
                            break;
                        }
                        break;
                    case QuestType.Mixed:
                        if (!GameState.ActiveWorldQuests.TryGetValue(questId, out instanceModel) && !GameState.LocalPlayer!.Character.Character.ActivePersonalQuest.TryGetValue(questId, out instanceModel))
                        {
                            break;
                        }
                        break;
                    case QuestType.Citizen:
                        throw new NotImplementedException("We should not have citizen quests yet");
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // instanceModel is null when the lookup failed, so the pane keeps its last data
                // rather than being given no instance.
                if (instanceModel != null)
                {
                    DescriptionView.UpdateInstanceData(quest, instanceModel);
                }
            }
        }

        // Lists are rebuilt after the pane so they read its updated SelectedQuestId, which is null
        // once the selection was removed.
        _questPersonalList.UpdateQuests(newQuests, removeSelection, DescriptionView.SelectedQuestId);
        _questWorldList.UpdateQuests(newQuests, removeSelection, DescriptionView.SelectedQuestId);
        _questFinishedPersonalList.UpdateQuests(newQuests, removeSelection, DescriptionView.SelectedQuestId);
        _questFinishedWorldList.UpdateQuests(newQuests, removeSelection, DescriptionView.SelectedQuestId);
    }

    /// <summary>
    /// Personal and world change events carry the same three batches and share one update path.
    /// </summary>
    private void QuestsManagerOnPersonalQuestsChanged(GameStatePersonalQuestsChangedArgs args)
    {
        UpdateQuests(args.FinishedQuests, args.FailedQuests, args.NewQuests);
    }

    private void QuestsManagerOnWorldQuestsChanged(GameStateWorldQuestsChangedArgs args)
    {
        UpdateQuests(args.FinishedQuests, args.FailedQuests, args.NewQuests);
    }
}
