using System;
using Calratec.CalratecUI.Components;
using Calratec.CalratecUI.Components.Holder;
using Calratec.CalratecUI.Containers;
using Calratec.CalratecUI.Tooltip;
using Calratec.CalratecUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Shared.Models.Gods;
using Shared.Text;

namespace Calratec.CalratecUI.WorshipUi.Altar;

/// <summary>
/// A gold holder for one worship unlock; clicking it asks for confirmation and buys the unlock with
/// worship points.
/// </summary>
public class WorshipUnlockHolder : CalratecHolderBase
{
	public readonly WorshipUnlock WorshipUnlock;

	private bool _isAcquired;

	private readonly CalratecIcon _icon;

	private readonly bool _locked;

	private readonly CalratecPanel _panel;

	public WorshipUnlockHolder(WorshipUnlock worshipUnlock, bool locked)
	{
		WorshipUnlock = worshipUnlock;
		// The holder is locked if either the unlock itself or the caller says so, and a locked
		// holder never reacts to clicks.
		_locked = worshipUnlock.Locked || locked;
		Clicked += delegate
		{
			if (_locked || _isAcquired || Desktop == null)
			{
				return;
			}
			SoundPlayer.PlayEventOneShot("event:/interface/navigate");
			// The confirmation opens only when the unlock is available and the player has at least
			// its cost, so a cost of 0 always passes the points check.
			if (WorshipManager.IsWorshipUnlockAvailable(WorshipUnlock) && GameState.WorshipPoints >= WorshipUnlock.WorshipPointCost)
			{
				CalratecModalWindow.ShowConfirmationModal(Desktop, StringDefinitions.GetFormatString("Gods_BuyWorshipConfirmation", WorshipUnlock.Name.GetTranslation(), WorshipUnlock.WorshipPointCost.ToString()), delegate
				{
					// The buy can still fail after confirming, because the state may change while
					// the modal is open.
					if (!WorshipManager.TryBuyWorshipUnlock(WorshipUnlock))
					{
						CalratecModalWindow.ShowErrorModal(Desktop, StringDefinitions.GetString("Gods_BuyWorshipError"));
					}
				});
			}
		};
		GetTooltipContent = () => CalratecTooltipHelper.BuildWorshipUnlockTooltipContent(WorshipUnlock);
		Padding = new CalratecThickness(2f, 2f, 3f, 3f);
		HolderStyle = HolderStyle.Gold;
		_icon = new CalratecIcon(IconFlag.Right)
		{
			Icon = WorshipUnlock.IconId,
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center
		};
		_panel = new CalratecPanel();
		_panel.AddChild(_icon);
		SetChild(_panel);
		UpdateState();
	}

	public void UpdateState()
	{
		// Acquisition is one-way here: the check mark is added once and never removed, even if the
		// id later leaves the set.
		if (!_isAcquired && GameState.AcquiredWorshipUnlocks.Contains(WorshipUnlock.Id))
		{
			_isAcquired = true;
			CalratecIcon element = new CalratecIcon(IconFlag.Left)
			{
				Icon = "ui:yes",
				IsHud = true,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};
			_panel.AddChild(element);
		}
		if (_locked)
		{
			_icon.Icon = "ui:lock";
		}
		// Locked or unavailable unlocks stay visible at half opacity but cannot be clicked.
		if (WorshipManager.IsWorshipUnlockAvailable(WorshipUnlock) && !_locked)
		{
			base.Enabled = true;
			base.Opacity = 1f;
		}
		else
		{
			base.Enabled = false;
			base.Opacity = 0.5f;
		}
	}
}
