/*
 * Supplies the favour entries for the god "ceres" to GodFavourSetup.Setup, which calls Column1 and
 * then Column2 on a shared, freshly cleared list and turns each entry into a FavourData. The order
 * of the Add calls is the tier order: an entry's position in its column becomes its TierRow, so
 * Knockout is row 0 of column 0 and Attaching Hooks is row 3 of column 1. Ids are IdPrefix plus
 * ShortId, such as ceres_favour:unarmed_dash. No entry here sets UnlocksId, so Setup builds no
 * requirement links for this god.
 */
namespace Shared.Data.Favour;

internal class CeresFavours : GodFavourSetup
{
	internal override string IdPrefix => "ceres_favour:";

	internal override string God => "ceres";

	protected override void Column1(List<FavourSetupData> column)
	{
		// The {0:P0} in the description is the standard .NET percent format with no decimals, so a
		// fraction of 1 would print as 100 percent.
		column.Add(new FavourSetupData
		{
			ShortId = "unarmed_powerful_strike",
			Name = "Knockout",
			Icon = "skill:fist:0",
			Description = "Your unarmed attack now does a powerful strike for {0:P0} increased damage, but has a short cooldown before it becomes powerful again.",
			FlagId = "unarmed_powerful_strike",
			FlagValue1 = 1f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "unarmed_armor_damage",
			Name = "Heavy Weight Punch",
			Description = "Fists gain bonus {0:P0} attack damage of your total armor.",
			Icon = "skill:fist:1",
			FlagId = "unarmed_armor_damage",
			FlagValue1 = 0.25f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "unarmed_knockout_reset",
			Name = "Pugil",
			Icon = "skill:boots:1",
			Description = "Dashing without weapons now resets Knockout.",
			FlagId = "unarmed_knockout_reset",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "unarmed_dash",
			Name = "Knuckle Dash",
			Icon = "skill:person_shield:0",
			Description = "Dashing into enemies with no weapon equipped deals heavy damage and knocks them back.",
			FlagId = "unarmed_dash",
		});

		// Sets only an aura and no description; Setup skips the Description assignment for entries
		// whose text is null or empty.
		column.Add(new FavourSetupData
		{
			ShortId = "throwing_attack_bonus",
			Name = "Throwing Attack",
			Icon = "ui:throwing_damage_bonus",
			AuraId = "aura:favour:throwing_attack_bonus",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "throwing_stun",
			Name = "Concussive Blow",
			Icon = "skill:shock:0",
			Description = "Thrown objects have a chance to stun enemies on hit.",
			AuraId = "aura:favour:throwing_stun_applicator",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "grappling_hook_speed_range",
			Name = "Far Reach",
			Icon = "skill:hook:0",
			Description = "Hooks have {0:P0} speed and range.",
			FlagId = "grappling_hook_speed_range",
			FlagValue1 = 0.2f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "throwing_damage",
			Name = "Feat of Strength",
			Icon = "skill:lift:1",
			AuraId = "aura:favour:throwing_damage",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "grappling_hook_hold_attach",
			Name = "Attaching Hooks",
			Icon = "skill:cuffs:1",
			Description = "You can now hold the hook button to attach the hook to an object, then throw it instantly by flicking your aim.",
			FlagId = "grappling_hook_hold_attach",
		});
	}
}
