namespace Shared.Data.Favour;

internal class MinervaFavours : GodFavourSetup
{
	internal override string IdPrefix => "minerva_favour:";

	internal override string God => "minerva";

	protected override void Column1(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "pickaxe_power",
			Icon = "skill:pickaxe:0",
			Name = "Cuniculator",
			AuraId = "aura:favour:pickaxe_power",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "construct_hit_area_progress",
			Icon = "skill:scroll:0",
			Name = "Construction Plan",
			Description = "The Construction hit area is increased by {0:P0} and give {1:P0} more progress.",
			FlagId = "construct_hit_area_progress",
			FlagValue1 = 0.25f,
			FlagValue2 = 0.25f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "max_health",
			Icon = "ui:health",
			Name = "Max Health",
			AuraId = "aura:favour:max_health",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "max_energy",
			Icon = "ui:energy",
			Name = "Max Energy",
			AuraId = "aura:favour:max_energy",
		});

		// The FlagId differs from ShortId; only ShortId forms the favour Id.
		column.Add(new FavourSetupData
		{
			ShortId = "potion_cooldown",
			Icon = "potion:round_large:green",
			Name = "Potion Cooldown",
			FlagId = "potion_cooldown_reduction",
			FlagValue1 = 0.25f,
			Description = "Your potion cooldown is reduced by {0:P0}.",
		});

		// {0:F0} is fixed-point with no decimals, not a percent, so a value of 1 prints as 1
		// rather than 100 percent.
		column.Add(new FavourSetupData
		{
			ShortId = "roads_built",
			Icon = "road",
			Name = "Road Maker",
			FlagId = "more_roads_built",
			FlagValue1 = 1f,
			Description = "When constructing roads, the nearby road tiles which also get completed is increased by {0:F0}.",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		column.Add(new FavourSetupData
		{
			ShortId = "lumber_axe_power",
			Icon = "skill:lumber_axe:0",
			Name = "Lignator",
			AuraId = "aura:favour:axe_power",
		});

		// Under {0:P0}, a value of 2 prints as 200 percent.
		column.Add(new FavourSetupData
		{
			ShortId = "construct_crit_area",
			Icon = "skill:construction_hammer:0",
			Name = "Aedificator",
			Description = "Adds a special Construction crit area when constructing. If hit, it counts as {0:P0} progress.",
			FlagId = "construct_crit_area",
			FlagValue1 = 2f,
		});
	}
}
