/*
 * Builds a centred horizontal bar of icon buttons that switch the player UI between its tabs, plus
 * a settings button and a close button, and draws decorative clasps on both sides of the window.
 * Each toggle button's action calls PlayerUi.SetUiTab. Update works in the other direction: it
 * reads PlayerUi.UiTab, the stats window and the NotificationSystem flags and writes them back
 * into each button's toggle, enabled and highlight state. The public clasp sheet is shared with
 * TopPanelWindowConsole.
 */
using System;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.PlayerMode;
using Calratec.UISystems.Notification;
using Icon = DorleZa.Shared.Graphics.IconFlag;

namespace Calratec.CandideUI.Windows
{
	public class TopPanelWindow : CandideWindow
	{
		/// <summary>
		/// Sprite sheet cut into 32 by 32 cells; InternalDraw draws index 1 on the left edge and
		/// index 0 on the right edge. It is public so the console panel can draw the same clasps.
		/// </summary>
		public static readonly SpriteSheet ClaspsSheet = Content.SpriteSheet("media/interface/new_ui_parts/menu_clasps", 32, 32);

		/// <summary>
		/// These are kept as fields, unlike the close button, because Update refreshes their
		/// toggle, enabled or highlight state on every call.
		/// </summary>
		private readonly IconToggleButton _questLogButton, _tutorialJournalButton, _favoursButton, _showReportsButton, _inventoryButton, _mapButton;
		private readonly CandideIconButton _settingsButton;

		private readonly IconToggleButton _showStatsButton, _furnitureModeButton;

		public TopPanelWindow(CandideDesktop desktop) : base(WindowGraphics.Standard)
		{
			var panel = new CalratecHorizontalStackPanel()
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Top
			};

			// This is a plain button, not a tab toggle: clicking it hands control to the pause
			// mode manager, so Update has no state to mirror for it.
			_settingsButton = new CandideIconButton("ui:settings", Icon.KeepAspect)
			{
				OnClickAction = () => Globals.Game.SetModeManager(PauseModeManager.Instance),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_Settings" }]
			};

