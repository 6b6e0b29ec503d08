/*
 * Shows one of four quest categories (personal or world, active or finished) as a collapsible
 * black panel with a header button and a list view. Toggling Expanded plays a sound, flips the
 * arrow icon, stores the state in CandideObjectivesWindow.RememberedExpandedLists at the
 * category's index, and rebuilds the rows. UpdateQuests hides the whole panel when its category
 * has no quests. Otherwise it rebuilds rows only when the list or the selection changed, and only
 * while expanded. Selections made in the inner list are forwarded through SelectedChanged, and
 * SelectedHasChanged pushes an outside selection back into the list.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Calratec.Graphics;
using Calratec.Sound;
using Microsoft.Xna.Framework;
using Shared.Models.Quests;
using Shared.Text;
using Calratec.CalratecUI.ObjectivesUi;

namespace Calratec.CandideUI.ObjectivesUi;

public class QuestList : CandideVerticalStackPanel
{
    /// <summary>
    /// The numeric value of each member indexes RememberedExpandedLists, so reordering members
    /// changes which remembered state each list reads.
    /// </summary>
    public enum QuestListType
    {
        Personal,
        World,
        PersonalFinished,
        WorldFinished
    }
    
    private readonly QuestListType _type;

    private readonly CandideGridIconLabelButton _mainbutton;

    private bool _expanded;

    public bool Expanded
    {
        get => _expanded;
        set
        {
            // Returning on an unchanged value avoids replaying the sound and rebuilding. Because
            // _expanded starts false, the constructor's assignment does nothing when the
            // remembered state is collapsed.
            if (_expanded == value)
            {
                return;
            }

            _expanded = value;
            if (_expanded)
            {
                SoundPlayer.PlayEventOneShot("event:/interface/open_window", 1f, 1f);
            }
            else
            {
                SoundPlayer.PlayEventOneShot("event:/interface/close_window", 1f, 1f);
            }
            
            _mainbutton.Icon = _expanded ? "arrow:up" : "arrow:down";
            CandideObjectivesWindow.RememberedExpandedLists[(int)_type] = _expanded;
            // listChanged is true so the rows are always rebuilt. Collapsing clears them, and
            // expanding refills them with the objectives window's selected quest (null if there is
            // no window) marked.
            UpdateQuests(true, false, PlayerUi.ObjectivesWindow?.DescriptionView.SelectedQuestId);
        }
    }

    private readonly CandideListView _questListView = new();

    public event EventHandler<CandideUiElement> SelectedChanged;

    public QuestList(QuestListType type)
    {
        _type = type;

        ControllerUseDefaultNavigation = true;
        Background = Color.Black;
        Width = 291;

        CandideVerticalStackPanel stackPanel = new()
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            DefaultColumnProportion = Proportion.Fill,
            ControllerUseDefaultNavigation = true
        };

        // Any value outside the four categories throws here and again in UpdateQuests.
        string headerText = type switch
        {
            QuestListType.Personal => StringDefinitions.GetString(StringId.Quests_PersonalQuests),
            QuestListType.World => StringDefinitions.GetString(StringId.Quests_WorldQuests),
            QuestListType.PersonalFinished => StringDefinitions.GetString(StringId.Quests_CompletedPersonalQuests),
            QuestListType.WorldFinished => StringDefinitions.GetString(StringId.Quests_CompletedWorldQuests),
            _ => throw new ArgumentOutOfRangeException()
        };
        
        _mainbutton = new CandideGridIconLabelButton("arrow:down", DorleZa.Shared.Graphics.IconFlag.ConstantHeight, 244)
        {
            Text = headerText,
            OnClickAction = () => { Expanded = !_expanded; },
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        stackPanel.AddChild(_mainbutton);
        stackPanel.AddChild(_questListView);

        // Null selections are dropped, so clearing the selection plays no sound and raises no
        // event.
        _questListView.SelectedChanged += (_, element) =>
        {
            if (element == null)
            {
                return;
            }

            SoundPlayer.PlayEventOneShot("event:/interface/navigate", 1f, 1f);
            SelectedChanged?.Invoke(this, element);
        };
        
        AddChild(stackPanel);
        
        // Runs last because the setter uses _mainbutton and _questListView, which must already
        // exist.
        Expanded = CandideObjectivesWindow.RememberedExpandedLists[(int)_type];
    }

    /// <summary>
    /// Informs list view of a change in the selected quest
    /// </summary>
    public void SelectedHasChanged(string questId)
    {
        // Make sure that the list view knows which one is selected
        foreach (CandideToggleButton item in _questListView.Items)
        {
            // Items are untoggled in order until the matching one is found, and the method then
            // returns without touching later items or SelectedItem. For items A, B, C and questId
            // "B", only A is untoggled. If nothing matches, every item is untoggled and the
            // selection is cleared.
            if (item.Tag == questId)
            {
                return;
            }
                
            item.IsToggled = false;
        }

        _questListView.SelectedItem = null;
    }

    /// <summary>
    /// Updates contents of the list
    /// </summary>
    /// <param name="listChanged">True if a quest has been added or removed</param>
    /// <param name="selectedChanged">True if the selected quest has changed</param>
    /// <param name="selectedId">Id of the selected quest</param>
    public void UpdateQuests(bool listChanged, bool selectedChanged, string? selectedId)
    {
        // Visibility is recomputed on every call, whatever the flags say, so an empty category
        // disappears even when nothing is rebuilt.
        switch (_type)
        {
            case QuestListType.Personal:
                Visible = GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Values.Count > 0;
                break;
            case QuestListType.World:
                Visible = GameState.ActiveWorldQuests.Values.Count > 0;
                break;
            case QuestListType.PersonalFinished:
                Visible = GameState.LocalPlayer.Character.Character.FinishedPersonalQuests.Count > 0;
                break;
            case QuestListType.WorldFinished:
                Visible = GameState.FinishedWorldQuests.Count > 0;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
                
        if (!Visible)
        {
            return;
        }

        // With no change, the existing rows are kept as they are.
        if (!listChanged && !selectedChanged)
        {
            return;
        }

        // Rows are cleared before the expanded check, so a collapsed list never keeps stale rows.
        _questListView.ClearAllItems();

        if (!_expanded)
        {
            return;
        }
            
        // Active categories build QuestDisplayControl rows from the quest instances, while
        // finished categories build FinishedQuestDisplayControl rows from quest ids alone. Each
        // row is added as selected when its quest id equals selectedId.
        switch (_type)
        {
            case QuestListType.Personal:
                Dictionary<string, QuestInstanceModel>.ValueCollection? activeQuests = GameState.LocalPlayer.Character.Character.ActivePersonalQuest.Values;
                if (activeQuests.Count > 0)
                {
                    foreach (QuestInstanceModel instance in activeQuests)
                    {
                        QuestData quest = Shared.Data.QuestsDataBase.GetQuestOrMissing(instance.QuestId);
                        _questListView.AddItem(new QuestDisplayControl(quest, instance), quest.Id == selectedId);
                    }
                }
                else
                {
                    // An empty category gets a centered "empty" label, added through AddNonItem
                    // rather than as a quest row.
                    _questListView.AddNonItem(new CandideTextLabel()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                        StringId = StringId.Ui_Empty
                    });
                    return;
                }

                break;
            case QuestListType.World:
                Dictionary<string, QuestInstanceModel>.ValueCollection? worldQuests = GameState.ActiveWorldQuests.Values;
                if (worldQuests.Count > 0)
                {
                    foreach (QuestInstanceModel instance in worldQuests)
                    {
                        QuestData quest = Shared.Data.QuestsDataBase.GetQuestOrMissing(instance.QuestId);
                        _questListView.AddItem(new QuestDisplayControl(quest, instance), quest.Id == selectedId);
                    }
                }
                else
                {
                    _questListView.AddNonItem(new CandideTextLabel()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                        StringId = StringId.Ui_Empty
                    });
                    return;
                }
                break;
            case QuestListType.PersonalFinished:
                var personalFinished = GameState.LocalPlayer.Character.Character.FinishedPersonalQuests;
                if (personalFinished.Count > 0)
                {
                    foreach (string id in personalFinished)
                    {
                        var quest = Shared.Data.QuestsDataBase.GetQuestOrMissing(id);
                        _questListView.AddItem(new FinishedQuestDisplayControl(quest), quest.Id == selectedId);
                    }
                }
                else
                {
                    _questListView.AddNonItem(new CandideTextLabel()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                        StringId = StringId.Ui_Empty
                    });
                    return;
                }
                break;
            case QuestListType.WorldFinished:
                var worldFinished = GameState.FinishedWorldQuests;
                if (worldFinished.Count > 0)
                {
                    foreach (string id in worldFinished)
                    {
                        var quest = Shared.Data.QuestsDataBase.GetQuestOrMissing(id);
                        _questListView.AddItem(new FinishedQuestDisplayControl(quest), quest.Id == selectedId);
                    }
                }
                else
                {
                    _questListView.AddNonItem(new CandideTextLabel()
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
                        StringId = StringId.Ui_Empty
                    });
                    return;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
