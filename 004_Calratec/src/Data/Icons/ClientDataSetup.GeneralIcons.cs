/*
 * Fills a caller-supplied list with icon definitions, each pairing a string Id with a dictionary
 * of Icon values keyed by IconFlag. Two general sprite sheets, built with the size arguments 18,
 * 18 and 24, 24, are grouped into one IconSheetMetaData and handed with a single integer to
 * IconSetupHelper.CreateIconVariations for most entries. A third sheet, built with 32, 32, is used
 * only by the blessing and elemental-resistance entries, which write their dictionaries by hand so
 * they can add an IconFlag.Effect Icon taken from it. Entries are appended in the order the
 * statements appear, after anything already in the list, and nothing here checks Ids or integers
 * for uniqueness.
 */
using System.Collections.Generic;

using DorleZa.Shared.Graphics;
using DorleZa.Shared;
using Microsoft.Xna.Framework;

namespace Calratec.Data.Icons
{
	public partial class ClientDataSetup
	{
		/// <summary>
		/// Static and returns nothing: the list passed in is the only output, so the caller owns it
		/// and must supply a non-null instance. With a null list the three sprite sheets are still
		/// requested, and the first icons.Add then throws NullReferenceException. Calling this
		/// twice on one list appends a second full set, because List.Add keeps duplicates and
		/// nothing here removes or replaces earlier entries. The sheets are requested afresh on
		/// every call; whether Content hands back an earlier load is decided inside
		/// Content.SpriteSheet, not by this method.
		/// </summary>
		public static void SetupGeneralIcons(List<IconData> icons)
		{
			// Bundles the Small and Medium sheets into one value so each helper call below needs
			// only this object and one integer. The hand-built dictionaries further down pass one
			// and the same integer with both sheets, so any change to how one sheet is laid out,
			// and not the other, shifts every pair that relies on them staying in step. Both
			// sheets are created once here and shared by every entry built in this call rather
			// than being requested per entry.
			IconSheetMetaData IconSheet = new IconSheetMetaData
			{
				Small = Content.SpriteSheet("media/interface/icons/general/itemsheet2", 18, 18),
				Medium = Content.SpriteSheet("media/interface/icons/general/itemsheet2_24x24", 24, 24)
			};

			// Kept apart from IconSheet because only the hand-written dictionaries use it; entries
			// built through CreateIconVariations receive just IconSheet and so never get anything
			// from this sheet. Its size arguments are 32, 32, larger than either general sheet.
			// Like IconSheet it is a local, and this method stores it nowhere except inside the
			// Icon objects it builds.
			SpriteSheet effect_icons = Content.SpriteSheet("media/interface/icons/skills/7", 32, 32);

			// From here each Add builds a new IconData whose Variations come from the helper,
			// given the shared sheet pair and one integer; "olives" passes 2 and "furniture_frame"
			// passes 3. The dictionaries the hand-built entries assign to Variations have the type
			// Dictionary<IconFlag, Icon>, so the helper's result must be assignable to the same
			// property. List order follows these statements, so code that walks icons by position
			// sees them exactly as written.
			icons.Add(new IconData() { Id = "olives", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 2) });
			icons.Add(new IconData() { Id = "furniture_frame", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 3) });
			icons.Add(new IconData() { Id = "furniture_style_select", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 4) });
			// The four furniture controls take 3 to 6 in the same order their Ids are listed, so
			// inserting one between them would mean renumbering the rest by hand.
			icons.Add(new IconData() { Id = "furniture_rotate", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 5) });
			// furniture_remove passes 6, the same integer rolled_paper passes further down, so
			// those two distinct Ids are built from identical arguments.
			icons.Add(new IconData() { Id = "furniture_remove", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 6) });
			// Integers need not be contiguous or ascending: after 6 this jumps to 61, then 70, 73,
			// 74 and 84, and the worship pair two statements later drops back to 0 and 1. Position
			// in the list follows the statements, not the numbers.
			icons.Add(new IconData() { Id = "guardians_feather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 61) });
			icons.Add(new IconData() { Id = "wheat_seeds", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 70) });
			// book_closed passes 73 and book_open 74, the same two integers later passed by
			// ui:exclamation and ui:citizen_food_penalty, so those four Ids form two pairs built
			// from identical arguments.
			icons.Add(new IconData() { Id = "book_closed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 73) });
			icons.Add(new IconData() { Id = "book_open", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 74) });
			icons.Add(new IconData() { Id = "bronze_dodecahedron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 84) });
			// worship and worship_point take the two lowest integers, 0 and 1; nothing in this
			// method rejects zero, so 0 reaches the helper like any other value.
			icons.Add(new IconData() { Id = "worship", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 0) });
			icons.Add(new IconData() { Id = "worship_point", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 1) }); 

			// The seven blessing entries skip the helper and spell the dictionary out because they
			// need a third key, IconFlag.Effect, drawn from effect_icons. Here Small and Medium
			// both get 20 and Effect gets 9. A collection initializer calls Dictionary.Add for
			// each pair, so listing the same IconFlag twice inside one initializer would throw
			// ArgumentException when this line runs rather than silently overwrite.
			icons.Add(new IconData() { Id = "blessing", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 20) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 20) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });
			// Each named blessing raises the Small and Medium integer by one from the plain
			// blessing at 20: ceres 21, diana 22, mars 23, mercury 24, venus 25, vulcan 26. The
			// Effect integer stays 9 for all seven, so every blessing gets its Effect Icon from
			// the same sheet and number while the smaller two differ.
			icons.Add(new IconData() { Id = "blessing:ceres", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 21) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 21) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });
			// Every blessing builds its own Dictionary and its own Icon instances, so replacing or
			// editing one entry's Variations later leaves the others untouched even though their
			// Effect arguments are identical.
			icons.Add(new IconData() { Id = "blessing:diana", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 22) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 22) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });

			// The colon is just part of the Id string; this method never splits on it, so
			// "blessing:mars" and "blessing" are unrelated keys as far as this code goes.
			icons.Add(new IconData() { Id = "blessing:mars", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 23) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 23) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });

			// mercury sits at 24, four above the base 20, keeping the ceres, diana, mars, mercury,
			// venus, vulcan order that the offering family below repeats.
			icons.Add(new IconData() { Id = "blessing:mercury", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 24) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 24) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });

			// venus continues at 25. Because the integers are written out rather than computed,
			// inserting a new deity between existing ones means checking every later number in
			// both the blessing and offering families by hand.
			icons.Add(new IconData() { Id = "blessing:venus", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 25) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 25) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });

			// vulcan closes the blessing family at 26 with the shared Effect 9. Nothing here
			// requires all three keys; a family member written with only two pairs would simply
			// have two.
			icons.Add(new IconData() { Id = "blessing:vulcan", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 26) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 26) },
				{IconFlag.Effect, new Icon(effect_icons, 9) }} });

			// Offerings go back to the helper, so this method gives them no Effect key. Their
			// integers mirror the blessings ten higher: offering 30 against blessing 20, and
			// offering:ceres 31 against blessing:ceres 21.
			icons.Add(new IconData() { Id = "offering", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 30) });
			icons.Add(new IconData() { Id = "offering:ceres", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 31) });
			// offering:diana passes 32, which is blessing:diana's 22 plus ten.
			icons.Add(new IconData() { Id = "offering:diana", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 32) });

			// offering:mars passes 33, ten above blessing:mars at 23.
			icons.Add(new IconData() { Id = "offering:mars", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 33) });

			// offering:mercury passes 34, ten above blessing:mercury at 24.
			icons.Add(new IconData() { Id = "offering:mercury", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 34) });

			// offering:venus passes 35, ten above blessing:venus at 25.
			icons.Add(new IconData() { Id = "offering:venus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 35) });

			// offering:vulcan passes 36, the last of the run from 30 to 36, ten above
			// blessing:vulcan at 26.
			icons.Add(new IconData() { Id = "offering:vulcan", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 36) });

			// workbench at 54 and barricade at 77 belong to no run; the helper gets whatever
			// integer is written, and this method does no range or duplicate check, so a mistyped
			// number passes through unnoticed.
			icons.Add(new IconData() { Id = "workbench", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 54) });
			icons.Add(new IconData() { Id = "barricade", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 77) });

			// rolled_paper passes 6, the same as furniture_remove, and map_dark passes 43, the
			// same as ui:construction_site further down; the Ids differ, so both entries of each
			// pair stay in the list side by side.
			icons.Add(new IconData() { Id = "rolled_paper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 6) });
			icons.Add(new IconData() { Id = "map_dark", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 43) });

			// These crafting materials pass 60, 57, 58 and 55, written out of numeric order; list
			// position follows the statements, and energy_cost later fills 56 between them.
			icons.Add(new IconData() { Id = "wood_plank", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 60) });
			icons.Add(new IconData() { Id = "flint_shard", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 57) });
			icons.Add(new IconData() { Id = "aloe_vera", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 58) });
			icons.Add(new IconData() { Id = "wood_stick", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 55) });
			// The elemental resistances repeat the blessing shape: Small and Medium share one
			// integer, 62 here, and a third pair adds an Effect Icon from effect_icons, 12 here.
			icons.Add(new IconData() { Id = "fire_resistance", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 62) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 62) },
				{IconFlag.Effect, new Icon(effect_icons, 12) }} });
			// nature uses 63 for Small and Medium but 14 for Effect, while water on the next entry
			// uses 64 with 13, so the Effect numbers do not rise with the Small ones. Traced
			// through all five: fire 62/12, nature 63/14, water 64/13, cosmo 65/11, necro 66/10.
			icons.Add(new IconData() { Id = "nature_resistance", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 63) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 63) },
				{IconFlag.Effect, new Icon(effect_icons, 14) }} });
			icons.Add(new IconData() { Id = "water_resistance", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 64) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 64) },
				{IconFlag.Effect, new Icon(effect_icons, 13) }} });
			// cosmo_resistance takes 65 with Effect 11. Across the five hand-built resistances
			// each Effect integer from 10 to 14 is used exactly once, and none of them reuses the
			// 9 shared by the blessings.
			icons.Add(new IconData() { Id = "cosmo_resistance", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 65) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 65) },
				{IconFlag.Effect, new Icon(effect_icons, 11) }} });
			// necro_resistance takes 66 with Effect 10 and is the last hand-built dictionary in
			// the method; every entry after it goes through the helper alone.
			icons.Add(new IconData() { Id = "necro_resistance", Variations = new Dictionary<IconFlag, Icon> {
				{IconFlag.Small, new Icon(IconSheet.Small, 66) },
				{IconFlag.Medium,new Icon(IconSheet.Medium, 66) },
				{IconFlag.Effect, new Icon(effect_icons, 10) }} });
			// The remaining four resistances use the helper, so unlike the five above this method
			// gives them no IconFlag.Effect entry. Code that looks up the Effect key for
			// true_resistance, slashing_resistance, bludgeoning_resistance or piercing_resistance
			// has to cope with this method not setting it.
			icons.Add(new IconData() { Id = "true_resistance", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 67) });
			icons.Add(new IconData() { Id = "slashing_resistance", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 68) });
			icons.Add(new IconData() { Id = "bludgeoning_resistance", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 69) });
			// piercing_resistance passes 59 while its three neighbours pass 67, 68 and 69, so this
			// group is not a contiguous range.
			icons.Add(new IconData() { Id = "piercing_resistance", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 59) });
			// energy_cost at 56 fills the integer between wood_stick at 55 and flint_shard at 57.
			icons.Add(new IconData() { Id = "energy_cost", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 56) });
			// Ids starting with ui: share this list with item Ids; the prefix is only part of the
			// string. ui:exclamation passes 73, the same integer as book_closed.
			icons.Add(new IconData() { Id = "ui:exclamation", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 73) });
			// ui:citizen_food_penalty passes 74, the same integer as book_open.
			icons.Add(new IconData() { Id = "ui:citizen_food_penalty", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 74) });
			icons.Add(new IconData() { Id = "ui:equipment_heart", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 93) });
			// The six ui: entries from here run consecutively from 41 to 46, with 43 also passed
			// by map_dark.
			icons.Add(new IconData() { Id = "ui:citizen_food", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 41) });
			icons.Add(new IconData() { Id = "ui:town_defence", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 42) });
			icons.Add(new IconData() { Id = "ui:construction_site", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 43) });
			icons.Add(new IconData() { Id = "ui:citizen_slot", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 44) });
			icons.Add(new IconData() { Id = "ui:citizen", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 45) });
			icons.Add(new IconData() { Id = "ui:tutorial", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 46) });
			// ui:craft at 98 stands apart from the 41 to 46 run of the other ui: entries.
			icons.Add(new IconData() { Id = "ui:craft", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 98) });

			// grape_paste at 47 picks up directly after ui:tutorial's 46.
			icons.Add(new IconData() { Id = "grape_paste", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 47) });
			// Tiers 1 to 3 pass 17, 18 and 19, and tiers 4 to 6 pass 27, 28 and 29: the second
			// half sits ten above the first rather than continuing from 20, so tier:4 is 27.
			icons.Add(new IconData() { Id = "tier:1", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 17) });
			icons.Add(new IconData() { Id = "tier:2", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 18) });
			icons.Add(new IconData() { Id = "tier:3", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 19) });
			icons.Add(new IconData() { Id = "tier:4", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 27) });
			icons.Add(new IconData() { Id = "tier:5", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 28) });
			icons.Add(new IconData() { Id = "tier:6", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 29) });

			// The dagger entries follow no material order: copper 100, iron 102, bronze 103,
			// dagger:red 105, silver 107, unlike the later weapon blocks where gold always takes
			// the first number of its ten.
			icons.Add(new IconData() { Id = "dagger:red", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 105) });
			icons.Add(new IconData() { Id = "copper_dagger", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 100) });
			icons.Add(new IconData() { Id = "bronze_dagger", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 103) });
			icons.Add(new IconData() { Id = "silver_dagger", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 107) });
			icons.Add(new IconData() { Id = "iron_dagger", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 102) });
			// From cyclops_eye at 110 the integers rise by one per statement through
			// mushroom:boletus at 128.
			icons.Add(new IconData() { Id = "cyclops_eye", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 110) });
			icons.Add(new IconData() { Id = "apricot", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 111) });
			icons.Add(new IconData() { Id = "white_currant", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 112) });
			icons.Add(new IconData() { Id = "red_currant", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 113) });
			icons.Add(new IconData() { Id = "seed_bayleaf", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 114) });
			icons.Add(new IconData() { Id = "seed_mint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 115) });
			// seed_olive and the other seed_ Ids here use an underscore, while later seeds use a
			// seed: prefix; the two spellings are different strings, so lookups must use the exact
			// form written.
			icons.Add(new IconData() { Id = "seed_olive", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 116) });
			icons.Add(new IconData() { Id = "seed_grape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 117) });
			icons.Add(new IconData() { Id = "seed_orchid", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 118) });
			icons.Add(new IconData() { Id = "seed_palm", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 119) });
			icons.Add(new IconData() { Id = "cyclops_nail", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 120) });
			icons.Add(new IconData() { Id = "cyclops_tooth", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 121) });
			// bonesplint at 122 is a separate Id from the bonesplint_head, bonesplint_chest and
			// bonesplint_legs set that comes later at 140 to 142.
			icons.Add(new IconData() { Id = "bonesplint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 122) });
			icons.Add(new IconData() { Id = "spectral_leather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 123) });
			icons.Add(new IconData() { Id = "wool", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 124) });
			icons.Add(new IconData() { Id = "linen", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 125) });
			icons.Add(new IconData() { Id = "ember_hemp", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 126) });
			icons.Add(new IconData() { Id = "ethereal_fabric", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 127) });
			icons.Add(new IconData() { Id = "mushroom:boletus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 128) });
			// bay_leaf passes 130; 129 is not passed anywhere in this method, and the run resumes
			// at 131.
			icons.Add(new IconData() { Id = "bay_leaf", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 130) });

			// Seeds here take the seed: prefix. From 131 the integers climb by one per statement
			// up to thread:iron at 158.
			icons.Add(new IconData() { Id = "seed:aloe", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 131) });
			// furniture:bed at 132 sits among the seed: entries, so grouping in this stretch is by
			// integer rather than by Id prefix.
			icons.Add(new IconData() { Id = "furniture:bed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 132) });
			icons.Add(new IconData() { Id = "seed:sapling", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 133) });
			icons.Add(new IconData() { Id = "seed:apricot", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 134) });
			icons.Add(new IconData() { Id = "seed:apple", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 135) });

			// Three-part Ids such as seed:mushroom:boletus are still single strings; this one is
			// distinct from mushroom:boletus at 128 and gets its own integer, 136.
			icons.Add(new IconData() { Id = "seed:mushroom:boletus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 136) });
			icons.Add(new IconData() { Id = "seed:mushroom:chanterelle", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 137) });
			icons.Add(new IconData() { Id = "seed:mushroom:amanita", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 138) });

			// mint at 139 is a separate Id from seed_mint at 115.
			icons.Add(new IconData() { Id = "mint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 139) });

			// Armor sets from here list head, chest, legs on consecutive integers: bonesplint 140
			// to 142, then bearserker 143 to 145.
			icons.Add(new IconData() { Id = "bonesplint_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 140) });
			icons.Add(new IconData() { Id = "bonesplint_chest", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 141) });
			icons.Add(new IconData() { Id = "bonesplint_legs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 142) });

			icons.Add(new IconData() { Id = "bearserker_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 143) });
			icons.Add(new IconData() { Id = "bearserker_chest", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 144) });
			icons.Add(new IconData() { Id = "bearserker_legs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 145) });

			// The mercury set has just two pieces, helmet 146 and boots 147.
			icons.Add(new IconData() { Id = "mercury_helmet", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 146) });
			icons.Add(new IconData() { Id = "mercury_boots", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 147) });

			// vigiles_manium_head and velites_head_armor take 148 and 149; velites_hasta further
			// down is a separate Id at 573.
			icons.Add(new IconData() { Id = "vigiles_manium_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 148) });
			icons.Add(new IconData() { Id = "velites_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 149) });

			// The feathered set uses six consecutive integers, 150 to 155, in the order head,
			// chest, legs, sword, bow, scroll.
			icons.Add(new IconData() { Id = "feathered_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 150) });
			icons.Add(new IconData() { Id = "feathered_chest", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 151) });
			icons.Add(new IconData() { Id = "feathered_legs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 152) });
			icons.Add(new IconData() { Id = "feathered_sword", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 153) });
			icons.Add(new IconData() { Id = "feathered_bow", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 154) });
			icons.Add(new IconData() { Id = "feathered_scroll", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 155) });

			// The three thread: entries take 156 to 158, closing the unbroken run that began at
			// 131.
			icons.Add(new IconData() { Id = "thread:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 156) });
			icons.Add(new IconData() { Id = "thread:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 157) });
			icons.Add(new IconData() { Id = "thread:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 158) });

			// The tectonic set starts a fresh block at 160, leaving 159 unpassed, and its six
			// pieces follow the same head, chest, legs, weapon, weapon, scroll order as the
			// feathered set: 160 to 165.
			icons.Add(new IconData() { Id = "tectonic_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 160) });
			icons.Add(new IconData() { Id = "tectonic_chest", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 161) });
			icons.Add(new IconData() { Id = "tectonic_legs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 162) });
			icons.Add(new IconData() { Id = "tectonic_hammer", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 163) });
			icons.Add(new IconData() { Id = "tectonic_crossbow", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 164) });
			icons.Add(new IconData() { Id = "tectonic_scroll", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 165) });

			// The seven bars run 170 to 176 in the order gold, iron, silver, steel, bronze, tin,
			// copper.
			icons.Add(new IconData() { Id = "gold_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 170) });
			icons.Add(new IconData() { Id = "iron_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 171) });
			icons.Add(new IconData() { Id = "silver_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 172) });
			icons.Add(new IconData() { Id = "steel_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 173) });
			icons.Add(new IconData() { Id = "bronze_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 174) });
			icons.Add(new IconData() { Id = "tin_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 175) });
			icons.Add(new IconData() { Id = "copper_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 176) });

			// Weapon families from here start at a multiple of ten and put each material at a
			// fixed offset: gold +0, iron +1, silver +2, bronze +4, flint +6, copper +7. For
			// swords that gives 190, 191, 192, 194, 196 and 197; offsets 3 and 5 are not passed in
			// this family.
			icons.Add(new IconData() { Id = "sword:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 190) });
			icons.Add(new IconData() { Id = "sword:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 191) });
			icons.Add(new IconData() { Id = "sword:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 192) });
			icons.Add(new IconData() { Id = "sword:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 194) });
			icons.Add(new IconData() { Id = "sword:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 196) });
			icons.Add(new IconData() { Id = "sword:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 197) });

			// pilum has only gold, bronze and copper, at 200, 204 and 207, the same offsets 0, 4
			// and 7 as in the sword table.
			icons.Add(new IconData() { Id = "pilum:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 200) });
			icons.Add(new IconData() { Id = "pilum:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 204) });
			icons.Add(new IconData() { Id = "pilum:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 207) });

			// Arrows reuse the sword offsets exactly: gold 210, iron 211, silver 212, bronze 214,
			// flint 216, copper 217.
			icons.Add(new IconData() { Id = "arrow:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 210) });
			icons.Add(new IconData() { Id = "arrow:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 211) });
			icons.Add(new IconData() { Id = "arrow:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 212) });
			icons.Add(new IconData() { Id = "arrow:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 214) });
			icons.Add(new IconData() { Id = "arrow:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 216) });
			icons.Add(new IconData() { Id = "arrow:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 217) });

			// Crossbows, like pilums, have only gold, bronze and copper, at 220, 224 and 227.
			icons.Add(new IconData() { Id = "crossbow:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 220) });
			icons.Add(new IconData() { Id = "crossbow:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 224) });
			icons.Add(new IconData() { Id = "crossbow:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 227) });

			// Hammers follow the same three-material pattern at 230, 234 and 237.
			icons.Add(new IconData() { Id = "hammer:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 230) });
			icons.Add(new IconData() { Id = "hammer:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 234) });
			icons.Add(new IconData() { Id = "hammer:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 237) });

			// Axes and pickaxes use a different offset table from swords: gold 0, iron 1, steel 2,
			// silver 3, bronze 4, legendary 5, flint 6, copper 7. So axe:silver is 240 + 3 = 243,
			// whereas sword:silver is 190 + 2 = 192.
			icons.Add(new IconData() { Id = "axe:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 240) });
			icons.Add(new IconData() { Id = "axe:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 241) });
			icons.Add(new IconData() { Id = "axe:steel", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 242) });
			icons.Add(new IconData() { Id = "axe:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 243) });
			icons.Add(new IconData() { Id = "axe:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 244) });
			icons.Add(new IconData() { Id = "axe:legendary", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 245) });
			icons.Add(new IconData() { Id = "axe:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 246) });
			icons.Add(new IconData() { Id = "axe:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 247) });


			// Pickaxes copy the axe table ten higher, so pickaxe:legendary is 250 + 5 = 255.
			icons.Add(new IconData() { Id = "pickaxe:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 250) });
			icons.Add(new IconData() { Id = "pickaxe:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 251) });
			icons.Add(new IconData() { Id = "pickaxe:steel", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 252) });
			icons.Add(new IconData() { Id = "pickaxe:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 253) });
			icons.Add(new IconData() { Id = "pickaxe:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 254) });
			icons.Add(new IconData() { Id = "pickaxe:legendary", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 255) });
			icons.Add(new IconData() { Id = "pickaxe:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 256) });
			icons.Add(new IconData() { Id = "pickaxe:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 257) });

			// Pilum heads fill every offset from 0 to 7 except the table gains dark_iron at 3 and
			// blue at 5, the slots the sword table leaves empty: dark_iron 263, blue 265.
			icons.Add(new IconData() { Id = "pilum_head:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 260) });
			icons.Add(new IconData() { Id = "pilum_head:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 261) });
			icons.Add(new IconData() { Id = "pilum_head:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 262) });
			icons.Add(new IconData() { Id = "pilum_head:dark_iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 263) });
			icons.Add(new IconData() { Id = "pilum_head:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 264) });
			icons.Add(new IconData() { Id = "pilum_head:blue", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 265) });
			icons.Add(new IconData() { Id = "pilum_head:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 266) });
			icons.Add(new IconData() { Id = "pilum_head:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 267) });

			// Chestplates take only gold, bronze and copper at 270, 274 and 277; nothing in this
			// method passes an integer from 280 to 289.
			icons.Add(new IconData() { Id = "chestplate:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 270) });
			icons.Add(new IconData() { Id = "chestplate:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 274) });
			icons.Add(new IconData() { Id = "chestplate:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 277) });

			// Round shields repeat the three-material pattern at 290, 294 and 297.
			icons.Add(new IconData() { Id = "round_shield:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 290) });
			icons.Add(new IconData() { Id = "round_shield:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 294) });
			icons.Add(new IconData() { Id = "round_shield:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 297) });

			// Greaves use gold 0, iron 1, silver 2, dark_iron 3, bronze 4, blue 5, copper 7, so
			// 316 for a flint offset is not passed.
			icons.Add(new IconData() { Id = "greaves:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 310) });
			icons.Add(new IconData() { Id = "greaves:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 311) });
			icons.Add(new IconData() { Id = "greaves:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 312) });
			icons.Add(new IconData() { Id = "greaves:dark_iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 313) });
			icons.Add(new IconData() { Id = "greaves:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 314) });
			icons.Add(new IconData() { Id = "greaves:blue", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 315) });
			icons.Add(new IconData() { Id = "greaves:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 317) });

			// Helmets take gold, iron, silver, bronze and copper at 330, 331, 332, 334 and 337.
			icons.Add(new IconData() { Id = "helmet:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 330) });
			icons.Add(new IconData() { Id = "helmet:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 331) });
			icons.Add(new IconData() { Id = "helmet:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 332) });
			icons.Add(new IconData() { Id = "helmet:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 334) });
			icons.Add(new IconData() { Id = "helmet:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 337) });

			// Road and path surfaces run consecutively from 360 to 368.
			icons.Add(new IconData() { Id = "stone_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 360) });
			icons.Add(new IconData() { Id = "town_stone_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 361) });
			icons.Add(new IconData() { Id = "brick_orange_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 362) });
			icons.Add(new IconData() { Id = "concrete_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 363) });
			icons.Add(new IconData() { Id = "concrete_town_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 364) });
			icons.Add(new IconData() { Id = "marble_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 365) });
			icons.Add(new IconData() { Id = "marble_brick_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 366) });
			icons.Add(new IconData() { Id = "brick_road", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 367) });
			icons.Add(new IconData() { Id = "flagstone_path", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 368) });

			// Ground types continue at 370 to 375, with the tall variants of each grass right
			// after their short forms.
			icons.Add(new IconData() { Id = "grass:plains", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 370) });
			icons.Add(new IconData() { Id = "grass:plains_tall", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 371) });
			icons.Add(new IconData() { Id = "grass:dry_plains", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 372) });
			icons.Add(new IconData() { Id = "grass:dry_plains_tall", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 373) });
			icons.Add(new IconData() { Id = "dirt", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 374) });
			icons.Add(new IconData() { Id = "sand:desert", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 375) });


			// Javelins follow the sword offsets with holy_trinity in slot 5: gold 380, iron 381,
			// silver 382, bronze 384, holy_trinity 385, flint 386, copper 387.
			icons.Add(new IconData() { Id = "javelin:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 380) });
			icons.Add(new IconData() { Id = "javelin:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 381) });
			icons.Add(new IconData() { Id = "javelin:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 382) });
			icons.Add(new IconData() { Id = "javelin:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 384) });
			icons.Add(new IconData() { Id = "javelin:holy_trinity", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 385) });
			icons.Add(new IconData() { Id = "javelin:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 386) });
			icons.Add(new IconData() { Id = "javelin:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 387) });

			// Caster armor forms a grid: the tens pick the slot, head in the 390s, chest in the
			// 400s, legs in the 410s, and the last digit picks the style, camillus 0 through
			// crystalline 7. For example caster:chest:augur is 400 + 2 = 402 and
			// caster:legs:mirage is 410 + 6 = 416.
			icons.Add(new IconData() { Id = "caster:head:camillus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 390) });
			icons.Add(new IconData() { Id = "caster:head:cultus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 391) });
			icons.Add(new IconData() { Id = "caster:head:augur", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 392) });
			icons.Add(new IconData() { Id = "caster:head:sacrorum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 393) });
			icons.Add(new IconData() { Id = "caster:head:pontifex", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 394) });
			icons.Add(new IconData() { Id = "caster:head:druid", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 395) });
			icons.Add(new IconData() { Id = "caster:head:mirage", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 396) });
			icons.Add(new IconData() { Id = "caster:head:crystalline", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 397) });

			// Chest pieces keep the same style order, so the digit for each style matches its head
			// piece above.
			icons.Add(new IconData() { Id = "caster:chest:camillus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 400) });
			icons.Add(new IconData() { Id = "caster:chest:cultus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 401) });
			icons.Add(new IconData() { Id = "caster:chest:augur", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 402) });
			icons.Add(new IconData() { Id = "caster:chest:sacrorum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 403) });
			icons.Add(new IconData() { Id = "caster:chest:pontifex", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 404) });
			icons.Add(new IconData() { Id = "caster:chest:druid", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 405) });
			icons.Add(new IconData() { Id = "caster:chest:mirage", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 406) });
			icons.Add(new IconData() { Id = "caster:chest:crystalline", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 407) });

			// Leg pieces close the grid at 410 to 417; the flamines style further down is not part
			// of it.
			icons.Add(new IconData() { Id = "caster:legs:camillus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 410) });
			icons.Add(new IconData() { Id = "caster:legs:cultus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 411) });
			icons.Add(new IconData() { Id = "caster:legs:augur", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 412) });
			icons.Add(new IconData() { Id = "caster:legs:sacrorum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 413) });
			icons.Add(new IconData() { Id = "caster:legs:pontifex", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 414) });
			icons.Add(new IconData() { Id = "caster:legs:druid", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 415) });
			icons.Add(new IconData() { Id = "caster:legs:mirage", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 416) });
			icons.Add(new IconData() { Id = "caster:legs:crystalline", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 417) });

			// The same grid shape holds for these sets: head pieces in the 420s, body in the 430s,
			// legs in the 440s, with firescale 0, spectral 1, scorpio 2, pyroclast 3, mechanicus
			// 4, graverobber 5, onager 6, basalt 7. So onager_armor is 430 + 6 = 436.
			icons.Add(new IconData() { Id = "firescale_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 420) });
			icons.Add(new IconData() { Id = "spectral_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 421) });
			icons.Add(new IconData() { Id = "scorpio_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 422) });
			icons.Add(new IconData() { Id = "pyroclast_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 423) });
			icons.Add(new IconData() { Id = "mechanicus_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 424) });
			icons.Add(new IconData() { Id = "graverobber_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 425) });
			icons.Add(new IconData() { Id = "onager_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 426) });
			icons.Add(new IconData() { Id = "basalt_head_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 427) });


			// Body pieces use the plain _armor suffix, while head and leg pieces add head_ and
			// leg_ before it; only the exact strings written here exist.
			icons.Add(new IconData() { Id = "firescale_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 430) });
			icons.Add(new IconData() { Id = "spectral_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 431) });
			icons.Add(new IconData() { Id = "scorpio_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 432) });
			icons.Add(new IconData() { Id = "pyroclast_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 433) });
			icons.Add(new IconData() { Id = "mechanicus_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 434) });
			icons.Add(new IconData() { Id = "graverobber_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 435) });
			icons.Add(new IconData() { Id = "onager_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 436) });
			icons.Add(new IconData() { Id = "basalt_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 437) });

			// Leg pieces finish the grid at 440 to 447 in the same style order.
			icons.Add(new IconData() { Id = "firescale_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 440) });
			icons.Add(new IconData() { Id = "spectral_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 441) });
			icons.Add(new IconData() { Id = "scorpio_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 442) });
			icons.Add(new IconData() { Id = "pyroclast_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 443) });
			icons.Add(new IconData() { Id = "mechanicus_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 444) });
			icons.Add(new IconData() { Id = "graverobber_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 445) });
			icons.Add(new IconData() { Id = "onager_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 446) });
			icons.Add(new IconData() { Id = "basalt_leg_armor", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 447) });

			// Spears use the sword offsets with blue in slot 5: gold 450, iron 451, silver 452,
			// bronze 454, blue 455, flint 456, copper 457.
			icons.Add(new IconData() { Id = "spear:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 450) });
			icons.Add(new IconData() { Id = "spear:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 451) });
			icons.Add(new IconData() { Id = "spear:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 452) });
			icons.Add(new IconData() { Id = "spear:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 454) });
			icons.Add(new IconData() { Id = "spear:blue", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 455) });
			icons.Add(new IconData() { Id = "spear:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 456) });
			icons.Add(new IconData() { Id = "spear:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 457) });

			// dagger_single and daggers are separate families differing only in the prefix, laid
			// out identically in the 460s and 470s, so dagger_single:iron is 461 and daggers:iron
			// is 471.
			icons.Add(new IconData() { Id = "dagger_single:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 460) });
			icons.Add(new IconData() { Id = "dagger_single:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 461) });
			icons.Add(new IconData() { Id = "dagger_single:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 462) });
			icons.Add(new IconData() { Id = "dagger_single:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 464) });
			icons.Add(new IconData() { Id = "dagger_single:blue", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 465) });
			icons.Add(new IconData() { Id = "dagger_single:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 466) });
			icons.Add(new IconData() { Id = "dagger_single:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 467) });

			icons.Add(new IconData() { Id = "daggers:gold", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 470) });
			icons.Add(new IconData() { Id = "daggers:iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 471) });
			icons.Add(new IconData() { Id = "daggers:silver", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 472) });
			icons.Add(new IconData() { Id = "daggers:bronze", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 474) });
			icons.Add(new IconData() { Id = "daggers:blue", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 475) });
			icons.Add(new IconData() { Id = "daggers:flint", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 476) });
			icons.Add(new IconData() { Id = "daggers:copper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 477) });

			// From 480 to 529 the integers rise by exactly one per statement, fifty entries in a
			// row with no repeats or gaps, ending at cooked_phoenix.
			icons.Add(new IconData() { Id = "guardian_eye", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 480) });
			icons.Add(new IconData() { Id = "guardian_talon", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 481) });
			icons.Add(new IconData() { Id = "guardian_effigy", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 482) });
			icons.Add(new IconData() { Id = "cyclops_shard", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 483) });
			icons.Add(new IconData() { Id = "medusa_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 484) });
			icons.Add(new IconData() { Id = "cyclops_effigy", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 485) });
			icons.Add(new IconData() { Id = "mechanicus_schematic", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 486) });
			icons.Add(new IconData() { Id = "fossil", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 487) });
			icons.Add(new IconData() { Id = "clay_face", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 488) });
			icons.Add(new IconData() { Id = "potman_charm", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 489) });
			// phoenix_feather at 490 is a separate Id from old_phoenix_feather at 509 in the same
			// run.
			icons.Add(new IconData() { Id = "phoenix_feather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 490) });
			icons.Add(new IconData() { Id = "phoenix_sample", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 491) });
			icons.Add(new IconData() { Id = "talos_spring", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 492) });
			icons.Add(new IconData() { Id = "talos_cog", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 493) });
			icons.Add(new IconData() { Id = "talos_core", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 494) });
			icons.Add(new IconData() { Id = "bronze_nail", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 495) });
			icons.Add(new IconData() { Id = "crab_shell", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 496) });
			icons.Add(new IconData() { Id = "fossilised_skull", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 497) });
			icons.Add(new IconData() { Id = "unidentified_scripture", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 498) });
			icons.Add(new IconData() { Id = "strange_machinery", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 499) });
			icons.Add(new IconData() { Id = "memory_of_rome", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 500) });
			icons.Add(new IconData() { Id = "pumice", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 501) });
			icons.Add(new IconData() { Id = "amber", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 502) });
			icons.Add(new IconData() { Id = "fossilised_amber", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 503) });
			icons.Add(new IconData() { Id = "walking_stick", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 504) });
			icons.Add(new IconData() { Id = "carved_antler", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 505) });
			icons.Add(new IconData() { Id = "mushroom:chicken", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 506) });
			icons.Add(new IconData() { Id = "ancient_amulet", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 507) });
			icons.Add(new IconData() { Id = "delightful_nectar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 508) });
			icons.Add(new IconData() { Id = "old_phoenix_feather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 509) });
			icons.Add(new IconData() { Id = "lyre", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 510) });
			icons.Add(new IconData() { Id = "fine_cloth", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 511) });
			icons.Add(new IconData() { Id = "cornucopia", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 512) });
			icons.Add(new IconData() { Id = "torch", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 513) });
			icons.Add(new IconData() { Id = "war_declaration", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 514) });
			icons.Add(new IconData() { Id = "orchid_lantern", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 515) });
			// ring:pyromancer is one of three ring: Ids, with ring:smoldering at 629 and
			// ring:ghost at 674.
			icons.Add(new IconData() { Id = "ring:pyromancer", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 516) });
			icons.Add(new IconData() { Id = "sinew_bowstring", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 517) });
			icons.Add(new IconData() { Id = "burnt_oak_gall", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 518) });
			icons.Add(new IconData() { Id = "pretty_feather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 519) });
			icons.Add(new IconData() { Id = "dates", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 520) });
			icons.Add(new IconData() { Id = "garum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 521) });
			icons.Add(new IconData() { Id = "olive_oil", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 522) });
			icons.Add(new IconData() { Id = "beer", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 523) });
			icons.Add(new IconData() { Id = "dough", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 524) });
			icons.Add(new IconData() { Id = "shroom_bar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 525) });
			icons.Add(new IconData() { Id = "scorpion_meat", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 526) });
			icons.Add(new IconData() { Id = "cooked_scorpion", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 527) });
			icons.Add(new IconData() { Id = "phoenix_meat", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 528) });
			icons.Add(new IconData() { Id = "cooked_phoenix", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 529) });
			// Pouches, pelts and banners restart at 540 in groups of three up to 548; 530 to 539
			// are not passed.
			icons.Add(new IconData() { Id = "pouch_dry", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 540) });
			icons.Add(new IconData() { Id = "pouch_mixed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 541) });
			icons.Add(new IconData() { Id = "pouch_healthy", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 542) });
			icons.Add(new IconData() { Id = "pelt_torn", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 543) });
			icons.Add(new IconData() { Id = "pelt_mediocre", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 544) });
			icons.Add(new IconData() { Id = "pelt_quality", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 545) });
			icons.Add(new IconData() { Id = "banner_ripped", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 546) });
			icons.Add(new IconData() { Id = "banner_bloody", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 547) });
			icons.Add(new IconData() { Id = "banner_glorious", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 548) });
			// These arrow_ Ids with an underscore are distinct from the arrow: material Ids
			// earlier; 549 is skipped before them and they run 550 to 554.
			icons.Add(new IconData() { Id = "arrow_fire", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 550) });
			icons.Add(new IconData() { Id = "arrow_water", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 551) });
			icons.Add(new IconData() { Id = "arrow_lightning", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 552) });
			icons.Add(new IconData() { Id = "arrow_explosive", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 553) });
			icons.Add(new IconData() { Id = "arrow_poison", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 554) });

			// Cloaks and capes begin at 560 and run to 565.
			icons.Add(new IconData() { Id = "root_boots", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 560) });
			icons.Add(new IconData() { Id = "physicians_robe", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 561) });
			icons.Add(new IconData() { Id = "pyzifax_cape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 562) });
			icons.Add(new IconData() { Id = "fallen_cape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 563) });
			icons.Add(new IconData() { Id = "bedouin_cloak", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 564) });
			icons.Add(new IconData() { Id = "bark_back", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 565) });
			// The flamines caster pieces sit outside the 390, 400, 410 grid, so the tens-for-slot
			// rule gives no help here; they run head 566, chest 567, legs 568.
			icons.Add(new IconData() { Id = "caster:head:flamines", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 566) });
			icons.Add(new IconData() { Id = "caster:chest:flamines", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 567) });
			icons.Add(new IconData() { Id = "caster:legs:flamines", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 568) });
			// Four unique weapons take 570 to 573.
			icons.Add(new IconData() { Id = "gladius_divinus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 570) });
			icons.Add(new IconData() { Id = "spellblade", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 571) });
			icons.Add(new IconData() { Id = "fire_iron", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 572) });
			icons.Add(new IconData() { Id = "velites_hasta", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 573) });
			// From war_table at 580 the integers climb by one per statement through
			// status_type:stunned at 600.
			icons.Add(new IconData() { Id = "war_table", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 580) });
			// ui_bugs and ui_feedback use ui_ with an underscore rather than the ui: prefix used
			// earlier; the two spellings are different strings.
			icons.Add(new IconData() { Id = "ui_bugs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 581) });
			icons.Add(new IconData() { Id = "ui_feedback", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 582) });

			// Berry seeds nest a second colon, seed:berry:currant, and are distinct from the
			// currant fruit Ids at 112 and 113.
			icons.Add(new IconData() { Id = "seed:berry:currant", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 583) });
			icons.Add(new IconData() { Id = "seed:berry:blackberry", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 584) });

			icons.Add(new IconData() { Id = "pinecone", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 585) });
			icons.Add(new IconData() { Id = "pine_nuts", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 586) });

			// These seed: entries each have a separate plain Id later, such as coriander at 634
			// against seed:coriander at 588.
			icons.Add(new IconData() { Id = "seed:flax", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 587) });
			icons.Add(new IconData() { Id = "seed:coriander", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 588) });
			icons.Add(new IconData() { Id = "seed:pepper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 589) });

			// Eleven status_type: entries take 590 to 600 in alphabetical order of their suffixes,
			// from bleeding to stunned.
			icons.Add(new IconData() { Id = "status_type:bleeding", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 590) });
			icons.Add(new IconData() { Id = "status_type:burning", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 591) });
			icons.Add(new IconData() { Id = "status_type:charmed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 592) });
			icons.Add(new IconData() { Id = "status_type:confused", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 593) });
			icons.Add(new IconData() { Id = "status_type:diseased", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 594) });
			icons.Add(new IconData() { Id = "status_type:cursed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 595) });
			icons.Add(new IconData() { Id = "status_type:petrified", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 596) });
			icons.Add(new IconData() { Id = "status_type:poisoned", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 597) });
			icons.Add(new IconData() { Id = "status_type:rooted", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 598) });
			icons.Add(new IconData() { Id = "status_type:slowed", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 599) });
			icons.Add(new IconData() { Id = "status_type:stunned", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 600) });

			// Worms start a new block at 610 and run to 614.
			icons.Add(new IconData() { Id = "worm_basic", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 610) });
			icons.Add(new IconData() { Id = "worm_enchanted", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 611) });
			icons.Add(new IconData() { Id = "worm_sand", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 612) });
			icons.Add(new IconData() { Id = "worm_ember", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 613) });
			icons.Add(new IconData() { Id = "worm_ghost", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 614) });

			// Integers from 620 to 638 are passed one per statement across this stretch, through
			// high_tier_fruit_salad.
			icons.Add(new IconData() { Id = "clay_tablet", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 620) });
			icons.Add(new IconData() { Id = "ivory_charm", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 621) });
			icons.Add(new IconData() { Id = "smoking_bracelet", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 622) });
			icons.Add(new IconData() { Id = "ashen_ring", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 623) });
			icons.Add(new IconData() { Id = "volcanic_amber", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 624) });
			icons.Add(new IconData() { Id = "stone_heart", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 625) });
			icons.Add(new IconData() { Id = "copper_nail", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 626) });
			icons.Add(new IconData() { Id = "iron_nail", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 627) });
			icons.Add(new IconData() { Id = "pomonas_gift", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 628) });
			icons.Add(new IconData() { Id = "ring:smoldering", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 629) });

			// suculae_trace and nitrodi_trace take 630 and 631.
			icons.Add(new IconData() { Id = "suculae_trace", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 630) });
			icons.Add(new IconData() { Id = "nitrodi_trace", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 631) });

			icons.Add(new IconData() { Id = "ashen_tablet", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 632) });
			icons.Add(new IconData() { Id = "sarritoris_gift", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 633) });

			// coriander at 634 is separate from seed:coriander at 588.
			icons.Add(new IconData() { Id = "coriander", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 634) });
			icons.Add(new IconData() { Id = "desert_rose", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 635) });
			icons.Add(new IconData() { Id = "bare_feather", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 636) });

			// seed:cumin at 637 is separate from cumin at 680.
			icons.Add(new IconData() { Id = "seed:cumin", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 637) });

			icons.Add(new IconData() { Id = "high_tier_fruit_salad", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 638) });
			// 639 is skipped; from here the integers run unbroken, one per statement, up to
			// shield:aegis at 705.
			icons.Add(new IconData() { Id = "gustum_de_praecoquis", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 640) });
			icons.Add(new IconData() { Id = "globi", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 641) });
			icons.Add(new IconData() { Id = "dulcia_domestica", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 642) });
			icons.Add(new IconData() { Id = "libum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 643) });
			icons.Add(new IconData() { Id = "isicia_marina", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 644) });
			icons.Add(new IconData() { Id = "patina_de_malis", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 645) });
			icons.Add(new IconData() { Id = "patina_de_piris", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 646) });
			icons.Add(new IconData() { Id = "isicia_omentata", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 647) });
			icons.Add(new IconData() { Id = "moretum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 648) });
			icons.Add(new IconData() { Id = "minutal_matianum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 649) });
			icons.Add(new IconData() { Id = "chicken_olives", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 650) });
			icons.Add(new IconData() { Id = "minutal_ex_praecoquis", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 651) });
			icons.Add(new IconData() { Id = "minutal_vulcanum", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 652) });
			icons.Add(new IconData() { Id = "salamander_meat", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 653) });
			icons.Add(new IconData() { Id = "salamander_skewer", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 654) });
			icons.Add(new IconData() { Id = "salamander_jerky", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 655) });
			icons.Add(new IconData() { Id = "scorpion_skewer", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 656) });
			icons.Add(new IconData() { Id = "mead", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 657) });
			icons.Add(new IconData() { Id = "piracium", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 658) });
			icons.Add(new IconData() { Id = "meat_platter", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 659) });

			// The chitin set returns to the head, chest, legs order at 660 to 662.
			icons.Add(new IconData() { Id = "chitin_head", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 660) });
			icons.Add(new IconData() { Id = "chitin_chest", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 661) });
			icons.Add(new IconData() { Id = "chitin_legs", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 662) });

			icons.Add(new IconData() { Id = "plutonic_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 663) });
			icons.Add(new IconData() { Id = "clay_sword", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 664) });
			icons.Add(new IconData() { Id = "horseshoe_crab", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 665) });
			// ambrosia and nectar take 666 and 667; nectar is distinct from delightful_nectar at
			// 508.
			icons.Add(new IconData() { Id = "ambrosia", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 666) });
			icons.Add(new IconData() { Id = "nectar", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 667) });
			icons.Add(new IconData() { Id = "abacus", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 668) });
			icons.Add(new IconData() { Id = "birch_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 669) });
			icons.Add(new IconData() { Id = "pristine_pinecone", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 670) });
			icons.Add(new IconData() { Id = "decayed_pinecone", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 671) });
			icons.Add(new IconData() { Id = "silvanic_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 672) });

			// cursed_walking_stick at 673 is separate from walking_stick at 504.
			icons.Add(new IconData() { Id = "cursed_walking_stick", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 673) });
			icons.Add(new IconData() { Id = "ring:ghost", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 674) });
			icons.Add(new IconData() { Id = "cart_wheel", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 675) });
			icons.Add(new IconData() { Id = "petrified_finger", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 676) });

			icons.Add(new IconData() { Id = "laurel:withered", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 677) });

			// talos_plate and talos_bolt at 678 and 679 join talos_spring, talos_cog and
			// talos_core at 492 to 494 by name only; the list keeps them apart.
			icons.Add(new IconData() { Id = "talos_plate", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 678) });
			icons.Add(new IconData() { Id = "talos_bolt", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 679) });

			// cumin and pepper at 680 and 681 are distinct from seed:cumin and seed:pepper.
			icons.Add(new IconData() { Id = "cumin", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 680) });
			icons.Add(new IconData() { Id = "pepper", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 681) });

			// Thirteen trinket: entries take 682 to 694 in one unbroken run.
			icons.Add(new IconData() { Id = "trinket:mechanicus_fibulae", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 682) });
			icons.Add(new IconData() { Id = "trinket:heatproof_sandals", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 683) });
			icons.Add(new IconData() { Id = "trinket:obsidian_necklace", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 684) });
			icons.Add(new IconData() { Id = "trinket:obsidian_shards", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 685) });
			icons.Add(new IconData() { Id = "trinket:cyclopelli_tools", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 686) });
			icons.Add(new IconData() { Id = "trinket:flammable_oil", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 687) });
			icons.Add(new IconData() { Id = "trinket:elemental_core", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 688) });
			icons.Add(new IconData() { Id = "trinket:broken_fibulae", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 689) });
			icons.Add(new IconData() { Id = "trinket:phoenix_feather_cape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 690) });
			icons.Add(new IconData() { Id = "trinket:bracelet_of_rage", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 691) });
			icons.Add(new IconData() { Id = "trinket:burning_fallen_cape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 692) });
			icons.Add(new IconData() { Id = "trinket:flaming_bowstring", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 693) });
			icons.Add(new IconData() { Id = "trinket:magus_vulcan_cape", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 694) });

			// robigus_idol at 695 carries no trinket: prefix, unlike the four idols right after
			// it, so a lookup under trinket:robigus_idol would not match this entry.
			icons.Add(new IconData() { Id = "robigus_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 695) });
			icons.Add(new IconData() { Id = "trinket:tellus_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 696) });
			icons.Add(new IconData() { Id = "trinket:neptune_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 697) });
			icons.Add(new IconData() { Id = "trinket:mercury_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 698) });
			icons.Add(new IconData() { Id = "trinket:venus_idol", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 699) });

			// The pot: entries take 700 to 704.
			icons.Add(new IconData() { Id = "pot:lightning", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 700) });
			icons.Add(new IconData() { Id = "pot:incendiary", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 701) });
			icons.Add(new IconData() { Id = "pot:explosive", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 702) });
			icons.Add(new IconData() { Id = "pot:poison", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 703) });
			icons.Add(new IconData() { Id = "pot:throwing", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 704) });

			// shield:aegis is the last entry appended and carries the highest integer passed in
			// this method, 705; new statements added after it land at the end of the list.
			icons.Add(new IconData() { Id = "shield:aegis", Variations = IconSetupHelper.CreateIconVariations(IconSheet, 705) });
		}

	}
}
