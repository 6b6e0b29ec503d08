/*
 * Defines the favours for the god with id "vulcan" by filling two columns of favour setup entries
 * for the GodFavourSetup base. Each entry has a ShortId, a display name and an icon. It then has
 * either a FlagId, with zero, one or two numeric flag values that its description can format, or
 * an AuraId with no description. Entries are added in order, so their position in each list
 * follows the order of the Add calls.
 */
using System.Collections.Generic;

namespace Shared.Data.Favour
{
    internal class VulcanFavours : GodFavourSetup
    {
        internal override string IdPrefix => "vulcan_favour:";
        
        internal override string God => "vulcan";

        /// <summary>
        /// Column1 mixes shield favours, a flagged dash favour and aura-based defensive favours; it
        /// only appends to the list it receives.
        /// </summary>
        protected override void Column1(List<FavourSetupData> column)
        {
            // The {0:P0} placeholder formats a fraction as a whole-number percentage, so a value
            // of .2 reads as 20 percent.
            column.Add(new FavourSetupData
            {
                ShortId = "fire_dash",
                Name = "Earthquake",
                Icon = "skill:falling_rocks:0",
                Description = "When dashing, you have a {0:P0} chance to leave a trailing earthquake behind you dealing melee damage to any enemies in it.",
                FlagId = "fire_dash",
                FlagValue1 = .2f
            });
            // ShortId and FlagId differ here, so renaming one does not rename the other; .5 would
            // show as 50 percent.
            column.Add(new FavourSetupData
            {
                
                ShortId = "shield_energy_regeneration",
                Name = "Shield Adept",
                Icon = "skill:shield:plus",
                Description = "Reduces the energy regeneration penalty while shielding by {0:P0}",
                FlagId = "shield_energy_reg",
                FlagValue1 = .5f
            });
            // A .5 value would read as 50 percent in the placeholder.
            column.Add(new FavourSetupData
            {
                ShortId = "shield_perfect_block_window",
                Name = "Perfect Blocker",
                Icon = "skill:shield:reflect:blue",
                Description = "Increases the time a perfect block can be executed by {0:P0}",
                FlagId = "shield_perfect_block_window",
                FlagValue1 = .5f
            });
            // Carries a FlagId but no FlagValue1, which matches a description with no placeholder.
            column.Add(new FavourSetupData
            {
                ShortId = "shield_slam",
                Name = "Shield Slam",
                Icon = "skill:shield:red",
                Description = "You can now dash while shielding. Dashing with the shield into enemies knocks them back and deals damage based on your total armor.",
                FlagId = "shield_double_tap"

            });
            column.Add(new FavourSetupData
            {
                ShortId = "shield_enrage",
                Name = "Enrage",
                Icon = "skill:eye:yellow",
                Description = "Blocking damage with your shield enrages you, boosting all damage done for a short duration multiplied for each consecutive block.",
                FlagId = "shield_enrage"
            });
           
            // From here through slow_root_resistance, the favours name an AuraId instead of a flag
            // and carry no description.
            column.Add(new FavourSetupData
            {
                ShortId = "overall_armor",
                Name = "Armored",
                AuraId = "aura:favour:overall_armor",
                Icon = "chest"
            });
            column.Add(new FavourSetupData
            {
                ShortId = "knockback_resistance",
                Name = "Steadfast",
                AuraId = "aura:favour:knockback_resistance",
                Icon = "shield_stance"
            });
            column.Add(new FavourSetupData
            {
                ShortId = "armor_bonus",
                Name = "Armor",
                AuraId = "aura:favour:armor_bonus",
                Icon = "shield"
            });
            column.Add(new FavourSetupData
            {
                ShortId = "knockback_bonus",
                Name = "Knockback",
                AuraId = "aura:favour:knockback_bonus",
                Icon = "knockback"
            });
            column.Add(new FavourSetupData
            {
                ShortId = "all_resistances",
                Name = "All Resistances",
                AuraId = "aura:favour:all_resistances",
                Icon = "skill:eye_arrows:0"
            });
            column.Add(new FavourSetupData
            {
                ShortId = "slow_root_resistance",
                Name = "Slow and Root Resistances",
                AuraId = "aura:favour:slow_root_resistance",
                Icon = "skill:chains:0"
            });
            // Flagged favours resume here; .25 would show as 25 percent in the {0:P0} placeholder.
            column.Add(new FavourSetupData()
            {
                ShortId = "shield_arc",
                Name = "Shield Arc",
                Icon = "skill:shield:blue",
                Description = "Increases your shield's blocking arc by {0:P0}.",
                FlagId = "shield_arc_increase",
                FlagValue1 = 0.25f
            });
            
            // Like Shield Slam and Enrage, this flag has no value and its description has no
            // placeholder.
            column.Add(new FavourSetupData
            {
                ShortId = "perfect_block_speed",
                Name = "Perfect Block Speed",
                Icon = "skill:shell_block:0",
                Description = "Performing a perfect block with the shield increases your movement speed for a short duration.",
                FlagId = "shield_perfect_block_speed"

            });
        }

        /// <summary>
        /// Column2 holds sledgehammer favours, all of them flag-based; two of them use two values
        /// with {0} and {1} placeholders.
        /// </summary>
        protected override void Column2(List<FavourSetupData> column)
        {
            // Two placeholders pair with two values: .1 and .2 would read as 10 and 20 percent.
            column.Add(new FavourSetupData()
            {
                ShortId = "sledgehammer_movement_range",
                Name = "Sledgehammer Adept",
                Icon = "skill:sledgehammer:plus",
                Description = "{0:P0} increased sledgehammer range and {1:P0} increased movement speed while charging the Sledgehammer.",
                FlagId = "sledgehammer_movement_range",
                FlagValue1 = .1f,
                FlagValue2 = .2f
            });
            
            // Here .1 and .25 would read as 10 and 25 percent, for regular and charged attacks
            // respectively.
            column.Add(new FavourSetupData()
            {
                ShortId = "sledgehammer_damage",
                Name = "Fierceness",
                Icon = "skill:sledgehammer:gray",
                Description = "Your regular sledgehammer attacks deal {0:P0} more damage, and the charged sledgehammer attacks deal {1:P0} more damage.",
                FlagId = "sledgehammer_damage",
                FlagValue1 = .1f,
                FlagValue2 = .25f
            });

            
            // ShortId sledgehammer_charge differs from FlagId sledgehammer_charge_speed; .3 would
            // read as 30 percent.
            column.Add(new FavourSetupData()
            {
                ShortId = "sledgehammer_charge",
                Name = "Sledgehammer Mastery",
                Icon = "skill:sledgehammer:green",
                Description = "Sledgehammer power attacks charges {0:P0} faster.",
                FlagId = "sledgehammer_charge_speed",
                FlagValue1 = .3f
            });
            
            // This entry has a flag only, with no value and no placeholder in the description.
            column.Add(new FavourSetupData()
            {
                ShortId = "sledgehammer_shockwave",
                Name = "Shockwave",
                Icon = "skill:shockwave:medium",
                Description = "The secondary attack on the Sledgehammer now sends out a shockwave.",
                FlagId = "sledgehammer_shockwave"
            });

            
        }
    }
}
