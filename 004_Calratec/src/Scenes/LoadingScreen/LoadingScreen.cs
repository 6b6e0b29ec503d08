/*
 * Startup scene that copies an older save folder, shows a pulsing "loading" label with credits,
 * and handles input and Alt+Enter while the game loads. Each frame it checks whether loading is
 * finished, at least four seconds have passed (unless debugging) and Steam is up, then queues the
 * main menu. If Steam is still down after five seconds, it shows a failure message and an exit
 * button. The UI is drawn into an offscreen target and scaled to the window.
 */
using Calratec.Accessibility;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CandideUI.Helpers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Systems;
using Calratec.Graphics;
using Calratec.Input;
using Calratec.MainMenu;
using Calratec.Scene;
using Calratec.Sound;
using Calratec.Sound.MusicAmbienceSystems;
using Calratec.UserSettings;
using DorleZa.Shared.Helpers;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Steam;
using Steamworks;
using System;
using System.IO;
using Calratec.CalratecUI.Helpers;

namespace Calratec.Scenes.LoadingScreen
{
	public class LoadingScreen : GameScene
	{
		private readonly CandideEngine _candide;
		public SpriteBatch UiSpriteBatch => _candide.UiSpriteBatch;

		/// <summary>
		/// The labels and button are static and shared with LoadingScreenUi. CheckIfDoneLoading and
		/// Update change their text, colour, visibility and opacity in place.
		/// </summary>
		public static readonly CandideTextLabel LoadingLabel = new()
		{
			TextStyle = CandideTextStyle.MainBold,
			TransformOrigin = new Vector2(0.5f),
			TransformScale = new Vector2(2),
			StringId = "Ui_Loading",
			TextAlign = TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			VerticalAlignment = VerticalAlignment.Center
		};
		public static readonly CandideTextLabel LoadingDebugLabel = new()
		{
			TextStyle = CandideTextStyle.MainBold,
			TextAlign = TextHorizontalAlignment.Center,
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center,
			Top = 200,
			Visible = false,
		};

		public static readonly CandideLabelButton ExitButton = new(width: 60)
		{
			ButtonStyle = CandideButtonStyle.Red,
			StringId = "Ui_Exit",
			HorizontalAlignment = HorizontalAlignment.Center,
			VerticalAlignment = VerticalAlignment.Center,
			OnClickAction = delegate ()
			{
				GameSceneManager.GameSceneGame.Exit();
			},
			Visible = false,
			Top = 80,
			Padding = new CandideThickness(16, 4, 16, 4)
		};
		private static RenderTarget2D _uiRender = null;

		private CandideDesktop _desktop;
		private Callback<UserStatsReceived_t> _onUserStatsReceivedT;
		private bool _passedSteamCheck;
		/// <summary>
		/// Seconds since the scene started updating; this drives both the opacity pulse and the
		/// loading time thresholds.
		/// </summary>
		private float _timer = 0.0f;
		/// <summary>
		/// True while the label fades from 1 down to 0.2, false while it fades from 0.2 up to 1.
		/// </summary>
		private bool _flip;

		public LoadingScreen(CandideEngine candide)
		{
			_candide = candide;
		}

		public override void Initialize()
		{
			CopyOldSaveFolder();
		}

		/// <summary>
		/// Returns without copying in creator mode, when the old folder does not exist, or when
		/// both paths are the same; any exception is ignored.
		/// </summary>
		private static void CopyOldSaveFolder()
		{
			if (Globals.CreatorMode)
			{
				return;
			}
			try
			{
				string portedOverPath = GamePathHelper.GetFolderPath(GameFolder.PortOverBasePath, false);
				if (!Directory.Exists(portedOverPath))
				{
					return;
				}
				string newPath = GamePathHelper.GetFolderPath(GameFolder.BasePath, false);
				if (newPath == portedOverPath)
				{
					return;
				}
				CopyDirectorySafe(portedOverPath, newPath);
			}
			catch
			{
			}
		}

		private static void CopyDirectorySafe(string oldPath, string newPath)
		{
			try
			{
				// Passes a cutoff seven days before the current UTC time; how the cutoff filters
				// files is up to FileHelper.CopyAll.
				FileHelper.CopyAll(new DirectoryInfo(oldPath), new DirectoryInfo(newPath), DateTime.UtcNow - TimeSpan.FromDays(7));
			}
			catch (Exception)
			{
			}
		}

		public override void LoadContent()
		{
			_desktop = new CandideDesktop();
			
			LoadingScreenUi.Initialize(_desktop);
			GameUserSettings.InitializeUserSettings();
		}

		public override void OnDisplaySettingsChanged()
		{
			OnUiSizeChange();
		}

		/// <summary>
		/// Recreates the render target at the current UI size and matches the desktop to it, so
		/// layout and drawing use the same pixel dimensions.
		/// </summary>
		public void OnUiSizeChange()
		{
			_uiRender?.Dispose();
			_uiRender = new RenderTarget2D(GraphicsDevice, UiRenderHelper.GetUiRenderTargetWidth, UiRenderHelper.GetUiRenderTargetHeight);
			_desktop.DesktopWidth = _uiRender.Width;
			_desktop.DesktopHeight = _uiRender.Height;
		}

		private Point _lastWindowPos = Point.Zero;
		/// <summary>
		/// The desktop and render target are set up before the UI is built, so the UI lays out at
		/// the current size. Any sound still playing is stopped.
		/// </summary>
		public override void OnSceneActivated()
		{
			CandideUiSystem.SetDesktop(_desktop);
			OnUiSizeChange();
			SoundPlayer.StopAllEvents();
			MusicSoundSystem.StopAll();
			AmbienceSystem.StopAll();
			AmbienceSoundSystem.StopAll();
			LoadingScreenUi.ShowUi(_desktop);
		}

