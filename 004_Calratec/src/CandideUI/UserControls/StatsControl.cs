/*
 * Shows one entity's stats as labelled sections in two columns, with a different set of sections
 * per tab. Setting EntityId or changing the tab rebuilds the sections through InvalidateStats,
 * which records every stat display it creates in _stats. Update then pushes the entity's current
 * Stats into each recorded display every frame. Nothing is built while EntityId is null, and
 * values are not set when the entity cannot be found or is removed.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Text;

namespace Calratec.CandideUI.UserControls
{
	public class StatsControl : CandideUiContainerSingleItem
	{
		public enum StatsControlTab
		{
			Damage,
			General,
			Resistances
		}

		/// <summary>
		/// Left column, placed in grid column 0; _statsPanel2 is the right column in grid column 1.
		/// </summary>
		private readonly CandideVerticalStackPanel _statsPanel1 = new()
		{
			Margin = new CandideThickness(6, 0, 6, 0),
			GridColumn = 0,
			HorizontalAlignment = HorizontalAlignment.Stretch
		};

		private readonly CandideVerticalStackPanel _statsPanel2 = new()
		{
			Margin = new CandideThickness(6, 0, 6, 0),
			GridColumn = 1,
			HorizontalAlignment = HorizontalAlignment.Stretch
		};

		/// <summary>
		/// The displays built by the latest rebuild. It is cleared together with the panels so that
		/// displays from a previous tab stop being refreshed.
		/// </summary>
		private readonly List<IPlayerStatGridDisplay> _stats = new();

		private Guid? _entityId;

		public Guid? EntityId
		{
			get => _entityId;
			set
			{
				// Assigning the same id skips the rebuild, and any other value, null included,
				// rebuilds.
				if (_entityId == value)
					return;

				_entityId = value;
				InvalidateStats();
			}
		}

		/// <summary>
		/// Starts at Damage, the enum's default value, so a first SetCurrentTab(Damage) does not
		/// rebuild.
		/// </summary>
		private StatsControlTab _currentTab;

		public StatsControl()
		{
			Background = Color.Black;
			var grid = new CandideGrid
			{
				HorizontalAlignment = HorizontalAlignment.Stretch
			};
			grid.AddChild(_statsPanel1);
			grid.AddChild(_statsPanel2);

			SetChild(grid);
		}

		/// <summary>
		/// Changing the tab while EntityId is null only clears the panels.
		/// </summary>
		public void SetCurrentTab(StatsControlTab tab)
		{
			if (tab == _currentTab)
				return;

			_currentTab = tab;
			InvalidateStats();
		}

		/// <summary>
		/// Builds a header label followed by one display per stat id, registering each display in
		/// _stats so Update refreshes it. The caller decides which column receives the returned
		/// panel.
		/// </summary>
		private CandideUiElement CreateStatsSection(StringId name, IReadOnlyCollection<string> stats, bool showIcons = true)
		{
			var panel = new CandideVerticalStackPanel();
			panel.AddChild(new CandideTextLabel
			{
				StringId = name,
				Margin = new CandideThickness(0, 8, 0, 4)
			});
			foreach (var statId in stats)
			{
				var statsControl = new PlayerStatGridDisplay(statId, showIcons)
				{
					Margin = new CandideThickness(3)
				};
				_stats.Add(statsControl);
				panel.AddChild(statsControl);
			}

			return panel;
		}

		/// <summary>
		/// Wraps several stat ids in one combined display shown under displayStatId, registered in
		/// _stats like the sections.
		/// </summary>
		private CandideUiElement CreateCombinedStatsSection(string[] statIds, string displayStatId)
		{
			var statsControl = new PlayerStatGridCombinedDisplay(statIds, displayStatId)
			{
				Margin = new CandideThickness(0, 8, 0, 4)
			};
			_stats.Add(statsControl);

			return statsControl;
		}

		private void InvalidateStats()
		{
			// Both columns and the display list are emptied first, so a rebuild replaces the old
			// sections instead of adding to them.
			_statsPanel1.ClearChildren();
			_statsPanel2.ClearChildren();
			_stats.Clear();

			if (EntityId == null)
				return;

			switch (_currentTab)
			{
				// Left column holds the attack categories, and the right column holds the physical
				// and magical damage-type modifiers.
				case StatsControlTab.Damage:
				{
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Melee",
						[
							"MeleeDamage",
							"MeleeDamageModifier"
						]));
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Ranged",
						[
							"RangedDamage",
							"RangedDamageModifier"
						]));
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Magic",
						[
							"MagicDamage",
							"MagicDamageModifier"
						]));
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Throwing",
						[
							"ThrowingDamage",
							"ThrowingDamageModifier"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_PhysicalDamageTypes",
						[
							"SlashingDamageModifier",
							"BludgeoningDamageModifier",
							"PiercingDamageModifier"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_MagicalDamageTypes",
						[
							"PyroDamageModifier",
							"ChloroDamageModifier",
							"AquaDamageModifier",
							"CosmoDamageModifier",
							"NecroDamageModifier"
						]));
					break;
				}
				// Body, defence and tool stats go on the left, and crit, speed, weapon and other
				// stats go on the right.
				case StatsControlTab.General:
				{
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Body",
						[
							"Health",
							"Energy",
							"EnergyRegeneration"
						]));
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Defense",
						[
							"Armor",
							"MagicResistance",
							"KnockbackResistance"
						]));
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Tools",
						[
							"AxePower",
							"PickaxePower"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_CriticalStrikes",
						[
							"CritChance",
							"CritDamage"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_Speed",
						[
							"MovementSpeed",
							"AttackSpeed"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_Weapons",
						[
							"AttackRangeModifier",
							"Knockback"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_Other",
						[
							"LightSource"
						]));
					break;
				}
				// Status-effect resistances fill the left column, and physical and magical
				// resistance types fill the right.
				case StatsControlTab.Resistances:
				{
					_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_NegativeEffectsResistance",
						[
							"status:bleed",
							"status:burning",
							"status:charm",
							"status:confusion",
							"status:disease",
							"status:curse",
							"status:petrified",
							"status:poisoned",
							"status:root",
							"status:slow",
							"status:stun"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_PhysicalResistanceTypes",
						[
							"SlashingResistance",
							"BludgeoningResistance",
							"PiercingResistance"
						]));
					_statsPanel2.AddChild(CreateStatsSection("StatsUi_StatsCategory_MagicResistanceTypes",
						[
							"PyroResistance",
							"ChloroResistance",
							"AquaResistance",
							"CosmoResistance",
							"NecroResistance"
						]));
					break;
				}
				default:
					// Only the three enum members are handled; any other value throws.
					throw new ArgumentOutOfRangeException();
			}

			// Values are filled in right away, so new displays are not blank until the next
			// Update. If the entity is missing, the sections stay without values.
			if (!GameState.TryGetEntity(EntityId.Value, out var entity))
				return;
			if (entity.Removed)
				return;

			foreach (var stat in _stats)
			{
				stat.SetStats(entity.Stats);
			}
		}

		/// <summary>
		/// Refreshes the values every frame. The section layout is only rebuilt through EntityId or
		/// SetCurrentTab.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			if (EntityId == null)
				return;

			if (!GameState.TryGetEntity(EntityId.Value, out var entity))
				return;
			if (entity.Removed)
				return;

			foreach (var stat in _stats)
			{
				stat.SetStats(entity.Stats);
			}
		}
	}
}
