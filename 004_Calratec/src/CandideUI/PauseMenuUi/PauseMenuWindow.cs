/*
 * Shows the settings and pause menu: a left-hand list of tabs, link buttons and game actions, and
 * a right-hand SettingsMainPanel that each tab fills through its Enable… method with the matching
 * GameUserSettings section. The constructor lays out the two-column grid and calls BuildUi, which
 * clears and refills the list. The first Update then opens the Display tab when no controller is
 * in use. Opened from the main menu the window ends with a Back button; opened in game it lists a
 * save entry for the host plus exit-to-menu and exit-to-desktop entries.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Tooltip;
using Calratec.CandideUI.Windows;
using DorleZa.Shared.Graphics;
using ObteRa;
using ObteRa.Saving;
using Microsoft.Xna.Framework;
using Shared;
using Shared.Text;
using System;
using Calratec.Multiplayer.Network;
using Calratec.Sound;
using Calratec.Multiplayer.Services;
using Calratec.Toolkit;
using Calratec.UserSettings;

namespace Calratec.CandideUI.PauseMenuUi;

public class PauseMenuWindow : CalratecExtendedCustomGraphicsWindow {
	/// <summary>
	/// Chooses the bottom section in BuildUi: a Back button when true, the save and exit entries
	/// when false.
	/// </summary>
	public readonly bool FromMainMenu;

	/// <summary>
	/// Kept as a field so Update can toggle it on the first frame; it is reassigned each time
	/// BuildUi runs.
	/// </summary>
	public CandideRadioListItem DisplaySettings;
	public CandideRadioListItem LocalizationSettings;

	/// <summary>
	/// Invoked from OnWindowClosed unless SettingsMainPanel.IgnoreAutoResetOnClose is set.
	/// </summary>
	public Action ResumeAction;

	private readonly CandideGrid _panel;
	private readonly CandideListView _listView;
	public readonly SettingsMainPanel SettingsPanel;
	/// <summary>
	/// Makes the first-frame tab selection in Update run at most once.
	/// </summary>
	private bool _isInitialized;

	/// <summary>
	/// The frame of the settings window; its pixel offsets keep the content inside the frame.
	/// </summary>
	private static readonly SpriteSheet BackgroundSheet = DorleZa.Shared.Content.SpriteSheet("media/interface/pause_menu/pause_menu_background");

	/// <summary>
	/// The tab list on the left, the page of the picked tab on the right.
	/// </summary>
	public PauseMenuWindow(bool fromMainMenu) : base(new CustomBackgroundArgs { SpriteSheet = BackgroundSheet }) {
		FromMainMenu = fromMainMenu;
		_listView = new CandideListView {
			GridColumn = 0,
			VerticalAlignment = VerticalAlignment.Stretch,
		};
		SettingsPanel = new SettingsMainPanel {
			GridColumn = 1,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
		};
		_panel = new CandideGrid {
			ColumnsProportions = { Proportion.Auto, Proportion.Fill },
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Stretch,
		};
		// The list goes in the Auto column so it takes its own width and the settings panel fills
		// whatever remains.
		_panel.AddChild(_listView);
		_panel.AddChild(SettingsPanel);
		SetChild(_panel);
		// Runs last because BuildUi uses _listView, SettingsPanel and _panel, which must already
		// exist.
		BuildUi();
	}

	public void BuildUi() {
		// The list is cleared and the panel rebuilt first so a repeated call does not stack a
		// second set of entries.
		_listView.ClearAllItems();

		SettingsPanel.BuildUi();

		// Shared by every entry so the left column keeps one width; the section headers use the
		// slightly wider centred width.
		int width = 92;
		int nonItemCenteredWidth = 109;

		CandideThickness padding = new CandideThickness(2, 2, 6, -3);
		CandideThickness margin = new CandideThickness(1, 0, 1, 2);

		_listView.AddNonItem(new TranslationCenteredTextLayout(nonItemCenteredWidth) {
			StringId = "PauseMenu_Settings",
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Margin = new CandideThickness(0, 0, 0, 4),
		});
		
		// Each tab's OnToggledOnAction reads its GameUserSettings section when the tab is toggled
		// on, not when the list is built, so the panel always receives the settings object current
		// at that moment.
		LocalizationSettings = new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Language"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableLocalizationSettings(GameUserSettings.LocalizationUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		};
		_listView.AddItem(LocalizationSettings);

		DisplaySettings = new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Display"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableDisplaySettings(GameUserSettings.DisplayUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		};
		_listView.AddItem(DisplaySettings);

		_listView.AddItem(new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Sound"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableSoundSettings(GameUserSettings.SoundUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		_listView.AddItem(new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Graphics"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableGraphicsSettings(GameUserSettings.GraphicsSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		_listView.AddItem(new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Controls"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableControlsSettings(GameUserSettings.ControlsUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		_listView.AddItem(new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Misc"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableMiscSettings(GameUserSettings.MiscUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		_listView.AddItem(new CandideRadioListItem(Icons.Cog, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_Settings_Tutorial"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableTutorialSettings(GameUserSettings.TutorialUserSettings);
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		// Header for the link buttons, which are added as non-items, apart from the tab items.
		_listView.AddNonItem(new TranslationCenteredTextLayout(nonItemCenteredWidth) {
			Text = StringDefinitions.GetString("PauseMenu_Links"),
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Margin = new CandideThickness(0, 4, 0, 2),
		});

		// Only one link set is built: a single QQ link in the Chinese version, otherwise bug
		// report, feedback and community links.
		if (SharedGlobals.ChineseVersion) {
			var qqBtn = new CandideRadioListItem(Icons.Qq, width: width) {
				Text = "QQ",
				Padding = padding,
				Margin = new CandideThickness(0, 0, 0, 0),
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			};
			_listView.AddNonItem(qqBtn);

			// Link buttons open their URL and set IsToggled back to false at once, so they behave
			// as plain buttons and can be pressed again.
			qqBtn.ToggledOn += (_, _) => {
				UrlHelper.OpenUrl(Globals.QqUrl, false);
				qqBtn.IsToggled = false;
			};
		} else {
			var bugBtn = new CandideRadioListItem(Icons.UiBugs, width: width) {
				Text = StringDefinitions.GetString("PauseMenu_ReportABug"),
				Padding = padding,
				Margin = new CandideThickness(0, 0, 0, 0),
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			};
			_listView.AddNonItem(bugBtn);
			bugBtn.ToggledOn += (_, _) => {
				// The number is placed in the discussion path of the URL; the feedback button
				// below builds the same URL with 5.
				const int announcementId = 1;
				UrlHelper.OpenUrl($"https://steamcommunity.com/app/YOUR_STEAM_APP_ID/discussions/{announcementId}/", true);
				bugBtn.IsToggled = false;
			};

			var giveFeedbackBtn = new CandideRadioListItem(Icons.UiFeedback, width: width) {
				Text = StringDefinitions.GetString("PauseMenu_GiveFeedback"),
				Padding = padding,
				Margin = new CandideThickness(0, 0, 0, 0),
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			};
			_listView.AddNonItem(giveFeedbackBtn);
			giveFeedbackBtn.ToggledOn += (_, _) => {
				const int announcementId = 5;
				UrlHelper.OpenUrl($"https://steamcommunity.com/app/YOUR_STEAM_APP_ID/discussions/{announcementId}/", true);
				giveFeedbackBtn.IsToggled = false;
			};

			CandideRadioListItem discordBtn = new CandideRadioListItem(Icons.Discord, width: width) {
				Text = StringDefinitions.GetString("PauseMenu_JoinDiscord"),
				Padding = padding,
				Margin = new CandideThickness(0, 0, 0, 0),
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			};
			discordBtn.ToggledOn += (_, _) => {
				UrlHelper.OpenUrl(Globals.DiscordUrl, false);
				discordBtn.IsToggled = false;
			};
			_listView.AddNonItem(discordBtn);
		}

		_listView.AddNonItem(new TranslationCenteredTextLayout(nonItemCenteredWidth) {
			Text = StringDefinitions.GetString("PauseMenu_Game"),
			TextAlign = FontStashSharp.RichText.TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			Margin = new CandideThickness(0, 4, 0, 2)
		});

		// About is a normal tab, filling the settings panel like the settings tabs above it.
		_listView.AddItem(new CandideRadioListItem(Icons.CreditsScroll, width: width) {
			Text = StringDefinitions.GetString("PauseMenu_About"),
			Padding = padding,
			Margin = margin,
			OnToggledOnAction = () => {
				SettingsPanel.EnableAbout();
			},
			OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
		});
		
		// In-game only: save and exit entries, which are built here rather than from the main
		// menu.
		if (!FromMainMenu) {
			// True only when the connection is local and this process started the server; it
			// decides whether the save entry appears and picks the host wording of both exit
			// labels.
			var isHost = ConnectService.State.Localhost && LocalHostServerManager.StartedServer;
			
			if (isHost) {
				var saveBtn = new CandideRadioListItem(Icons.Save, width: width) {
					Text = StringDefinitions.GetString("PauseMenu_SaveWorld"),
					Padding = padding,
					Margin = margin,
					GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
					GetTooltipContent = () => [
						new CandideTextLabel {
							Wrap = true,
							StringId = "PauseMenu_SaveWorld_Tooltip"
						}
					],
					OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
				};
				// With no save path the handler returns early, nothing is queued and the button
				// stays toggled.
				saveBtn.ToggledOn += (_, _) => {
					if (ServerGlobals.SaveGamePath == null)
						return;

					GameSaveManager.QueueSave(ServerGlobals.SaveGamePath, true, false);

					// Toggle 0 when saved
					saveBtn.IsToggled = false;
				};

				_listView.AddItem(saveBtn);
			}

			// Closes the window before disconnecting, and the disconnect is asked to save the
			// game.
			_listView.AddItem(new CandideRadioListItem(Icons.ExitToMenu, width: width) {
				OnClickAction = () => {
					Close();
					
					ConnectService.Disconnect(PostGameBehaviour.Save);
				},
				Text = isHost ? StringDefinitions.GetString("PauseMenu_ExitToMenuHost") : StringDefinitions.GetString("PauseMenu_ExitToMenu"),
				Padding = padding,
				Margin = margin,
				GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
				GetTooltipContent = () => [
					new CandideTextLabel {
						Wrap = true,
						StringId = "PauseMenu_ExitToMenu_Tooltip"
					}
				],
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			});
			
			_listView.AddItem(new CandideRadioListItem(Icons.ExitToMenu, width: width) {
				OnClickAction = () => {
					// We don't close this gui, 
					// - so correct behaviour is to postpone the gui close
					ConnectService.Disconnect(PostGameBehaviour.SaveAndExit);
				},
				Text = isHost ? StringDefinitions.GetString("PauseMenu_ExitToDesktopHost") : StringDefinitions.GetString("PauseMenu_ExitToDesktop"),
				Padding = padding,
				Margin = new CandideThickness(1, 0, 1, 0),
				GetPreferredTooltipGrowthDirection = () => CandideTooltipGrowthDirection.Left,
				GetTooltipContent = () => [
					new CandideTextLabel {
						Wrap = true,
						StringId = "PauseMenu_ExitToDesktop_Tooltip"
					}
				],
				OnToggledSoundEvent = "event:/interface/main menu/ui_mainmenu_click",
			});
			
			Height += 1;
		} else {
			// The Back button goes into the outer grid, not the list, and is aligned to its
			// bottom-left corner.
			_panel.AddChild(new CandideIconLabelButton(Icons.Arrow_Left, IconFlag.Large, 69) {
				StringId = "Ui_Back",
				OnClickAction = Close,
				Margin = margin,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Bottom,
			});
		}
	}

	/// <summary>
	/// Always reports the press as handled; the base window gets the first chance to consume it.
	/// </summary>
	public override bool OnUiClosePressed() {
		if (base.OnUiClosePressed()) {
			return true;
		}
		
		// With a controller, a close press while focus is on the settings panel's focusable moves
		// focus back to the tab list; a further press then closes the window.
		if (CandideUiSystem.ControllerEnabled) {
			// Focusing the view if we are focused on the options info window, so we can scroll up and select an option to get back to it
			if (ControllerUiInputSystem.FocusedElement != null &&
			    ControllerUiInputSystem.FocusedElement == SettingsPanel.GetFocusable()) {
				_listView.RequestFocus();
				return true;
			}

			Close();
		} else {
			Close();
		}

		return true;
	}

	/// <summary>
	/// Picks the opening tab on the first update where the settings panel is still empty.
	/// </summary>
	public override void Update(GameTime gameTime) {
		base.Update(gameTime);
		
		// Any tab already filling the panel skips the preselection; the flag is set even when a
		// controller is in use, so no tab is picked later either.
		if (!_isInitialized && SettingsPanel.Panel.Child == null) {
			if (!CandideUiSystem.ControllerEnabled) {
				// Toggling the tab runs its OnToggledOnAction, which fills the panel with the
				// display settings.
				DisplaySettings.IsToggled = true;
			}
			
			_isInitialized = true;
		}
	}

	/// <summary>
	/// Closing the menu (its exit button, the close key, Back) resumes what it was opened from;
	/// not while the display settings are applied, which close and reopen the windows.
	/// </summary>
	protected override void OnWindowClosed() {
		if (!SettingsMainPanel.IgnoreAutoResetOnClose) {
			ResumeAction?.Invoke();
		}
	}

	private void CloseAndDisconnect() {
		Close();
		ConnectService.Disconnect(PostGameBehaviour.None);
	}
}
