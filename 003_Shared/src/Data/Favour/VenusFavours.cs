namespace Shared.Data.Favour;

internal class VenusFavours : GodFavourSetup
{
	internal override string IdPrefix => "venus_favour:";

	internal override string God => "venus";

	protected override void Column1(List<FavourSetupData> column)
	{
		// The placeholders appear out of order. {1} has no format specifier, so it prints as a
		// plain number such as 4, while {0:P0} prints a percent, such as 110 percent for 1.1.
		column.Add(new FavourSetupData
		{
			ShortId = "dagger_projectile",
			Name = "Volans Pugionem",
			Icon = "skill:dagger_stab:0",
			Description = "Every {1} dagger attacks shoot out a throwing dagger dealing {0:P0} weapon damage.",
			FlagId = "dagger_projectile",
			FlagValue1 = 1.1f,
			FlagValue2 = 4f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "dagger_range_and_speed",
			Name = "Dagger Technique",
			Icon = "skill:dagger:0",
			Description = "Increases dagger range by {0:P0} and dagger attack speed by {1:P0}.",
			FlagValue1 = 0.15f,
			FlagValue2 = 0.1f,
			FlagId = "dagger_range_and_speed",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "dagger_backstab",
			Name = "Backstab",
			Icon = "skill:death:0",
			Description = "Daggers deals {0:P0} more damage when striking from behind your target.",
			FlagId = "dagger_backstab",
			FlagValue1 = 0.5f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "dagger_movement_speed",
			Name = "Pugio Peritum",
			Icon = "skill:dagger_blood:2",
			Description = "Killing an enemy with daggers equipped increases your movement speed for a short duration.",
			FlagId = "dagger_movement_speed",
		});

		// crit_damage2 and crit_damage share an icon but are distinct favours in different
		// columns.
		column.Add(new FavourSetupData
		{
			ShortId = "crit_damage2",
			Name = "Critical Damage",
			Icon = "skill:green_magic_spark:0",
			AuraId = "aura:favour:crit_damage2",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		// The description has no placeholder, so FlagValue1 cannot appear in the formatted text.
		column.Add(new FavourSetupData
		{
			ShortId = "bed_hp_regen",
			Name = "Power Napper",
			Icon = "skill:sleep:0",
			Description = "Laying in a bed regenerates your HP.",
			FlagId = "bed_hp_regen",
			FlagValue1 = 0.15f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crit_chance",
			Name = "Favoured Luck",
			Icon = "skill:luck:0",
			AuraId = "aura:favour:crit_chance",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "damage_energy_reg",
			Name = "Amor Interfectorem",
			Icon = "skill:lightning_strike:1",
			Description = "Dealing damage to enemies invigorates you, increasing energy regeneration for a short duration. Stacks for each consecutive hit.",
			AuraId = "aura:favour:damage_energy_reg_applicator",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crit_damage",
			Name = "Passionate Strikes",
			Icon = "skill:green_magic_spark:0",
			AuraId = "aura:favour:crit_damage",
		});
	}
}
