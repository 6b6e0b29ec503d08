/*
 * Cooldown-style icon button that queues a weapon switch on the player controller when clicked.
 * Its tooltip shows the label and the SwitchWeapons key binding, growing to the left. Update turns
 * the remaining switch cooldown into fill progress.
 */
using System;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Tooltip;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Components.Buttons;

public class WeaponSwitchButton : CandideIconCooldownButton
{
	public WeaponSwitchButton() : base("refresh")
    {
        OnClickAction = () =>
        {
            Globals.Game.PlayerController.QueueWeaponSwitch();
        };
		Padding = new CandideThickness(2, 2, 3, 3);
        GetTooltipContent = () => [
            new CandideTextLabel() { StringId = (StringId)"Equipment_SwitchWeapons"},
            new CandideKeybindDisplay(Keybinds.SwitchWeapons)
        ];
        GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left;
	}

	public override void Update(GameTime gameTime)
	{
		// A negative cooldown counts as zero, so a finished cooldown gives Progress 1; a cooldown
		// of 0.25 gives 0.75.
		Progress = 1f - MathF.Max(Globals.Game.PlayerController.WeaponSwitchCooldown, 0) / 1f;
		base.Update(gameTime);
	}
}
