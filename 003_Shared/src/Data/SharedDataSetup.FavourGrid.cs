/*
 * Builds the favour unlock tree as a fixed table and loads it into shared static collections. Each
 * favour is declared as a grid cell with an id, a (column, row) Position and the cells it links to
 * in the next row. The entries go into FavourGrid keyed by id, and the ids of the first three list
 * entries go into FavourGridFirstRow. A last pass turns each entry's NextUnlockPositions into
 * NextUnlockIds by finding the entry whose Position matches, so the tree can then be followed by
 * id instead of by coordinates. Every linked position must exist in the table, or setup stops with
 * an exception.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Shared.Data
{
    public partial class SharedDataSetup
    {
        /// <summary>
        /// Static and parameterless. It replaces the contents of FavourGrid and FavourGridFirstRow
        /// and fills NextUnlockIds on every entry, so it must run before anything reads those
        /// collections or follows NextUnlockIds. The steps run in a fixed order: declare the table,
        /// register every entry by id, then resolve the links. Resolution waits until registration
        /// is complete because a link can point at any row. If lookups ran while entries were still
        /// being added, links into rows not yet registered would find nothing and throw.
        /// </summary>
        public static void SetupFavourGrid()
        {
            // Entries are written row by row, starting with row 0. Each entry's row is Position.Y,
            // from 0 to 9, and every NextUnlockPositions point sits exactly one row lower (Y + 1).
            // Links therefore only lead downward, and the graph cannot contain a cycle. Only the
            // first three list positions are read by index below, so the row 0 entries must stay
            // at the head of the list. The rest could be reordered without changing the result, as
            // long as no two entries share a Position.
            List<FavourTreeData> treeDatas = new()
            {
                new(){
                    // Position is an XNA Point used as (column, row). A cell can be linked from
                    // several parents: (7,1) appears in the NextUnlockPositions of all three row 0
                    // entries. Some columns are written as baseVal instead of a literal. The same
                    // name is used both for an entry's Position and for the links that point to
                    // it, so those links match that entry whatever baseVal holds.
                    FavourId = "minerva_favour:construct_hit_area_progress",
                    Position = new(6 , 0),
                    NextUnlockPositions = new Point[]
                    {
                        new(6 , 1),
                        new(7 , 1),
                    }
                },
                new(){
                    FavourId = "minerva_favour:pickaxe_power",
                    Position = new(7 , 0),
                    NextUnlockPositions = new Point[]
                    {
                        new(6 , 1),
                        new(7 , 1),
                        new(8 , 1)
                    }

                },
                new(){
                    FavourId = "minerva_favour:lumber_axe_power",
                    Position = new(8,0),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,1),
                        new(8,1)
                    }

                },
                new(){
                    FavourId = "minerva_favour:roads_built",
                    Position = new(6,1),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,2),
                        new(6,2),
                    }
                },
                new(){
                    FavourId = "venus_favour:bed_hp_regen",
                    Position = new(7,1),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,2),
                        new(8,2),
                    }
                },
                new(){
                    FavourId = "mercury_favour:torch",
                    Position = new(8,1),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,2),
                        new(12,2)
                    }
                },
                new(){
                    FavourId = "mercury_favour:magic_attack_power",
                    Position = new(2,2),
                    NextUnlockPositions = new Point[]
                    {
                        new(0,3),
                        new(2,3),
                        new(3,3),
                        new(4,3),
                    }
                },
                new(){
                    FavourId = "diana_favour:attack_speed",
                    Position = new(6,2),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,3),
                        new(5,3),
                        new(6,3),
                        new(7,3),
                    }
                },
                new(){
                    FavourId = "mars_favour:melee_attack_power",
                    Position = new(8,2),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,3),
                        new(8,3),
                        new(9,3),
                        new(11,3),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:overall_armor",
                    Position = new(12,2),
                    NextUnlockPositions = new Point[]
                    {
                        new(11,3),
                        new(12,3),
                        new(13,3),
                    }
                },
                new(){
                    FavourId = "minerva_favour:construct_crit_area",
                    Position = new(0,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(0,4),
                        new(1,4),
                    }
                },
                new(){
                    FavourId = "mercury_favour:tome_charge_speed",
                    Position = new(2,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(1,4),
                        new(3,4),
                    }
                },
                new(){
                    FavourId = "mercury_favour:tome_spell_blade",
                    Position = new(3,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(3,4)
                    }
                },
                new(){
                    FavourId = "diana_favour:crossbow_downtime",
                    Position = new(4,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,4)
                    }
                },
                new(){
                    FavourId = "diana_favour:bow_range_and_speed",
                    Position = new(5,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(5,4)
                    }
                },
                new(){
                    FavourId = "ceres_favour:throwing_stun",
                    Position = new(6,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,4)
                    }
                },
                new(){
                    FavourId = "venus_favour:dagger_range_and_speed",
                    Position = new(7,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,4)
                    }
                },
                new(){
                    FavourId = "vulcan_favour:sledgehammer_movement_range",
                    Position = new(8,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,4)
                    }
                },
                new(){
                    FavourId = "mars_favour:sword_bleed",
                    Position = new(9,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(9,4),
                        new(baseVal,4)
                    }
                },
                new(){
                    FavourId = "mars_favour:spear_dash",
                    Position = new(11,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(11,4)
                    }
                },
                new(){
                    FavourId = "ceres_favour:unarmed_powerful_strike",
                    Position = new(12,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,4)
                    }
                },
                new(){
                    FavourId = "vulcan_favour:shield_slam",
                    Position = new(13,3),
                    NextUnlockPositions = new Point[]
                    {
                        new(13,4)
                    }
                },
                new(){
                    FavourId = "minerva_favour:max_health",
                    Position = new(0,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(0,5),
                        new(1,5),
                    }
                },
                new(){
                    FavourId = "mercury_favour:magic_attack_power_bonuses",
                    Position = new(1,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(0,5),
                        new(1,5),
                        new(2,5),
                    }
                },
                new(){
                    FavourId = "mercury_favour:tome_dash_energy",
                    Position = new(3,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,5),
                        new(3,5),
                        new(4,5)
                    }
                },
                new(){
                    FavourId = "diana_favour:crossbow_hit_speed",
                    Position = new(4,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(3,5),
                        new(4,5),
                        new(5,5)
                    }
                },
                new(){
                    FavourId = "diana_favour:arrow_not_consume",
                    Position = new(5,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,5),
                        new(5,5),
                        new(6,5),
                    }
                },
                new(){
                    FavourId = "ceres_favour:throwing_damage",
                    Position = new(6,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(5,5),
                        new(6,5),
                        new(7,5),
                    }
                },
                new(){
                    FavourId = "venus_favour:dagger_backstab",
                    Position = new(7,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,5),
                        new(7,5),
                        new(8,5)
                    }
                },
                new(){
                    FavourId = "vulcan_favour:sledgehammer_damage",
                    Position = new(8,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,5),
                        new(8,5),
                    }
                },
                new(){
                    FavourId = "mars_favour:sword_bleed_bonus_damage",
                    Position = new(9,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,5),
                        new(baseVal,5),
                    }
                },
                new(){
                    FavourId = "mars_favour:sword_bleed_damage_reduction",
                    Position = new(baseVal,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(baseVal,5),
                        new(11,5)
                    }
                },
                new(){
                    FavourId = "mars_favour:spear_range_speed",
                    Position = new(11,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(baseVal,5),
                        new(11,5),
                        new(12,5)
                    }
                },
                new(){
                    FavourId = "ceres_favour:unarmed_knockout_reset",
                    Position = new(12,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(11,5),
                        new(12,5),
                        new(13,5)
                    }
                },
                new(){
                    FavourId = "vulcan_favour:shield_energy_regeneration",
                    Position = new(13,4),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,5),
                        new(13,5),
                        new(14,5),
                    }
                },
                new(){
                    FavourId = "mercury_favour:shroom_bar",
                    Position = new(0,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(1,6),
                    }
                },
                new(){
                    FavourId = "mercury_favour:fire_damage",
                    Position = new(1,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(1,6),
                        new(2,6),
                    }
                },
                new(){
                    FavourId = "mercury_favour:aqua_damage",
                    Position = new(2,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(1,6),
                        new(2,6),
                        new(3,6),
                    }
                },
                new(){
                    FavourId = "mercury_favour:naure_damage",
                    Position = new(3,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,6),
                        new(3,6),
                        new(4,6),
                    }
                },
                new(){
                    FavourId = "diana_favour:piercing_damage",
                    Position = new(4,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(3,6),
                        new(4,6),
                    }
                },
                new(){
                    FavourId = "diana_favour:ranged_attack_bonus2",
                    Position = new(5,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,6),
                    }
                },
                new(){
                    FavourId = "ceres_favour:throwing_attack_bonus",
                    Position = new(6,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,6),
                    }
                },
                new(){
                    FavourId = "mars_favour:overall_damage",
                    Position = new(7,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,6),
                        new(8,6),
                    }
                },
                new(){
                    FavourId = "mars_favour:weapon_range",
                    Position = new(8,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,6),
                        new(8,6),
                        new(9,6),
                    }
                },
                new(){
                    FavourId = "diana_favour:attack_speed2",
                    Position = new(baseVal,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(9,6),
                        new(baseVal,6),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:knockback_resistance",
                    Position = new(11,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(baseVal,6),
                        new(12,6),
                    }
                },
                new(){
                    FavourId = "mercury_favour:magic_armor",
                    Position = new(12,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,6),
                        new(13,6),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:armor_bonus",
                    Position = new(13,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,6),
                        new(13,6),
                        new(14,6),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:shield_arc",
                    Position = new(14,5),
                    NextUnlockPositions = new Point[]
                    {
                        new(13,6),
                        new(14,6),
                    }
                },
                new(){
                    FavourId = "minerva_favour:max_energy",
                    Position = new(1,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,7),
                    }
                },
                new(){
                    FavourId = "mercury_favour:cosmo_damage",
                    Position = new(2,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,7),
                    }
                },
                new(){
                    FavourId = "mercury_favour:necro_damage",
                    Position = new(3,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,7),
                        new(4,7),
                    }
                },
                new(){
                    FavourId = "venus_favour:crit_chance",
                    Position = new(4,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,7),
                        new(5,7),
                    }
                },
                new(){
                    FavourId = "venus_favour:crit_damage2",
                    Position = new(7,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,7),
                        new(7,7),
                        new(8,7),
                    }
                },
                new(){
                    FavourId = "mercury_favour:movement_speed",
                    Position = new(8,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,7),
                        new(8,7),
                        new(9,7),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:knockback_bonus",
                    Position = new(9,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,7),
                        new(9,7),
                    }
                },
                new(){
                    FavourId = "mars_favour:melee_damage",
                    Position = new(baseVal,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(9,7),
                        new(11,7),
                    }
                },
                new(){
                    FavourId = "mercury_favour:magic_armor_bonuses",
                    Position = new(12,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(11,7),
                        new(12,7),
                        new(13,7),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:all_resistances",
                    Position = new(13,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,7),
                        new(13,7),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:slow_root_resistance",
                    Position = new(14,6),
                    NextUnlockPositions = new Point[]
                    {
                        new(13,7),
                    }
                },
                new(){
                    FavourId = "mercury_favour:tome_magic_penetration",
                    Position = new(2,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,8),
                        new(3,8),
                    }
                },
                new(){
                    FavourId = "diana_favour:crossbow_energy_cost",
                    Position = new(4,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,8),
                    }
                },
                new(){
                    FavourId = "diana_favour:bow_perfect_shot",
                    Position = new(5,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(5,8),
                    }
                },
                new(){
                    FavourId = "ceres_favour:grappling_hook_speed_range",
                    Position = new(6,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,8),
                    }
                },
                new(){
                    FavourId = "venus_favour:dagger_projectile",
                    Position = new(7,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(7,8),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:sledgehammer_charge",
                    Position = new(8,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,8),
                    }
                },
                new(){
                    FavourId = "mars_favour:sword_downtime_and_range",
                    Position = new(9,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(9,8),
                    }
                },
                new(){
                    FavourId = "mars_favour:spear_charge_speed",
                    Position = new(11,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(11,8),
                    }
                },
                new(){
                    FavourId = "ceres_favour:unarmed_armor_damage",
                    Position = new(12,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,8),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:shield_perfect_block_window",
                    Position = new(13,7),
                    NextUnlockPositions = new Point[]
                    {
                        new(13,8),
                    }
                },
                new(){
                    FavourId = "mercury_favour:melee_tome_cast",
                    Position = new(2,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,9),
                        new(3,9),
                    }
                },
                new(){
                    FavourId = "mercury_favour:tome_equip_in_main_hand",
                    Position = new(3,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(2,9),
                        new(3,9),
                        new(4,9)
                    }
                },
                new(){
                    FavourId = "diana_favour:crossbow_equip_in_main_hand",
                    Position = new(4,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(3,9),
                        new(4,9)
                    }
                },
                new(){
                    FavourId = "diana_favour:bow_damage_stack",
                    Position = new(5,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(4,9),
                        new(6,9)
                    }
                },
                new(){
                    FavourId = "ceres_favour:grappling_hook_hold_attach",
                    Position = new(6,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,9)
                    }
                },
                new(){
                    FavourId = "venus_favour:dagger_movement_speed",
                    Position = new(7,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(6,9),
                        new(8,9)
                    }
                },
                new(){
                    FavourId = "vulcan_favour:sledgehammer_shockwave",
                    Position = new(8,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,9),
                    }
                },
                new(){
                    FavourId = "mars_favour:sword_whirlwind",
                    Position = new(9,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(8,9),
                        new(baseVal,9)
                    }
                },
                new(){
                    FavourId = "mars_favour:spear_armor_penetration",
                    Position = new(11,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(baseVal,9),
                        new(12,9)
                    }
                },
                new(){
                    FavourId = "ceres_favour:unarmed_dash",
                    Position = new(12,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,9),
                    }
                },
                new(){
                    FavourId = "vulcan_favour:shield_enrage",
                    Position = new(13,8),
                    NextUnlockPositions = new Point[]
                    {
                        new(12,9),
                        new(14,9)
                    }
                },
                new(){
                    FavourId = "minerva_favour:potion_cooldown",
                    Position = new(2,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "venus_favour:damage_energy_reg",
                    Position = new(3,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "mercury_favour:dash_invincibility",
                    Position = new(4,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "venus_favour:crit_damage",
                    Position = new(6,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "mercury_favour:crit_movement_speed",
                    Position = new(8,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "mars_favour:melee_damage2",
                    Position = new(baseVal,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "vulcan_favour:fire_dash",
                    Position = new(12,9),
                    NextUnlockPositions = new Point[]{}
                },
                new(){
                    FavourId = "vulcan_favour:perfect_block_speed",
                    Position = new(14,9),
                    NextUnlockPositions = new Point[]{}
                },
            };
            // Clearing first lets the method run more than once: a second call starts from an
            // empty FavourGrid instead of adding every id again on top of the previous entries.
            // Each call builds new FavourTreeData objects. A reference kept elsewhere to an entry
            // from an earlier call would not be in the grid and would not receive the
            // NextUnlockIds filled below.
            FavourGrid.Clear();

            // Registers entries in list order, keyed by FavourId, before any link is resolved, so
            // the lookup pass below can see every row at once.
            foreach (var treeData in treeDatas)
            {
                // The FavourId is the key, so ids in the table must be distinct for each entry to
                // keep its own slot. Position is not a key; it is only searched linearly in the
                // pass below.
                FavourGrid.Add(treeData.FavourId, treeData);
            }
            // Rebuilt from scratch for the same reason as FavourGrid, so a repeated setup does not
            // append a second copy of the row 0 ids.
            FavourGridFirstRow.Clear();
            // The count 3 matches the three row 0 entries at the head of the list:
            // minerva_favour:construct_hit_area_progress at (6,0), minerva_favour:pickaxe_power at
            // (7,0) and minerva_favour:lumber_axe_power at (8,0). The loop reads by index and
            // never checks Position.Y. Adding a fourth row 0 entry, or moving these three, means
            // changing this count or the list order to match.
            for (int i = 0; i < 3; i++)
            {
                // Only the ids are stored here, not the FavourTreeData objects. The full entry for
                // each id is reachable through FavourGrid with the same key.
                FavourGridFirstRow.Add(treeDatas[i].FavourId);
            }

            // Second pass, turning coordinate links into id links. It walks FavourGrid.Values
            // rather than the list, but both hold the same reference-type objects. The ids written
            // here therefore land on the entries stored in the grid.
            foreach (var favourTreeData in FavourGrid.Values)
            {
                // The array is sized to NextUnlockPositions, so slot i always holds the id for
                // position i and the link order is kept. Row 9 entries have empty
                // NextUnlockPositions: they get a zero-length NextUnlockIds, skip the inner loop,
                // and form the leaves of the tree. mercury_favour:torch at (8,1) has two
                // positions, so it gets a two-slot array.
                favourTreeData.NextUnlockIds = new string[favourTreeData.NextUnlockPositions.Length];
                // Each target position is resolved on its own. If one entry listed the same
                // position twice, it would get the same id twice.
                for (int i = 0; i < favourTreeData.NextUnlockPositions.Length; i++)
                {
                    // Copies the target cell for this slot, so the search below compares against a
                    // fixed value while it scans every entry.
                    Point position = favourTreeData.NextUnlockPositions[i];
                    // found tells a real match apart from a slot that was never assigned and still
                    // holds the new array's null. Without it, a missing link would pass silently
                    // as a null id.
                    bool found = false;
                    // Linear search over every entry, so the whole pass costs roughly entries ×
                    // links × entries comparisons, paid once per setup. The first entry in
                    // FavourGrid.Values whose Position matches wins. If two entries shared a cell,
                    // the other one could never be reached through a position link.
                    foreach (var treeData in FavourGrid.Values)
                    {
                        // Point equality compares both X and Y. For mercury_favour:torch, (8,2)
                        // matches mars_favour:melee_attack_power and (12,2) matches
                        // vulcan_favour:overall_armor. Its NextUnlockIds becomes
                        // ["mars_favour:melee_attack_power", "vulcan_favour:overall_armor"].
                        if (treeData.Position == position)
                        {
                            // Marks this slot as resolved so the check after the loop does not
                            // throw for it.
                            found = true;
                            // Writes at index i instead of appending, so the id order mirrors the
                            // position order exactly.
                            favourTreeData.NextUnlockIds[i] = treeData.FavourId;
                            // Stops at the first match; later entries are not checked for the same
                            // cell, which keeps the first-match rule above.
                            break;
                        }
                    }
                    // A position with no matching entry is treated as an error in the table, not
                    // skipped. mercury_favour:necro_damage at (3,6) links to (2,7) and (4,7). Had
                    // it listed (3,7), no row 7 entry would sit there and setup would stop at this
                    // check.
                    if (!found)
                    {
                        // The message names both the missing cell and the entry that links to it,
                        // which is enough to find the bad coordinate in the table. The throw
                        // leaves earlier work in place. FavourGrid and FavourGridFirstRow are
                        // already filled, and entries handled before this one already have their
                        // NextUnlockIds. This entry and any later ones are left unresolved.
                        throw new Exception($"Couldn't find the ID of the next favour at position {position} for {favourTreeData.FavourId}");
                    }
                }
            }
        }
    }
}
