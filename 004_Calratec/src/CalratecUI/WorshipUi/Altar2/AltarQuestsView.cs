/*
 * Altar tab that lists the active world quests beside a description pane for the selected one. The
 * list puts the quests whose god ID is "minerva" under that god's name, then the remaining quests
 * under a second header. Selecting an item looks up the quest ID stored in its Tag in
 * GameState.ActiveWorldQuests and QuestsDataBase, then pushes the result into the description
 * view. OnMount and SetState both go through UpdateQuests. That method refreshes or clears the
 * described quest, then rebuilds the list only when quests were added, finished or failed, on the
 * first update, or when the selection was cleared. The description view's SelectedQuestId decides
 * which item stays selected across rebuilds.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.ObjectivesUi;
using Calratec.CandideUI.ObjectivesUi;
using Calratec.CandideUI.WorshipUi.Altar;
using Calratec.GameModels;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Text;
using Calratec.CandideUI;
using Calratec.CandideUI.WorshipUi;

namespace Calratec.CalratecUI.WorshipUi.Altar2;

public class AltarQuestsView : CandidePanel, IAltarContext
{
	public SpriteSheet GetBackground => CandideAltarWindow.AltarLevellingSheet;

	private readonly CandideListView _questListView = new CandideListView
	{
		GridColumn = 0,
		Padding = new CandideThickness(6f, 6f, 0f, 6f),
		Width = 250
	};

	private readonly QuestDescriptionView _descriptionView = new QuestDescriptionView(allowAltarTurnIn: true)
	{
		GridColumn = 2,
		Padding = new CandideThickness(6f),
		HorizontalAlignment = HorizontalAlignment.Stretch,
		VerticalAlignment = VerticalAlignment.Stretch
	};

	public AltarQuestsView()
	{
		CandidePanel panel = new CandidePanel
		{
			GridRow = 0,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch
		};
		CandideGrid grid = new CandideGrid
		{
			ColumnsProportions = 
			{
				Proportion.Auto,
				Proportion.Auto,
				Proportion.Fill
			},
			DefaultRowProportion = Proportion.Fill,
			Top = 166 * CandideUiSystem.Scale,
			Height = 310,
			Width = 616
		};
		// The item's Tag holds the quest ID. Each of the three lookups logs a warning and leaves
		// the description unchanged when it fails.
		_questListView.SelectedChanged += delegate(object _, CandideUiElement element)
		{
			string questId = element?.Tag;
			if (questId == null)
			{
				WarningHelper.Warning("Couldn't find quest ID in the element's tag");
			}
			else if (!GameState.ActiveWorldQuests.TryGetValue(questId, out var questInstance))
			{
				WarningHelper.Warning("Couldn't find quest instance from quest ID " + questId);
			}
			else
			{
				QuestData questOrNull = QuestsDataBase.GetQuestOrNull(questId);
				if (questOrNull == null)
				{
					WarningHelper.Warning("Couldn't find quest from quest ID " + questId);
				}
				else
				{
					_descriptionView.UpdateInstanceData(questOrNull, questInstance);
					SoundPlayer.PlayEventOneShot("event:/interface/navigate");
				}
			}
		};
		grid.AddChild(_questListView);
		grid.AddChild(new CandideVerticalSeparator
		{
			GridColumn = 1,
			Padding = new CandideThickness(6f, 0f),
			VerticalAlignment = VerticalAlignment.Stretch
		});
		grid.AddChild(_descriptionView);
		AddChild(panel);
		AddChild(grid);
	}

	protected override void OnMount()
	{
		PlayerUi.AltarWindow?.Dialogue.StartDialog(null, "altar/quests/quests");
		base.OnMount();
		// Empty lists with firstUpdate still force a full rebuild on every mount, because
		// listChanged is true whenever firstUpdate is.
		UpdateQuests(new List<string>(), new List<string>(), new List<string>(), firstUpdate: true);
		_questListView.RequestFocus();
	}

	public void SetState(AltarState state)
	{
		if (state.QuestsHasChanged)
		{
			// A change flagged without arguments refreshes the described quest. The list is then
			// rebuilt only if that quest is no longer active.
			if (state.QuestsArgs == null)
			{
				UpdateQuests(new List<string>(), new List<string>(), new List<string>(), firstUpdate: false);
			}
			else
			{
				UpdateQuests(state.QuestsArgs.FinishedQuests, state.QuestsArgs.FailedQuests, state.QuestsArgs.NewQuests);
			}
		}
	}

	private void UpdateQuests(List<string> finishedQuests, List<string> failedQuests, List<string> addedQuests, bool firstUpdate = false)
	{
		// Example: one finished quest and nothing else makes listChanged true. Three empty lists
		// with firstUpdate false make it false, so only the description is refreshed.
		bool listChanged = firstUpdate || finishedQuests.Count != 0 || failedQuests.Count != 0 || addedQuests.Count != 0;
		bool selectionCleared = false;
		// selectionCleared means the selected quest was just finished or failed, so its description is
		// cleared rather than refreshed.
		if (listChanged && _descriptionView.SelectedQuestId != null)
		{
			foreach (string finishedQuest in finishedQuests)
			{
				// The doubled negation is a plain equality test against the selected ID.
				if (!(finishedQuest != _descriptionView.SelectedQuestId))
				{
					selectionCleared = true;
					break;
				}
			}
			if (!selectionCleared)
			{
				foreach (string failedQuest in failedQuests)
				{
					if (!(failedQuest != _descriptionView.SelectedQuestId))
					{
						selectionCleared = true;
						break;
					}
				}
			}
		}
		if (selectionCleared)
		{
			_descriptionView.SetNoQuestSelected();
		}
		else
		{
			string selectedQuestId = _descriptionView.SelectedQuestId;
			if (!string.IsNullOrEmpty(selectedQuestId))
			{
				QuestData questOrMissing = QuestsDataBase.GetQuestOrMissing(selectedQuestId);
				QuestInstanceModel questInstance;
				// Milestone and Ritual quests have no instance and are refreshed with null. A
				// Regular quest is refreshed only when it is still in ActiveWorldQuests.
				switch (questOrMissing.QuestType)
				{
				case QuestType.Milestone:
				case QuestType.Ritual:
					questInstance = null;
					break;
				case QuestType.Regular:
					if (!GameState.ActiveWorldQuests.TryGetValue(selectedQuestId, out questInstance))
					{
						// A regular quest no longer active clears the description and the list is
						// rebuilt.
						_descriptionView.SetNoQuestSelected();
						selectionCleared = true;
					}
					break;
				case QuestType.Story:
					// Story quests and any unlisted quest type throw, so UpdateQuests only
					// supports the three types above.
					throw new NotImplementedException("We should not have citizen quests yet");
				default:
					throw new ArgumentOutOfRangeException();
				}
				if (questInstance != null || questOrMissing.QuestType != QuestType.Regular)
				{
					_descriptionView.UpdateInstanceData(questOrMissing, questInstance);
				}
			}
		}
		// Without a quest-set change or a cleared selection, the list is left as it is and the
		// current selection survives.
		if (!listChanged && !selectionCleared)
		{
			return;
		}
		// This is read after the clearing steps above, so the rebuilt list reselects a quest only
		// if the description view still reports it.
		string questIdToSelect = _descriptionView.SelectedQuestId;
		// Every row gets a right margin equal to the scrollbar width, so the scrollbar never
		// covers its text.
		int scrollbarWidth = CandideVerticalScrollViewer.ScrollbarWidth;
		_questListView.ClearAllItems();
		Dictionary<string, QuestInstanceModel>.ValueCollection values = GameState.ActiveWorldQuests.Values;
		// With no active quests, only the empty-state label is shown and neither header is added.
		if (values.Count == 0)
		{
			_questListView.AddNonItem(new CandideTextLabel
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				TextAlign = TextHorizontalAlignment.Center,
				StringId = "Ui_Empty",
				Margin = new CandideThickness(0f, 0f, scrollbarWidth, 0f)
			});
			return;
		}
		StringId name = GodsDataBase.GetGodOrMissing("minerva").Name;
		_questListView.AddNonItem(new TranslationCenteredTextLayout
		{
			StringId = name,
			Margin = new CandideThickness(0f, 0f, scrollbarWidth, 4f)
		});
		int minervaQuestCount = 0;
		// The first pass adds only quests whose AssociatedGodId is "minerva". The one whose ID
		// equals questIdToSelect is added as selected.
		foreach (QuestInstanceModel instance in values)
		{
			QuestData quest = QuestsDataBase.GetQuestOrMissing(instance.QuestId);
			if (!(quest.AssociatedGodId != "minerva"))
			{
				minervaQuestCount++;
				if (quest.Id == questIdToSelect)
				{
					// Resetting selectionCleared has no effect after this point; it is not read again.
					selectionCleared = false;
				}
				_questListView.AddItem(new QuestDisplayControl(quest, instance)
				{
					Margin = new CandideThickness(0f, 0f, scrollbarWidth, 0f)
				}, quest.Id == questIdToSelect);
			}
		}
		// When no quest matched, the list is cleared before the second pass adds its header.
		if (minervaQuestCount == 0)
		{
			_questListView.ClearAllItems();
		}
		CandideTextLabel otherGodsHeader = new CandideTextLabel
		{
			StringId = "Gods_Other",
			Margin = new CandideThickness(0f, 16f, scrollbarWidth, 4f)
		};
		_questListView.AddNonItem(otherGodsHeader);
		int otherQuestCount = 0;
		// The second pass takes every quest the first pass skipped and uses the same selection
		// test.
		foreach (QuestInstanceModel instance in values)
		{
			QuestData quest = QuestsDataBase.GetQuestOrMissing(instance.QuestId);
			if (!(quest.AssociatedGodId == "minerva"))
			{
				otherQuestCount++;
				_questListView.AddItem(new QuestDisplayControl(quest, instance)
				{
					Margin = new CandideThickness(0f, 0f, scrollbarWidth, 0f)
				}, quest.Id == questIdToSelect);
			}
		}
		// The second header is removed when it has no quests under it. For example, with two
		// active "minerva" quests, only the god-name header and two items remain.
		if (otherQuestCount == 0)
		{
			_questListView.RemoveNonItem(otherGodsHeader);
		}
	}
}
