/*
 * Shows one worship unlock as a gold-framed icon that the player can buy with worship points. The
 * constructor wires a click handler. When the unlock is neither locked nor acquired, that handler
 * asks for confirmation and then calls WorshipManager.TryBuyWorshipUnlock, showing an error modal
 * if the call returns false. UpdateState reads GameState and WorshipManager to add an acquired
 * checkmark, swap in a lock icon, and enable or dim the holder. It runs once at construction and
 * is public so it can be run again.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Holder;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using Shared.Models.Gods;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI.WorshipUi.Altar;

public class WorshipUnlockHolder : CandideHolderBase
{
	public readonly WorshipUnlock WorshipUnlock;

	private bool _isAcquired;

	private readonly CandideIcon _icon;

	private readonly bool _locked;

	private readonly CandidePanel _panel;

	public WorshipUnlockHolder(WorshipUnlock worshipUnlock, bool locked)
	{
		WorshipUnlock = worshipUnlock;
		// The unlock's own Locked flag and the caller's flag are combined once here, so the locked
		// state is fixed for the holder's lifetime.
		_locked = worshipUnlock.Locked || locked;
		Clicked += delegate
		{
			// Clicks are ignored when no desktop exists to host the modal.
			if (_locked || _isAcquired || Desktop == null)
			{
				return;
			}
			SoundPlayer.PlayEventOneShot("event:/interface/navigate");
			// The sound plays on every accepted click, but the confirmation opens only when the
			// unlock is available and the points cover its cost. For example, with 5 points and a
			// cost of 8, nothing else happens.
			if (WorshipManager.IsWorshipUnlockAvailable(WorshipUnlock) && GameState.WorshipPoints >= WorshipUnlock.WorshipPointCost)
			{
				CandideModalWindow.ShowConfirmationModal(Desktop, StringDefinitions.GetFormatString("Gods_BuyWorshipConfirmation", WorshipUnlock.Name.GetTranslation(), WorshipUnlock.WorshipPointCost.ToString()), delegate
				{
					if (!WorshipManager.TryBuyWorshipUnlock(WorshipUnlock))
					{
						CandideModalWindow.ShowErrorModal(Desktop, StringDefinitions.GetString("Gods_BuyWorshipError"));
					}
				});
			}
		};
		GetTooltipContent = () => CandideTooltipHelper.BuildWorshipUnlockTooltipContent(WorshipUnlock);
		Padding = new CandideThickness(2f, 2f, 3f, 3f);
		HolderStyle = HolderStyle.Gold;
		_icon = new CandideIcon(IconFlag.Right)
		{
			Icon = WorshipUnlock.IconId,
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center
		};
		_panel = new CandidePanel();
		_panel.AddChild(_icon);
		SetChild(_panel);
		UpdateState();
	}

	public void UpdateState()
	{
		// _isAcquired only goes from false to true, so the checkmark icon is added at most once
		// however often UpdateState runs.
		if (!_isAcquired && GameState.AcquiredWorshipUnlocks.Contains(WorshipUnlock.Id))
		{
			_isAcquired = true;
			CandideIcon element = new CandideIcon(IconFlag.Left)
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
		// A locked holder is always disabled at half opacity, even when the manager reports the
		// unlock as available.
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
