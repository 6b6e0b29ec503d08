/*
 * Console layout of the stats view: one scrolling column holds, in a fixed order, every section
 * that the tabbed view splits across its three tabs. Setting EntityId to a new value rebuilds the
 * column through InvalidateStats, which records each stat display in _stats, and Update refreshes
 * all of them from the entity's Stats every frame. Each stat row can take controller focus, and
 * its tooltip grows to the left. Nothing is built while EntityId is null, and values are not set
 * when the entity cannot be found or is removed.
 */
using System;
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.GameModels;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Text;

namespace Calratec.CandideUI.UserControls
{
	public class StatsControl_Console : CandideUiContainerSingleItem
	{
		/// <summary>
		/// The only column, which uses the default controller navigation between its children.
		/// </summary>
		private readonly CandideVerticalStackPanel _statsPanel1 = new()
		{
			Margin = new CandideThickness(6, 0, 6, 0),
			GridColumn = 0,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			ControllerUseDefaultNavigation = true
		};

		/// <summary>
		/// The displays built by the latest rebuild, cleared with the column so that only current
		/// rows are refreshed.
		/// </summary>
		private readonly List<IPlayerStatGridDisplay> _stats = new();

		private Guid? _entityId;
		public Guid? EntityId
		{
			get => _entityId;
			set
			{
				// Assigning the same id skips the rebuild; any other value, null included,
				// rebuilds the column.
				if (_entityId == value)
					return;

				_entityId = value;
				InvalidateStats();
			}
		}

		public StatsControl_Console()
		{
			Background = Color.Black;
			// Scrolls by 20 per step, since the single column holds every section.
			var verticalScroll = new CandideVerticalScrollViewer
			{
				HorizontalAlignment = HorizontalAlignment.Stretch,
				ScrollStep = 20
			};
			verticalScroll.SetChild(_statsPanel1);

			SetChild(verticalScroll);
		}

		/// <summary>
		/// Same section layout as the tabbed view, but each row is focusable, so the controller can
		/// move onto it, and its tooltip opens leftwards.
		/// </summary>
		private CandideUiElement CreateStatsSection(StringId name, IReadOnlyCollection<string> stats, bool showIcons = true)
		{
			var panel = new CandideVerticalStackPanel()
			{
				ControllerUseDefaultNavigation = true
			};
			panel.AddChild(new CandideTextLabel
			{
				StringId = name,
				Margin = new CandideThickness(0, 8, 0, 4)
			});
			foreach (var statId in stats)
			{
				var statsControl = new PlayerStatGridDisplay(statId, showIcons)
				{
					Margin = new CandideThickness(3),
					IsFocusable = true,
					GetPreferredTooltipGrowthDirection = static () => CandideTooltipGrowthDirection.Left
				};
				_stats.Add(statsControl);
				panel.AddChild(statsControl);
			}

			return panel;
		}

		private void InvalidateStats()
		{
			// Clearing first makes each rebuild replace the column rather than append to it.
			_statsPanel1.ClearChildren();
			_stats.Clear();

			if (EntityId == null)
				return;

			// The sections follow the tabbed view's Damage, General and Resistances order, left
			// column before right within each tab.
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
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_PhysicalDamageTypes",
			[
				"SlashingDamageModifier",
				"BludgeoningDamageModifier",
				"PiercingDamageModifier"
			]));
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_MagicalDamageTypes",
			[
				"PyroDamageModifier",
				"ChloroDamageModifier",
				"AquaDamageModifier",
				"CosmoDamageModifier",
				"NecroDamageModifier"
			]));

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
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_CriticalStrikes",
			[
				"CritChance",
				"CritDamage"
			]));
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Speed",
			[
				"MovementSpeed",
				"AttackSpeed"
			]));
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Weapons",
			[
				"AttackRangeModifier",
				"Knockback"
			]));
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_Other",
			[
				"LightSource"
			]));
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
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_PhysicalResistanceTypes",
			[
				"SlashingResistance",
				"BludgeoningResistance",
				"PiercingResistance"
			]));
			_statsPanel1.AddChild(CreateStatsSection("StatsUi_StatsCategory_MagicResistanceTypes",
			[
				"PyroResistance",
				"ChloroResistance",
				"AquaResistance",
				"CosmoResistance",
				"NecroResistance"
			]));

			// Fills values right away after the rebuild; a missing or removed entity leaves the
			// rows without values.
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
		/// Called each frame, it pushes the entity's current stats into every row built by the
		/// latest rebuild.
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
