/*
 * A controller-oriented variant of the top panel with the same tab toggle buttons and clasps as
 * TopPanelWindow, but no settings or close buttons, and with every toggle state taken directly
 * from PlayerUi.UiTab. Button actions call PlayerUi.SetUiTab, and Update mirrors the current tab
 * and the NotificationSystem flags back into the buttons. OnControllerNextWindowNavigation cycles
 * through the available tabs and also ends in SetUiTab.
 */
using System;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Components;
using Calratec.GameModels;
using Calratec.UISystems.Notification;
using ObteRa.Models.Worlds;
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Windows
{
	public class TopPanelWindowConsole : CandideWindow
	{
		/// <summary>
		/// Held as fields so Update can restate their toggle, enabled and highlight flags on each
		/// call.
		/// </summary>
		private readonly IconToggleButton _questLogButton, _tutorialJournalButton, _favoursButton, _showReportsButton, _inventoryButton, _mapButton;
		private readonly IconToggleButton _showStatsButton, _furnitureModeButton;

		public TopPanelWindowConsole(CandideDesktop desktop) : base(WindowGraphics.Standard)
		{
			var panel = new CalratecHorizontalStackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Top
			};

			_inventoryButton = new IconToggleButton("bag_rmi", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Inventory),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Player_Inventory" }],
				LockWhenToggledOn = true
			};
			_mapButton = new IconToggleButton("world_map", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Map),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_Map" }],
				LockWhenToggledOn = true
			};
			_questLogButton = new IconToggleButton("scroll:red", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Quests),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_QuestLog" }],
				LockWhenToggledOn = true
			};
			_tutorialJournalButton = new IconToggleButton("ui:tutorial", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Tutorials),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Tutorial_OpenTutorials_Tooltip" }],
				LockWhenToggledOn = true
			};
			_favoursButton = new IconToggleButton("favours", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.SkillsAndFavours),
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Gui_SkillsAndFavours" }],
				LockWhenToggledOn = true
			};

			_showStatsButton = new IconToggleButton("quest_log", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_CharacterStats" }],
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.InventoryAndStats),
				LockWhenToggledOn = true
			};
			// Enabled only once a town exists; Update re-evaluates this on every call.
			_showReportsButton = new IconToggleButton("town_core", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Ui_TownReports" }],
				Enabled = GameState.Towns.Count > 0,
				LockWhenToggledOn = true,
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.TownReports)
			};
			_furnitureModeButton = new IconToggleButton("ui:furniture_mode", DorleZa.Shared.Graphics.IconFlag.KeepAspect)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				Padding = new CandideThickness(2, 2, 3, 3),
				GetTooltipContent = () => [new CandideTextLabel { StringId = "Constructions_FurnitureMode" }],
				OnToggledOnAction = () => PlayerUi.SetUiTab(PlayerUiTab.Furniture)
			};

			// Same grouping as TopPanelWindow without settings and close, so the row ends on a
			// trailing separator.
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
			panel.AddChild(new CandideVerticalSeparator { VerticalAlignment = VerticalAlignment.Stretch, Margin = new CandideThickness(6, 0) });

			SetChild(panel);
		}

		protected override void InternalDraw(UiRenderContext context)
		{
			base.InternalDraw(context);

			var x = Bounds.X;
			var y = Bounds.Y;
			var width = Bounds.Width;
			var height = Bounds.Height;

			// Reuses TopPanelWindow's clasp sheet. The left clasp is offset by its scaled width,
			// so a 32-wide sprite at scale 2 starts 64 units left of Bounds.X, and the right clasp
			// starts at x + width.
			context.DrawSprite(TopPanelWindow.ClaspsSheet, 1, new Vector2(x - TopPanelWindow.ClaspsSheet.SpriteWidth * CandideUiSystem.Scale, y));

			context.DrawSprite(TopPanelWindow.ClaspsSheet, 0, new Vector2(x + width, y));
		}

		public override void Update(GameTime gameTime)
		{
			// Same enabled and highlight rules as the desktop panel: reports need a town, and
			// highlights follow the NotificationSystem flags.
			_showReportsButton.Enabled = GameState.Towns.Count > 0;
			_showReportsButton.Highlight = NotificationSystem.NotifyDayReport || NotificationSystem.NotifyRaidReport;
			_favoursButton.Highlight = NotificationSystem.NotifyFavourPoint;
			_questLogButton.Highlight = NotificationSystem.NotifyNewQuest;
			_tutorialJournalButton.Highlight = NotificationSystem.NotifyTutorial;
			_furnitureModeButton.Enabled = PlayerUi.IsTabAvailable(PlayerUiTab.Furniture);
			// The furniture highlight appears only in village worlds, and only while the tab is
			// available.
			if (GameState.CurrentWorld.Type == WorldModel.WorldType.Village)
			{
				_furnitureModeButton.Highlight = _furnitureModeButton.Enabled;
			}
			else
			{
				_furnitureModeButton.Highlight = false;
			}

			// Each toggle reflects one tab. Unlike TopPanelWindow, inventory is lit only on
			// Inventory and stats only on InventoryAndStats, with no dependency on a stats window.
			_furnitureModeButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Furniture);
			_inventoryButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Inventory);
			_mapButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Map);
			_questLogButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Quests);
			_favoursButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.SkillsAndFavours);
			_showStatsButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.InventoryAndStats);
			_showReportsButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.TownReports);
			_tutorialJournalButton.SetToggleSilent(PlayerUi.UiTab == PlayerUiTab.Tutorials);

			base.Update(gameTime);
		}

		/// <summary>
		/// The number of declared PlayerUiTab values. The wrap-around arithmetic below treats tabs
		/// as the integers 0 to TabCount - 1, so it relies on the enum's values running
		/// contiguously from zero.
		/// </summary>
		private static readonly int TabCount = Enum.GetValues(typeof(PlayerUiTab)).Length;

		/// <summary>
		/// Moves to the next or previous tab that PlayerUi.IsTabAvailable accepts, wrapping at
		/// either end, then opens that tab and returns true to report the input as handled.
		/// </summary>
		public override bool OnControllerNextWindowNavigation(bool forward)
		{
			PlayerUiTab tab;
			var x = (int)PlayerUi.UiTab;
			if (forward)
			{
				// The loop ends only when some tab passes IsTabAvailable; unavailable tabs are
				// stepped over, so going forward from tab 2 with tab 3 unavailable lands on tab 4.
				do
				{
					x++;
					// Forward wraps through the modulo: with 8 tabs and the current tab at 7, x
					// becomes 8 and 8 % 8 selects tab 0.
					tab = (PlayerUiTab)(x % TabCount);
				} while (!PlayerUi.IsTabAvailable(tab));
			}
			else
			{
				do
				{
					// Backward wraps by hand because x-- on 0 would give -1, and C#'s % keeps the
					// sign, so the modulo could not bring it back into range; from 0 with 8 tabs
					// it jumps to 7.
					if (x == 0)
					{
						x = TabCount - 1;
					}
					else
					{
						x--;
					}
					// x is already in range here, so the modulo leaves it unchanged.
					tab = (PlayerUiTab)(x % TabCount);
				} while (!PlayerUi.IsTabAvailable(tab));
			}

			PlayerUi.SetUiTab(tab);
			return true;
		}

		public override CandideUiElement GetFocusable()
		{
			// Returns null rather than any of the panel's buttons, so this window names no element
			// to focus.
			return null;
		}
	}
}
