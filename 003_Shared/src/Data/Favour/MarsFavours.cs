namespace Shared.Data.Favour;

internal class MarsFavours : GodFavourSetup
{
	internal override string IdPrefix => "mars_favour:";

	internal override string God => "mars";

	protected override void Column1(List<FavourSetupData> column)
	{
		// {1:P0} reads the second format argument, so the two percentages in this text are
		// formatted from separate values.
		column.Add(new FavourSetupData
		{
			ShortId = "sword_downtime_and_range",
			Name = "Gladius Peritus",
			Icon = "skill:sword_plus:2",
			Description = "Sword range is increased by {0:P0} and attack speed is increased by {1:P0}",
			FlagId = "sword_downtime_and_range",
			FlagValue1 = 0.1f,
			FlagValue2 = 0.1f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "sword_bleed",
			Name = "Acutus Gladius",
			Icon = "skill:blood_attack:0",
			Description = "Sword attacks have a chance on hit to cause the target to start bleeding, dealing true damage based on your melee power over a short period.",
			AuraId = "aura:favour:deep_wounds_applicator",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "sword_bleed_bonus_damage",
			Name = "Ruthless",
			Icon = "bleed",
			Description = "Your sword deals an additional {0:P0} damage against bleeding enemies.",
			FlagId = "sword_bleed_bonus_damage",
			FlagValue1 = 0.25f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "sword_whirlwind",
			Name = "Whirlwind",
			Icon = "skill:strike_through:0",
			Description = "The third strike with the sword now does a large whirlwind strike around you.",
			FlagId = "sword_whirlwind",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "melee_attack_power",
			Name = "Attack Power",
			Icon = "ui:melee_damage_bonus",
			AuraId = "aura:favour:melee_attack_power",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "overall_damage",
			Name = "Overall Damage",
			Icon = "skill:sparks:0",
			AuraId = "aura:favour:overall_damage",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "weapon_range",
			Name = "Weapon Range",
			Icon = "fist_clutched",
			AuraId = "aura:favour:weapon_range",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "melee_damage",
			Name = "Melee Damage",
			Icon = "ui:melee_damage_bonus",
			AuraId = "aura:favour:melee_damage",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "melee_damage2",
			Name = "Massive Melee Damage",
			Icon = "ui:melee_damage_bonus",
			AuraId = "aura:favour:melee_damage2",
		});

		// Appended last, so it sits at the bottom of column 0 as TierRow 9; moving it changes its
		// row and the rows of any entry placed after it.
		column.Add(new FavourSetupData
		{
			ShortId = "sword_bleed_damage_reduction",
			Name = "Bleeding Them Dry",
			Icon = "skill:blood:1",
			FlagId = "sword_bleed_damage_reduction",
			FlagValue1 = 0.25f,
			Description = "Bleeding enemies deal {0:P0} less damage.",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "spear_range_speed",
			Name = "Hasta Lanista",
			Icon = "skill:spears:0",
			Description = "Spears have {0:P0} increased range and you move {1:P0} faster while charging the spear.",
			FlagId = "spear_range_speed",
			FlagValue1 = 0.1f,
			FlagValue2 = 0.1f,
		});

		// Under {0:P0}, a value of 0.25 formats as 25 percent.
		column.Add(new FavourSetupData
		{
			ShortId = "spear_charge_speed",
			Name = "Spear Focus",
			Icon = "skill:eye:0",
			Description = "The spear special attack charges {0:P0} faster.",
			FlagId = "spear_charge_speed",
			FlagValue1 = 0.25f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "spear_armor_penetration",
			Name = "Expose Armor",
			Icon = "skill:cracks:1",
			Description = "Spear attacks have a chance to expose the target's armor, reducing their resistance to physical attacks.",
			AuraId = "aura:favour:spear_armor_pen_applicator",
		});

		// {0:P0} prints 1.25 as 125 percent, since the percent format multiplies by 100.
		column.Add(new FavourSetupData
		{
			ShortId = "spear_dash",
			Name = "Hasta Domini",
			Icon = "skill:spears:2",
			Description = "You can now dash while the spear is charging. Dealing {0:P0} weapon damage to any enemies in the dash.",
			FlagId = "spear_dash",
			FlagValue1 = 1.25f,
		});
	}
}