			_inventoryButton = new IconToggleButton("bag_rmi", Icon.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Inventory),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Player_Inventory" }],
				LockWhenToggledOn = true
			};
			_mapButton = new IconToggleButton("world_map", Icon.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Map),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_Map" }],
				LockWhenToggledOn = true
			};
			_questLogButton = new IconToggleButton("scroll:red", Icon.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Quests),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_QuestLog" }],
				LockWhenToggledOn = true
			};
			_tutorialJournalButton = new IconToggleButton("ui:tutorial", Icon.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Tutorials),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Tutorial_OpenTutorials_Tooltip" }],
				LockWhenToggledOn = true
			};
			_favoursButton = new IconToggleButton("favours", Icon.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.SkillsAndFavours),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_SkillsAndFavours" }],
				LockWhenToggledOn = true
			};

			// It opens the InventoryAndStats tab, but Update takes its toggled state from whether
			// PlayerUi.StatsWindow is visible, not from the current tab.
			_showStatsButton = new IconToggleButton("quest_log", Icon.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_CharacterStats" }],
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.InventoryAndStats),
				LockWhenToggledOn = true
			};
			// Disabled until at least one town exists; Update repeats the same check so the button
			// becomes usable once a town appears.
			_showReportsButton = new IconToggleButton("town_core", Icon.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_TownReports" }],
				Enabled = GameState.Towns.Count > 0,
				LockWhenToggledOn = true,
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.TownReports)
			};
			_furnitureModeButton = new IconToggleButton("ui:furniture_mode", Icon.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Constructions_FurnitureMode" }],
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Furniture),
				LockWhenToggledOn = true
			};

			// Children are added left to right, and separators split the row into groups:
			// inventory and stats; quests, favours, reports and furniture; map, tutorial and
			// settings; then the close button.
			panel.AddChild(_inventoryButton);
			panel.AddChild(_showStatsButton);
			panel.AddChild(new CandideVerticalSeparator { VerticalAlignment = VerticalAlignment.Stretch, Margin = new CandideThickness(6, 0) });
			panel.AddChild(_questLogButton);
			panel.AddChild(_favoursButton);
			panel.AddChild(_showReportsButton);
			panel.AddChild(_furnitureModeButton);
			panel.AddChild(new CandideVerticalSeparator { VerticalAlignment = VerticalAlignment.Stretch, Margin = new CandideThickness(6, 0) });
			panel.AddChild(_mapButton);
			panel.AddChild(_tutorialJournalButton);
			panel.AddChild(_settingsButton);
			panel.AddChild(new CandideVerticalSeparator { VerticalAlignment = VerticalAlignment.Stretch, Margin = new CandideThickness(6, 0) });
			// The close button captures the desktop passed to the constructor, which is its only
			// use, and asks PlayerUi to close every non-overlay window on that desktop.
			panel.AddChild(new CandideIconButton("ui:no", Icon.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				OnClickAction = () => PlayerUi.CloseAllNonOverlay(desktop),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_Back" }]
			});

			SetChild(panel);
		}

		protected override void InternalDraw(UiRenderContext context)
		{
			// The base frame is drawn first so the clasps paint over it.
			base.InternalDraw(context);

			var x = Bounds.X;
			var y = Bounds.Y;
			var width = Bounds.Width;
			var height = Bounds.Height;

			// The left clasp sits just outside the window, shifted left by the sprite width scaled
			// to screen units. For example, a 32-wide sprite at scale 2 starts 64 units left of
			// Bounds.X. Its vertical position stays at the top edge.
			context.DrawSprite(ClaspsSheet, 1, new Vector2(x - ClaspsSheet.SpriteWidth * CandideUiSystem.Scale, y));

			// The right clasp starts exactly at the right edge, so it needs no width offset.
			context.DrawSprite(ClaspsSheet, 0, new Vector2(x + width, y));
		}

		public override void Update(GameTime gameTime)
		{
			// Recomputed on each update, so the reports button unlocks as soon as a town exists
			// and highlights clear once NotificationSystem drops the matching flag.
			_showReportsButton.Enabled = GameState.Towns.Count > 0;
			// Either a pending day report or a pending raid report lights the reports button.
			_showReportsButton.Highlight = NotificationSystem.NotifyDayReport || NotificationSystem.NotifyRaidReport;
			_favoursButton.Highlight = NotificationSystem.NotifyFavourPoint;
			_questLogButton.Highlight = NotificationSystem.NotifyNewQuest;
			_tutorialJournalButton.Highlight = NotificationSystem.NotifyTutorial;
			_furnitureModeButton.Enabled = PlayerUi.IsTabAvailable(PlayerUiTab.Furniture);
			// The furniture highlight can appear only in village worlds, and then only while the
			// tab is available; in any other world type it is forced off.
			if (GameState.CurrentWorld.Type == WorldModel.WorldType.Village)
			{
				_furnitureModeButton.Highlight = _furnitureModeButton.Enabled;
			}
			else
			{
				_furnitureModeButton.Highlight = false;
			}

			// Toggle states are copied from PlayerUi.UiTab so the buttons follow tab changes made
			// elsewhere, not only clicks on this panel.
			_furnitureModeButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Furniture);
			// Inventory stays lit for both the Inventory and the InventoryAndStats tabs, so
			// opening stats keeps the bag button pressed as well.
			_inventoryButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Inventory || PlayerUi.UiTab == PlayerUiTab.InventoryAndStats);
			_mapButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Map);
			_questLogButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Quests);
			_favoursButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.SkillsAndFavours);
			// A null StatsWindow counts as not visible, which leaves the button off.
			_showStatsButton.SetToggleSilent(PlayerUi.StatsWindow?.Visible ?? false);
			_showReportsButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.TownReports);
			_tutorialJournalButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Tutorials);

			base.Update(gameTime);
		}
	}
}
