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

/// <summary>
/// Altar page that lists active world quests, Minerva's first and then the other gods', with a
/// description pane for the selected quest.
/// </summary>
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
		CandidePanel element = new CandidePanel
		{
			GridRow = 0,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch
		};
		CandideGrid calratecGrid = new CandideGrid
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
		// Only quests still in ActiveWorldQuests can be shown; a missing tag, instance or quest
		// definition only logs a warning and keeps the old description.
		_questListView.SelectedChanged += delegate(object _, CandideUiElement element)
		{
			string text = element?.Tag;
			if (text == null)
			{
				WarningHelper.Warning("Couldn't find quest ID in the element's tag");
			}
			else if (!GameState.ActiveWorldQuests.TryGetValue(text, out var value2))
			{
				WarningHelper.Warning("Couldn't find quest instance from quest ID " + text);
			}
			else
			{
				QuestData questOrNull = QuestsDataBase.GetQuestOrNull(text);
				if ((object)questOrNull == null)
				{
					WarningHelper.Warning("Couldn't find quest from quest ID " + text);
				}
				else
				{
					_descriptionView.UpdateInstanceData(questOrNull, value2);
					SoundPlayer.PlayEventOneShot("event:/interface/navigate");
				}
			}
		};
		calratecGrid.AddChild(_questListView);
		calratecGrid.AddChild(new CandideVerticalSeparator
		{
			GridColumn = 1,
			Padding = new CandideThickness(6f, 0f),
			VerticalAlignment = VerticalAlignment.Stretch
		});
		calratecGrid.AddChild(_descriptionView);
		AddChild(element);
		AddChild(calratecGrid);
	}

	protected override void OnMount()
	{
		PlayerUi.AltarWindow?.Dialogue.StartDialog(null, "altar/quests/quests");
		base.OnMount();
		// The empty lists with firstUpdate forces a full rebuild of the list on every mount.
		UpdateQuests(new List<string>(), new List<string>(), new List<string>(), firstUpdate: true);
		_questListView.RequestFocus();
	}

	public void SetState(AltarState state)
	{
		if (state.QuestsHasChanged)
		{
			// Null args still refresh the selected quest's details but do not rebuild the list.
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

	/// <summary>
	/// Rebuilds the list when forced or when any quest was finished, failed or added; otherwise it
	/// only refreshes the selected quest's details.
	/// </summary>
	private void UpdateQuests(List<string> finishedQuests, List<string> failedQuests, List<string> addedQuests, bool firstUpdate = false)
	{
		bool flag = firstUpdate || finishedQuests.Count != 0 || failedQuests.Count != 0 || addedQuests.Count != 0;
		bool flag2 = false;
		// flag2 means the selected quest was just finished or failed, so its description is
		// cleared rather than refreshed.
		if (flag && _descriptionView.SelectedQuestId != null)
		{
			foreach (string finishedQuest in finishedQuests)
			{
				if (!(finishedQuest != _descriptionView.SelectedQuestId))
				{
					flag2 = true;
					break;
				}
			}
			if (!flag2)
			{
				foreach (string failedQuest in failedQuests)
				{
					if (!(failedQuest != _descriptionView.SelectedQuestId))
					{
						flag2 = true;
						break;
					}
				}
			}
		}
		if (flag2)
		{
			_descriptionView.SetNoQuestSelected();
		}
		else
		{
			string selectedQuestId = _descriptionView.SelectedQuestId;
			if (!string.IsNullOrEmpty(selectedQuestId))
			{
				QuestData questOrMissing = QuestsDataBase.GetQuestOrMissing(selectedQuestId);
				QuestInstanceModel value;
				// Milestone and ritual quests have no world instance, so they are described with a
				// null instance.
				switch (questOrMissing.QuestType)
				{
				case QuestType.Milestone:
				case QuestType.Ritual:
					value = null;
					break;
				case QuestType.Regular:
					if (!GameState.ActiveWorldQuests.TryGetValue(selectedQuestId, out value))
					{
						// A regular quest no longer active clears the description and the list is
						// rebuilt.
						_descriptionView.SetNoQuestSelected();
						flag2 = true;
					}
					break;
				case QuestType.Story:
					throw new NotImplementedException("We should not have citizen quests yet");
				default:
					throw new ArgumentOutOfRangeException();
				}
				if (value != null || questOrMissing.QuestType != QuestType.Regular)
				{
					_descriptionView.UpdateInstanceData(questOrMissing, value);
				}
			}
		}
		if (!flag && !flag2)
		{
			return;
		}
		string selectedQuestId2 = _descriptionView.SelectedQuestId;
		int scrollbarWidth = CandideVerticalScrollViewer.ScrollbarWidth;
		_questListView.ClearAllItems();
		Dictionary<string, QuestInstanceModel>.ValueCollection values = GameState.ActiveWorldQuests.Values;
		// With no active quests the list shows only the empty label and skips both god sections.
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
		int num = 0;
		foreach (QuestInstanceModel item in values)
		{
			QuestData questOrMissing2 = QuestsDataBase.GetQuestOrMissing(item.QuestId);
			if (!(questOrMissing2.AssociatedGodId != "minerva"))
			{
				num++;
				if (questOrMissing2.Id == selectedQuestId2)
				{
					// Resetting flag2 has no effect after this point; flag2 is not read again.
					flag2 = false;
				}
				_questListView.AddItem(new QuestDisplayControl(questOrMissing2, item)
				{
					Margin = new CandideThickness(0f, 0f, scrollbarWidth, 0f)
				}, questOrMissing2.Id == selectedQuestId2);
			}
		}
		// With no Minerva quests the Minerva header added above is removed as well.
		if (num == 0)
		{
			_questListView.ClearAllItems();
		}
		CandideTextLabel calratecTextLabel = new CandideTextLabel
		{
			StringId = "Gods_Other",
			Margin = new CandideThickness(0f, 16f, scrollbarWidth, 4f)
		};
		_questListView.AddNonItem(calratecTextLabel);
		int num2 = 0;
		foreach (QuestInstanceModel item2 in values)
		{
			QuestData questOrMissing3 = QuestsDataBase.GetQuestOrMissing(item2.QuestId);
			if (!(questOrMissing3.AssociatedGodId == "minerva"))
			{
				num2++;
				_questListView.AddItem(new QuestDisplayControl(questOrMissing3, item2)
				{
					Margin = new CandideThickness(0f, 0f, scrollbarWidth, 0f)
				}, questOrMissing3.Id == selectedQuestId2);
			}
		}
		// The "other gods" header is dropped when every quest belongs to Minerva.
		if (num2 == 0)
		{
			_questListView.RemoveNonItem(calratecTextLabel);
		}
	}
}
