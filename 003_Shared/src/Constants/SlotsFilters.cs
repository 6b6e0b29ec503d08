/*
 * Defines fixed slot-filter arrays: the standard equipment layout, the secondary weapon pair, and,
 * for each dolium recipe, the two inputs it needs. GetDoliumFilterForRecipeId maps a recipe id to
 * one of the dolium arrays by exact, case-sensitive match. It throws ArgumentOutOfRangeException
 * for any other id, null included. Each call returns the same shared static array, so writing into
 * a returned array changes it for every later caller.
 */
using System;
using Shared.Models.Items;

namespace Shared.Constants
{
    /// <summary>
    /// A new dolium recipe needs both a new array and a new arm in the switch; without the arm,
    /// lookups of its id throw.
    /// </summary>
    public static class SlotsFilters
    {
        /// <summary>
        /// Minimal slots necessary to continue a dolium crafting process.
        /// For example: a dolium brewing beer must have wheat and a pot to even be considered to continue its crafting process.
        /// </summary>
        public static SlotsFilter[] GetDoliumFilterForRecipeId(string recipeId) =>
            recipeId switch
            {
                "recipe:beer:dolium" => BeerDoliumSlotsFilters,
                "recipe:olive_oil:dolium" => OliveOilDoliumSlotsFilters,
                "recipe:garum:dolium" => GarumDoliumSlotsFilters,
                "recipe:wine:dolium" => WineDoliumSlotsFilters,
                "recipe:mead:dolium" => MeadDoliumSlotsFilters,
                _ => throw new ArgumentOutOfRangeException($"Unknown dolium recipe {recipeId}")
            };

        /// <summary>
        /// Fifteen entries in fixed order. The trinket filter appears twice and the ammunition
        /// filter four times, so positions, not filter kinds, tell the slots apart.
        /// </summary>
        public static readonly SlotsFilter[] StandardEquipmentsSlotsFilter =
        {
            SlotsFilter.Equipment_Helmet,
            SlotsFilter.Equipment_Armor,
            SlotsFilter.Equipment_Boots,
            SlotsFilter.Equipment_Weapon,
            SlotsFilter.Equipment_Offhand,
            SlotsFilter.Equipment_LightSource,
            SlotsFilter.Equipment_Trinket,
            SlotsFilter.Equipment_Trinket,
            SlotsFilter.Equipment_Back,
            SlotsFilter.Equipment_LumberAxe,
            SlotsFilter.Equipment_Pickaxe,
            SlotsFilter.Equipment_Ammunition,
            SlotsFilter.Equipment_Ammunition,
            SlotsFilter.Equipment_Ammunition,
            SlotsFilter.Equipment_Ammunition,
        };

        /// <summary>
        /// Only the weapon and offhand positions, a subset of the standard layout above.
        /// </summary>
        public static readonly SlotsFilter[] StandardSecondaryEquipmentsSlotsFilters =
            { SlotsFilter.Equipment_Weapon, SlotsFilter.Equipment_Offhand };

        /// <summary>
        /// Each dolium array pairs one ingredient filter with the pot filter, ingredient first.
        /// </summary>
        public static readonly SlotsFilter[] BeerDoliumSlotsFilters =
            { SlotsFilter.Dolium_Wheat, SlotsFilter.Dolium_Pot };

        public static readonly SlotsFilter[] OliveOilDoliumSlotsFilters =
            { SlotsFilter.Dolium_OlivePaste, SlotsFilter.Dolium_Pot };

        public static readonly SlotsFilter[] GarumDoliumSlotsFilters =
            { SlotsFilter.Dolium_Fish, SlotsFilter.Dolium_Pot };

        public static readonly SlotsFilter[] WineDoliumSlotsFilters =
            { SlotsFilter.Dolium_GrapePaste, SlotsFilter.Dolium_Pot };

        public static readonly SlotsFilter[] MeadDoliumSlotsFilters =
            { SlotsFilter.Dolium_Honey, SlotsFilter.Dolium_Pot };
    }
}
