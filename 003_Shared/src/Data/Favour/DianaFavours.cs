namespace Shared.Data.Favour;

internal class DianaFavours : GodFavourSetup
{
	internal override string IdPrefix => "diana_favour:";

	internal override string God => "diana";

	protected override void Column1(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "crossbow_downtime",
			Name = "Quick Reloads",
			Icon = "skill:reload_crossbow:0",
			Description = "Your downtime after firing a crossbow is reduced by {0:P0}.",
			FlagId = "crossbow_downtime",
			FlagValue1 = 0.5f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crossbow_hit_speed",
			Name = "Rapidus",
			Icon = "skill:bullseye:0",
			Description = "Hitting an enemy with the crossbow gives you a burst of movement speed for a short duration.",
			FlagId = "crossbow_hit_speed",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crossbow_energy_cost",
			Name = "Efficient Crossbows",
			Icon = "skill:crossbow:0",
			Description = "Reduces the energy cost for using your crossbows by {0:P0}.",
			FlagId = "crossbow_energy_cost",
			FlagValue1 = 0.3f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crossbow_equip_in_main_hand",
			Name = "Instrumentum Domini",
			Icon = "skill:crossbow:1",
			Description = "You can now equip crossbows in your main-hand as well.",
			FlagId = "crossbow_equip_in_main_hand",
		});

		// attack_speed and attack_speed2 become separate favours, diana_favour:attack_speed and
		// diana_favour:attack_speed2. Setup does not check ShortIds for duplicates, so each
		// ShortId within a god must stay distinct to keep the ids unique.
		column.Add(new FavourSetupData
		{
			ShortId = "attack_speed",
			Name = "Fast Attacks",
			AuraId = "aura:favour:attack_speed",
			Icon = "scratch_yellow",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "piercing_damage",
			Name = "Piercing Damage",
			AuraId = "aura:favour:piercing_damage",
			Icon = "arrow_hit_blue",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "ranged_attack_bonus2",
			Name = "Ranged Attack Bonus",
			AuraId = "aura:favour:ranged_attack_bonus2",
			Icon = "ui:range_damage_bonus",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "attack_speed2",
			Name = "Faster Attacks",
			AuraId = "aura:favour:attack_speed2",
			Icon = "scratch_yellow",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "arrow_not_consume",
			Name = "Magical Quiver",
			Icon = "skill:quiver:0",
			Description = "{0:P0} chance to not consume an arrow when firing",
			FlagId = "arrow_not_consume",
			FlagValue1 = 0.2f,
		});

		// {0:P0} and {1:P0} are the first and second format arguments, each printed as a whole
		// percent, so 0.2 in either slot reads as 20 percent.
		column.Add(new FavourSetupData
		{
			ShortId = "bow_range_and_speed",
			Name = "Sagittarius",
			Icon = "skill:bow:0",
			Description = "Default bow range is increased by {0:P0} and your movement speed while charging the bow is increased by {1:P0}.",
			FlagId = "bow_range_and_speed",
			FlagValue1 = 0.2f,
			FlagValue2 = 0.2f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "bow_perfect_shot",
			Name = "Sagittarius Peritus",
			Icon = "skill:bow:2",
			Description = "Increases the perfect shot window of the bow by {0:P0}.",
			FlagId = "bow_perfect_shot",
			FlagValue1 = 0.5f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "bow_damage_stack",
			Name = "Thrill of the Hunt",
			Icon = "skill:demon:0",
			Description = "Each perfect shot with the bow increases your ranged damage for a short duration, stacking with each consecutive perfect shot.",
			FlagId = "bow_damage_stack",
		});
	}
}
