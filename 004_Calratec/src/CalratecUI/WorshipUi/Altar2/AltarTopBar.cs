/*
 * Top bar of the altar window. It shows the worship point count, a title, and one toggle button
 * per god with its level and experience progress. Clicking a god button untoggles every button in
 * ButtonPanel, toggles itself and raises GodChanged with that god. While mounted, the bar listens
 * to WorshipManager for point and progression changes and updates the label and the matching
 * entries of GodProgressViews, keyed by god ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.WorshipUi.Altar;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Data;
using Shared.Models.Gods;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.WorshipUi.Altar2;

public class AltarTopBar : CandidePanel
{
	public readonly HolderIconLabel WorshipPointsIconLabel;

	public readonly CalratecHorizontalStackPanel ButtonPanel;

	public event EventHandler<GodData> GodChanged;

	public AltarTopBar()
	{
		ButtonPanel = new CalratecHorizontalStackPanel
		{
			Left = 220 * CandideUiSystem.Scale
		};
		WorshipPointsIconLabel = new HolderIconLabel(IconFlag.Left, TextHorizontalAlignment.Right)
		{
			Text = GameState.WorshipPoints.ToString(),
			Left = 140 * CandideUiSystem.Scale,
			VerticalAlignment = VerticalAlignment.Center,
			Padding = new CandideThickness(2f, 2f, 2f, 1f),
			Width = 50,
			Icon = "worship_point",
			GetTooltipContent = () => new CandideUiElement[1]
			{
				new CandideTextLabel
				{
					StringId = "Gods_AvailableWorshipPoints",
					Wrap = true
				}
			}
		};
		// The gods returned here each get a button, and GameState.GodProgression is read by each
		// god's ID.
		foreach (GodData god in GodsDataBase.GetAllGods(false))
		{
			GodProgression godProgression = GameState.GodProgression[god.Id];
			// Progress is current experience over the amount needed for the current level; for
			// example, 30 of 120 gives 0.25. From level 20 on, progress is pinned at 1. The
			// "minerva" god counts as unlocked through a reward; other gods count as unlocked once
			// their level is above 0.
			GodProgressView view = new GodProgressView(god)
			{
				Level = godProgression.Level,
				Progress = ((godProgression.Level < 20) ? (godProgression.CurrentExperience / godProgression.ExperienceRequiredToLevelUp(godProgression.Level)) : 1f),
				Margin = new CandideThickness(4f, 1f),
				Padding = new CandideThickness(1f, 1f, 1f, 3f),
				LockWhenToggledOn = true,
				IsGodUnlocked = ((godProgression.GodId == "minerva") ? GameState.UnlockedRewards.Contains("reward:minerva:tier:1") : (godProgression.Level > 0))
			};
			view.OnClickAction = delegate
			{
				// The accept sound plays only when the button was not already toggled on.
				if (!view.IsToggled)
				{
					SoundPlayer.PlayEventOneShot("event:/interface/offering/ui_worship_accept_quest");
				}
				// Every child added to ButtonPanel here is a GodProgressView, which derives from
				// CandideToggleButton, so the cast holds.
				foreach (CandideUiElement children in ButtonPanel.ChildrenEnumerable)
				{
					((CandideToggleButton)children).IsToggled = false;
				}
				view.IsToggled = true;
				this.GodChanged?.Invoke(view, god);
			};
			view.GetTooltipContent = delegate
			{
				// At level 20 and above, the tooltip shows a fixed string instead of experience
				// numbers.
				if (godProgression.Level >= 20)
				{
					return new List<CandideUiElement>(new CandideUiElement[1]
					{
						new CandideTextLabel
						{
							Text = StringDefinitions.GetString("Constructions_MaxPerTownReached")
						}
					});
				}
				return new List<CandideUiElement>(new CandideUiElement[1]
				{
					new CandideTextLabel
					{
						// Current experience is floored and the requirement is ceiled. For
						// example, 12.6 of 49.2 shows as 12 and 50.
						Text = StringDefinitions.GetFormatString("Citizens_XP", MathF.Floor(godProgression.CurrentExperience).ToString(CultureInfo.CurrentCulture), MathF.Ceiling(godProgression.ExperienceRequiredToLevelUp(godProgression.Level)).ToString(CultureInfo.CurrentCulture))
					}
				});
			};
			// Stored by god ID so the progression handler can find the view to update.
			GodProgressViews[god.Id] = view;
			ButtonPanel.AddChild(view);
		}
		AddChild(ButtonPanel);
		AddChild(WorshipPointsIconLabel);
		AddChild(new TranslationCenteredTextLayout(new Point(130, 50))
		{
			Text = StringDefinitions.GetString("Gods_Worship").ToUpper(CultureInfo.CurrentCulture),
			TextStyle = CandideTextStyle.Title,
			TextColor = Color.Black,
			ShadowColor = Color.Transparent,
			TextAlign = TextHorizontalAlignment.Center,
			Margin = new CandideThickness(0f, 2f, 0f, 0f)
		});
	}

	private void WorshipManagerOnWorshipPointsChanged(WorshipPointsChangedArgs args)
	{
		WorshipPointsIconLabel.Text = args.CurrentWorshipPoints.ToString();
	}

	public readonly Dictionary<string, GodProgressView> GodProgressViews = new Dictionary<string, GodProgressView>();
	protected override void OnMount()
	{
		base.OnMount();
		// Handlers are added only while mounted and removed in OnDismount, so updates stop
		// reaching a dismounted bar.
		WorshipManager.GodProgressionChanged += WorshipManagerOnGodProgressionChanged;
		WorshipManager.WorshipPointsChanged += WorshipManagerOnWorshipPointsChanged;
	}

	/// <summary>
	/// Updates only the gods present in args, and each of them needs a view already stored in
	/// GodProgressViews.
	/// </summary>
	public void WorshipManagerOnGodProgressionChanged(GodProgressionChangedArgs args)
	{
		foreach (var (godId, godProgression) in args.GodProgression)
		{
			GodProgressViews[godId].Progress = godProgression.CurrentExperience / godProgression.ExperienceRequiredToLevelUp(godProgression.Level);
			GodProgressViews[godId].Level = godProgression.Level;
			GodProgressViews[godId].IsGodUnlocked = ((godProgression.GodId == "minerva") ? GameState.UnlockedRewards.Contains("reward:minerva:tier:1") : (godProgression.Level > 0));
		}
	}

	protected override void OnDismount()
	{
		base.OnDismount();
		WorshipManager.WorshipPointsChanged -= WorshipManagerOnWorshipPointsChanged;
		WorshipManager.GodProgressionChanged -= WorshipManagerOnGodProgressionChanged;
	}

	/// <summary>
	/// Clears every toggle without raising GodChanged.
	/// </summary>
	public void ResetSelection()
	{
		foreach (CandideUiElement children in ButtonPanel.ChildrenEnumerable)
		{
			((CandideToggleButton)children).IsToggled = false;
		}
	}
}