		private void Func(UserStatsReceived_t param)
		{
			bool success = SteamUserStats.SetStat("playtest_active3", 1);
			_passedSteamCheck = !success;
		}

		public override void OnSceneDeactivated()
		{
			_desktop.CloseAll();
		}

		public override void Update(GameTime gameTime)
		{
			_timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
			Game.IsMouseVisible = Globals.HardwareCursor;

			// Remembered each frame so OnExiting can save where the window was.
			_lastWindowPos = Window.Position;

			Globals.GameTime = gameTime;
			Keybinds.Update();
			InputManager.Update(gameTime);
			InputState.Update();
			ControllerInputManager.Update();
			SoundPlayer.Update(0, 0, 0);
			// Alt+Enter switches from Fullscreen to WindowedFullscreen, and from any other mode,
			// plain windowed included, to Fullscreen.
			if (InputManager.Down(Keys.LeftAlt) && InputManager.Pressed(Keys.Enter) && !Globals.CreatorMode)
			{
				DisplayUserSettings displayUserSettings = GameUserSettings.DisplayUserSettings;
					displayUserSettings.DisplayMode = displayUserSettings.DisplayMode == CandideDisplayMode.Fullscreen ? CandideDisplayMode.WindowedFullscreen : CandideDisplayMode.Fullscreen;
				displayUserSettings.ApplySettings();
			}

			CandideExtendedInteractionsHandler.Update(gameTime);
			// The render target only exists once OnSceneActivated has run.
			if (_uiRender != null)
			{
				_desktop.DesktopWidth = _uiRender.Width;
				_desktop.DesktopHeight = _uiRender.Height;
			}
			CandideUiSystem.Update(gameTime);

			// _timer % 1 restarts each second. Example with _flip false: the opacity rises from
			// 0.2 to about 0.98. When the fraction wraps to 0.02, the new value of about 0.22 is
			// lower than the current opacity, so _flip turns true and the opacity is left
			// unchanged for that frame. On the next frame Lerp(1, 0.2, 0.03) gives about 0.98, and
			// the label starts fading down.
			float opacity = _flip
				? MathHelper.Lerp(1, 0.2f, _timer % 1)
				: MathHelper.Lerp(0.2f, 1, _timer % 1);
			if (_flip && opacity > LoadingLabel.Opacity || !_flip && opacity < LoadingLabel.Opacity)
			{
				_flip = !_flip;
			}
			else
			{
				LoadingLabel.Opacity = opacity;
			}

			CheckIfDoneLoading();
		}

		/// <summary>
		/// Only SetCurrentScene is reached when all checks pass; it queues the main menu, which
		/// GameSceneGame swaps in at the end of this same Update.
		/// </summary>
		private void CheckIfDoneLoading()
		{
			if (!Globals.Game.FinishedLoading)
			{
				return;
			}
			if (!Globals.Debug && this._timer < 4)
			{
				return;
			}
			if (!SteamManager.Initialized || !CallbackDispatcher.IsInitialized)
			{
				// Steam gets one extra second beyond the four-second minimum before the failure
				// state is shown; the label and button changes are repeated each frame after that.
				if (_timer > 5)
				{
					LoadingLabel.StringId = "Ui_SteamInitializeFail";
					LoadingLabel.TextColor = StyleHelper.TextWarningColor;
					ExitButton.Visible = true;
				}
				return;
			}
			GameSceneManager.SetCurrentScene<MainMenu.MainMenu>();
		}

		public override void Draw(GameTime gameTime)
		{
			// The UI is rendered into a target cleared to transparent black, then stretched over
			// the whole back buffer.
			GraphicsDevice.SetRenderTarget(_uiRender);
			GraphicsDevice.Clear(new Color(0, 0, 0, 0));
			CandideUiSystem.Draw();

			GraphicsDevice.SetRenderTarget(null);
			GraphicsDevice.Clear(new Color(0, 0, 0, 0));
			
			UiSpriteBatch.Begin(SpriteSortMode.Deferred, Globals.CorrectBlend, SamplerState.PointClamp, DepthStencilState.Default, null, null);
			UiSpriteBatch.End();
			
			// Linear sampling is used when the UI is scaled down, and point sampling keeps pixels
			// sharp otherwise.
			UiSpriteBatch.Begin(SpriteSortMode.Deferred, Globals.CorrectBlend, Globals.InterfaceOutputScale < 1 ? SamplerState.LinearClamp : SamplerState.PointClamp, DepthStencilState.Default, null, null);
			UiSpriteBatch.Draw(_uiRender, GraphicsDevice.Viewport.Bounds, Color.White);
			UiSpriteBatch.End();

			// Without a hardware cursor, the pointer sprite is drawn last, on top of the UI.
			if (!Globals.HardwareCursor)
			{
				UiSpriteBatch.Begin(SpriteSortMode.Deferred, Globals.CorrectBlend, SamplerState.PointClamp, DepthStencilState.Default, null, null);
				InputManager.CursorPointerSprite.Draw(UiSpriteBatch, InputManager.MouseWindowPosition, 0, Globals.InterfaceScale);
				UiSpriteBatch.End();
			}
		}

		/// <summary>
		/// Saves the last window position recorded by Update, not a value read at exit.
		/// </summary>
		public override void OnExiting(object sender, EventArgs args)
		{
			GameUserSettings.WindowAutoSettings.WindowPosition = new(_lastWindowPos.X, _lastWindowPos.Y);
			GameUserSettings.SaveAutoSettings();
			base.OnExiting(sender, args);
		}
	}
}
