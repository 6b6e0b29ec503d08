namespace Shared.Data.Favour;

internal class MercuryFavours : GodFavourSetup
{
	internal override string IdPrefix => "mercury_favour:";

	internal override string God => "mercury";

	protected override void Column1(List<FavourSetupData> column)
	{
		// AuraId and Description are copied independently, so an aura favour can still carry text.
		column.Add(new FavourSetupData
		{
			ShortId = "melee_tome_cast",
			Name = "Spell Blade Master",
			Icon = "skill:magic_sword:2",
			AuraId = "aura:favour:tome_melee_cast",
			Description = "Melee attacks have a chance on hit to instantly cast your equipped scroll's uncharged spell for free.",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "tome_spell_blade",
			Name = "Magicae Gladio",
			Icon = "skill:magic_sword:1",
			Description = "Your melee weapon deals bonus {0:P0} damage based on your equipped scroll's primary attack damage.",
			FlagId = "tome_spell_blade",
			FlagValue1 = 0.2f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "tome_dash_energy",
			Name = "Discipulus",
			Icon = "skill:vortex:1",
			Description = "After dashing, your scrolls cost {0:P0} less energy to cast for a short duration.",
			FlagId = "tome_dash_energy",
			FlagValue1 = 0.5f,
		});

		// With {0:P0}, a chance of 0.3 formats as 30 percent in the text.
		column.Add(new FavourSetupData
		{
			ShortId = "tome_magic_penetration",
			Name = "Affliction of Magic",
			Icon = "skill:wizard_hat:0",
			Description = "When you damage an enemy with a scroll, you have a {0:P0} chance to significantly decrease their magic armor.",
			FlagId = "tome_magic_penetration",
			FlagValue1 = 0.3f,
		});

		column.Add(new FavourSetupData
		{
			ShortId = "tome_equip_in_main_hand",
			Name = "Dominus Magus",
			Icon = "skill:books:2",
			Description = "You can now equip scrolls in your main-hand as well.",
			FlagId = "tome_equip_in_main_hand",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "magic_attack_power",
			Name = "Magic Attack",
			AuraId = "aura:favour:magic_attack_power",
			Icon = "blue_bolt",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "magic_attack_power_bonuses",
			Name = "Magic Attack Bonuses",
			AuraId = "aura:favour:magic_attack_power_bonuses",
			Icon = "blue_bolt",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "fire_damage",
			Name = "Fire Damage",
			AuraId = "aura:favour:fire_damage",
			Icon = "fire",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "aqua_damage",
			Name = "Aqua Damage",
			AuraId = "aura:favour:aqua_damage",
			Icon = "water",
		});

		// The favour Id is built from ShortId, giving mercury_favour:naure_damage; the AuraId is a
		// separate string and is not derived from it.
		column.Add(new FavourSetupData
		{
			ShortId = "naure_damage",
			Name = "Nature Damage",
			AuraId = "aura:favour:nature_damage",
			Icon = "nature",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "necro_damage",
			Name = "Necro Damage",
			AuraId = "aura:favour:necro_damage",
			Icon = "necro",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "cosmo_damage",
			Name = "Cosmo Damage",
			AuraId = "aura:favour:cosmo_damage",
			Icon = "cosmo",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "magic_armor",
			Name = "Magic Armor",
			AuraId = "aura:favour:magic_armor",
			Icon = "ui:magic_resistance",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "movement_speed",
			Name = "Movement Speed",
			AuraId = "aura:favour:movement_speed",
			Icon = "ui:movement_speed",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "magic_armor_bonuses",
			Name = "Magic Armor Bonus",
			AuraId = "aura:favour:magic_armor_bonuses",
			Icon = "ui:magic_resistance",
		});

		// ShortId and FlagId need not match: the Id becomes mercury_favour:tome_charge_speed while
		// the flag stays tome_charge_faster.
		column.Add(new FavourSetupData
		{
			ShortId = "tome_charge_speed",
			Name = "Charge Speed",
			Icon = "skill:hand_sparkles:0",
			FlagId = "tome_charge_faster",
			FlagValue1 = 0.25f,
			Description = "Your scrolls are {0:P0} faster on entering their fully charged stage.",
		});
	}

	protected override void Column2(List<FavourSetupData> column)
	{
		// No description, so Setup skips assigning Description for this favour.
		column.Add(new FavourSetupData
		{
			ShortId = "torch",
			Name = "Lumen",
			Icon = "skill:torch:0",
			AuraId = "aura:favour:torch",
		});

		// Carries neither a flag nor an aura, only a crafting recipe id, which Setup passes
		// through as PlayerCraftingRecipeId.
		column.Add(new FavourSetupData
		{
			ShortId = "shroom_bar",
			Name = "Mushroom Forager",
			Icon = "skill:book:1",
			PlayerCraftingRecipeId = "food:shroom_bar",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "crit_movement_speed",
			Name = "Critical Thrill",
			Icon = "skill:boots:0",
			Description = "Melee critical strikes give you a burst of movement speed for a short duration",
			AuraId = "aura:favour:crit_movement_speed_applicator",
		});

		column.Add(new FavourSetupData
		{
			ShortId = "dash_invincibility",
			Name = "Acrobatic",
			Icon = "skill:runner:0",
			Description = "You can now dash through creatures and you are also invulnerable to enemy attacks while dashing.",
			FlagId = "dash_invincibility",
		});
	}
}
