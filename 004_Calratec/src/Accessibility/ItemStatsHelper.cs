/*
 * Turns a weapon's attack-speed value into a localized speed word, looked up by a key made of a
 * fixed prefix plus the speed name.
 */
using Object = System.Object;
using Calratec.GameModels.Managers;
using Shared.Text;
using Shared.Helpers;
using System;
using Shared;
using Shared.Entity;
using Shared.Combat;
using FontStashSharp.RichText;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Models;

namespace Calratec.Accessibility
{
	public static class ItemStatsHelper
	{
		public static string GetAttackSpeedDescription(float value)
		{
			// Bands are tested in rising order, so each test needs only an upper bound. 0.3 skips
			// the first two and returns VeryFast, 1.2 returns ExtremelySlow, above 1.5 gives
			// InsanelySlow, and zero or negatives give InsanelyFast. Only NaN fails every
			// comparison and reaches the final else.
			if (value <= 0.1)
				return StringDefinitions.GetString("Equipment_Weapon_" + "InsanelyFast");
			else if (value <= 0.2)
				return StringDefinitions.GetString("Equipment_Weapon_" + "ExtremelyFast");
			else if (value <= 0.4)
				return StringDefinitions.GetString("Equipment_Weapon_" + "VeryFast");
			else if (value <= 0.6)
				return StringDefinitions.GetString("Equipment_Weapon_" + "Fast");
			else if (value <= 0.8)
				return StringDefinitions.GetString("Equipment_Weapon_" + "Slow");
			else if (value <= 1.0)
				return StringDefinitions.GetString("Equipment_Weapon_" + "VerySlow");
			else if (value <= 1.5)
				return StringDefinitions.GetString("Equipment_Weapon_" + "ExtremelySlow");
			else if (value > 1.5)
				return StringDefinitions.GetString("Equipment_Weapon_" + "InsanelySlow");
			else
				return "INVALID SPEED";
		}
	}

	
}
