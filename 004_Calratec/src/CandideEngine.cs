/*
 * Runs the client side of the game as one scene. Initialize builds the camera, the post-process
 * stages, the event buses and input. LoadContent then creates the sprite batches, loads data (on
 * worker tasks unless the graphics backend is OpenGL) and registers the debug terminal, after
 * which Update and Draw run every frame. Update scales time, pumps input and networking, then
 * ticks UI, world, systems, camera and sound, with early exits for an inactive window, the frame
 * stepper, single-player pause and a caller-installed pause. Draw renders the world into several
 * render targets and the UI into its own target; EndDraw composites both and lays out ImGui hooks.
 * Most terminal commands check connection or cheat state, then change local state or ask the
 * server.
 */
using Calratec.Accessibility;
using Calratec.CandideUI;
using Calratec.CandideUI.Helpers;
using Calratec.CandideUI.Text.TextCopy;
using Calratec.CandideUI.Tutorial;
using Calratec.Data;
using Calratec.Database;
using Calratec.Database.Doodad;
using Calratec.Database.Importers;
using Calratec.DebugTools;
using Calratec.Entities;
using Calratec.Entities.PlayerState;
using Calratec.Graphics;
using Calratec.Graphics.Effects;
using Calratec.Graphics.Fonts;
using Calratec.Graphics.VFX;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Helpers;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Constructions;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.GameModels.Systems.Weather;
using Calratec.Input;
using Calratec.LegacyUI;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Chat;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.PlayerMode;
using Calratec.PlayerMode.Construction;
using Calratec.PlayerMode.Recording;
using Calratec.Scene;
using Calratec.Scripts;
using Calratec.Sound;
using Calratec.Sound.MusicAmbienceSystems;
using Calratec.Toolkit;
using Calratec.UI;
using Calratec.UISystems;
using Calratec.UISystems.Notification;
using Calratec.UserSettings;
using Calratec.World;
using Calratec.Terminal;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using MonoGame.Framework.Utilities;
using DorleZa.Shared.Tiled;
using ObteRa;
using ObteRa.Data.SharedDataSetups;
using ObteRa.Database;
using ObteRa.Database.Dungeons;
using ObteRa.EventBus;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Entities.Carrier;
using ObteRa.MessageModels.Quests;
using ObteRa.MessageModels.Weather;
using ObteRa.Models;
using ObteRa.Models.Boss;
using ObteRa.Models.Dungeons;
using ObteRa.Models.Worlds;
using ObteRa.Saving;
using ObteRa.Server;
using ObteRa.ServerManagers;
using ObteRa.ServerSystems;
using ObteRa.World;
using ObteRa.World.Generation;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Riptide;
using Shared;
using Shared.Data;
using Shared.Data.Furniture;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Entity.Loading;
using Shared.Helpers;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Quests;
using Shared.Text;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Calratec.CalratecUI;
using Calratec.CalratecUI.Helpers;
using SharedDataSetup = ObteRa.Data.SharedDataSetups.SharedDataSetup;

namespace Calratec;

public partial class CandideEngine : GameScene
{
	/// <summary>
	/// Wraps one ImGui callback so AddImGuiHook can store it under an id in _imGuiConnections and
	/// ImGuiLayout can invoke it.
	/// </summary>
	private class ImGuiConnection
	{
		public readonly ImGuiDelegate Delegate;

		public ImGuiConnection(ImGuiDelegate @delegate)
		{
			Delegate = @delegate;
		}
	}

	/// <summary>
	/// Signature of an ImGui hook: no arguments and no result. Each hook only issues ImGui calls
	/// between the renderer's BeforeLayout and AfterLayout.
	/// </summary>
	public delegate void ImGuiDelegate();

	/// <summary>
	/// Subscribed in Initialize to this assembly with no tag, unlike ClientEventBusManager below,
	/// which uses the "client-bus" tag.
	/// </summary>
	public readonly EventBusManager NetworkEventBusManager = new EventBusManager();

	/// <summary>
	/// Subscribed in Initialize to this assembly under the "client-bus" tag, so it gathers a
	/// different set of handlers from NetworkEventBusManager.
	/// </summary>
	public readonly EventBusManager ClientEventBusManager = new EventBusManager();

	/// <summary>
	/// When false, Update still ticks the world, projectiles and particles, but wraps them in
	/// InputManager.StoreStates and RestoreStates instead of the plain path.
	/// </summary>
	public bool WorldCanSeeInput = true;

	/// <summary>
	/// Set at the end of a loading action in LoadContent, which may run on a worker task. In
	/// non-creator mode it does not wait for the doodad database, which loads in a separate task.
	/// </summary>
	public bool FinishedLoading;

	/// <summary>
	/// Draws the world passes, overlayers and debug shapes with camera matrices. _pureBatch below
	/// draws whole render targets with no transform.
	/// </summary>
	private SpriteBatch _cameraBatch;

	private SpriteBatch _pureBatch;

	public SpriteBatch UiSpriteBatch;

	public CandideUI.UiRenderContext UiRenderContext;

	public SpriteBatch CameraUiBatch;

	/// <summary>
	/// Viewport-sized target that Draw only clears before moving on to the world texture pass.
	/// DoScreensizeStuff recreates it.
	/// </summary>
	private RenderTarget2D _entityTarget;

	/// <summary>
	/// Low-resolution world texture. It is sized viewport / CameraScale + 3 and stretched back by
	/// the scale matrix, e.g. 1920x1080 at scale 2 gives 963x543.
	/// </summary>
	private RenderTarget2D _worldRender;

	/// <summary>
	/// Copied from the window on each Update that gets past the inactive check. OnExiting saves it
	/// to the settings.
	/// </summary>
	private Point _lastWindowPos = Point.Zero;

	/// <summary>
	/// Screen UI is drawn here, then UiPostProcess renders it at InterfaceOutputScale. EndDraw
	/// blits the result over the world.
	/// </summary>
	public RenderTarget2D UiRenderTarget;

	/// <summary>
	/// The normal, metallic and final-colour targets are viewport-sized and recreated together in
	/// DoScreensizeStuff whenever the screen size or zoom changes.
	/// </summary>
	public RenderTarget2D NormalMap;

	public RenderTarget2D MetallicMap;

	public RenderTarget2D RenderedTexture;

	public Camera Camera;

	public PostProcess PostProcess;

	public PostProcess UiPostProcess;

	public EntityWrapper Player;

	public PlayerController PlayerController;

	public OverheadHealthbar Healthbar;

	public AbstractModeManager ModeManager;

	private readonly int _updateStopwatch = TimeAnalyzer.CreateTimer();

	private readonly int _graphicsStopwatch = TimeAnalyzer.CreateTimer();

	/// <summary>
	/// Hooks keyed by id. Update clears them once per frame after the frame-stepper and pause
	/// checks, so a caller must re-add its hook every frame; EndDraw runs the hooks.
	/// </summary>
	private readonly Dictionary<string, ImGuiConnection> _imGuiConnections = new Dictionary<string, ImGuiConnection>();

	/// <summary>
	/// Multiplies both total and elapsed time of the GameTime given to Update and Draw. Networking
	/// still receives the unscaled elapsed time.
	/// </summary>
	public float TimeScale = 1f;

	/// <summary>
	/// Seconds of hit-stop still pending. While above zero, Update counts it down by deltaTime
	/// instead of ticking the world.
	/// </summary>
	public float WorldFreezeTime;

	/// <summary>
	/// Set by PauseAndTakeControl and cleared by Unpause. While set, Update runs only
	/// _pausedUpdateAction after the debug section, and Draw calls _pausedDrawAction in place of
	/// world-mode UI.
	/// </summary>
	private bool _paused;

	private Action<GameTime> _pausedUpdateAction;

	private Action<GameTime, SpriteBatch> _pausedDrawAction;

	/// <summary>
	/// Set last in LoadContent. OnSceneActivated rebuilds render targets only once this is set,
	/// because Camera and the post processes must exist first.
	/// </summary>
	private bool _contentHasBeenLoaded;

	public BeatEngine BeatEngine;
	
	public GameTerminal Terminal;

	/// <summary>
	/// Parameterless constructor that leaves Game unassigned. The public constructor below stores
	/// the hosting game.
	/// </summary>
	internal CandideEngine()
	{
	}

    public CandideEngine(GameSceneGame game)
    {
		this.Game = game;
    }

    /// <summary>
    /// Calls OnLeaving on the old manager before OnEntering on the new one, then moves the Active
    /// flag across before the swap. A null current manager, as on first use, only gets the new
    /// manager entered. FreeCameraModeManager's toggle command reads this Active flag.
    /// </summary>
    public void SetModeManager(AbstractModeManager modeManager)
	{
		ModeManager?.OnLeaving();
		modeManager.OnEntering();
		if (ModeManager != null)
		{
			ModeManager.Active = false;
		}
		modeManager.Active = true;
		ModeManager = modeManager;
	}

	/// <summary>
	/// Re-entering the scene rebuilds size-dependent targets and resets input handling to the
	/// standard mode. Before LoadContent has finished, nothing is done.
	/// </summary>
	public override void OnSceneActivated()
	{
		if (_contentHasBeenLoaded)
		{
			DoScreensizeStuff();
			SetModeManager(StandardModeManager.Instance);
		}
	}

	/// <summary>
	/// Cleans up entities, then tears down all sound. Sound is stopped, unloaded and initialised
	/// again, and the user's sound settings are reapplied last so the new player uses them.
	/// </summary>
	public override void OnSceneDeactivated()
	{
		EntityController.CleanUp();
		SoundPlayer.StopAllEvents();
		MusicSoundSystem.StopAll();
		AmbienceSystem.StopAll();
		AmbienceSoundSystem.StopAll();
		SoundPlayer.UnloadAndRelease();
		SoundPlayer.Initialize();
		GameUserSettings.SoundUserSettings.ApplySettings();
	}

	/// <summary>
	/// The player starts as the global dummy entity attached to a new controller. Only creator mode
	/// also runs the controller's EntityInitialize here.
	/// </summary>
	public void InitEntities()
	{
		PlayerController = new PlayerController();
		Player = Globals.DummyEntity;
		PlayerController.AttachEntity(Player);
		if (Globals.CreatorMode)
		{
			PlayerController.EntityInitialize();
		}
	}

	/// <summary>
	/// Reads fps from settings.txt in the content root, with 60 as the default, and sets the fixed
	/// frame time in 100 ns ticks. For 60 fps, 1e7 / 60 + 0.95 = 166667.62, truncated to 166667
	/// ticks.
	/// </summary>
	public void InitSettings()
	{
		GraphicsDeviceManager graphics = Game.GraphicsDeviceManager;
		Parameters parameters = Parameters.ParseFromFile(Content.RootDirectory + "/settings.txt");
		double fps = parameters.GetDouble("fps", 60d);
		Game.TargetElapsedTime = TimeSpan.FromTicks((long)(1e7 / fps + 0.95));
		graphics.ApplyChanges();
	}

	/// <summary>
	/// Rebuilds every size-dependent render target. Each old target is disposed before it is
	/// replaced so GPU memory is not leaked. The method then re-syncs the UI desktop size, sets up
	/// the deferred renderer and post processes again, and refreshes scripts and the player view
	/// area. It needs Camera, PostProcess and UiPostProcess from Initialize.
	/// </summary>
	public void DoScreensizeStuff()
	{
		Camera.XScale = Globals.CameraScale;
		Camera.YScale = Globals.CameraScale;
		_entityTarget?.Dispose();
		_entityTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
		_worldRender?.Dispose();
		// The +3 pixels give the world texture a margin past the scaled viewport. Integer division
		// truncates, e.g. 1366 / 2 = 683, which becomes 686 wide.
		_worldRender = new RenderTarget2D(GraphicsDevice, (int)(GraphicsDevice.Viewport.Width / Globals.CameraScale) + 3, (int)(GraphicsDevice.Viewport.Height / Globals.CameraScale) + 3);
		UiRenderTarget?.Dispose();
		UiRenderTarget = new RenderTarget2D(GraphicsDevice, UiRenderHelper.GetUiRenderTargetWidth, UiRenderHelper.GetUiRenderTargetHeight);
		// The desktop may not exist yet. When it does, it is sized to the UI target and not to the
		// viewport.
		if (CandideUiSystem.Desktop != null)
		{
			CandideUiSystem.Desktop.DesktopWidth = UiRenderTarget.Width;
			CandideUiSystem.Desktop.DesktopHeight = UiRenderTarget.Height;
		}
		NormalMap?.Dispose();
		NormalMap = new RenderTarget2D(GraphicsDevice, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
		RenderedTexture?.Dispose();
		RenderedTexture = new RenderTarget2D(GraphicsDevice, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
		MetallicMap?.Dispose();
		MetallicMap = new RenderTarget2D(GraphicsDevice, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
		DeferredRenderer.Setup(GraphicsDevice);
		PostProcess.InitRenderTarget();
		UiPostProcess.InitRenderTarget();
		Scripts.ScriptHandler.Initialize();
		PlayerManager.UpdatePlayerViewArea(Globals.CalculateViewAreaBasedOnWindowSize);
	}

	/// <summary>
	/// Order matters here. Globals.Initialize must run before ConfigureReflecton and the AddService
	/// call, which read Globals.Reflection, and the Camera and post processes must exist before
	/// DoScreensizeStuff can run. InitSettings comes after the game services are set up.
	/// </summary>
	public override void Initialize()
	{
		Window.Title = "Romestead";
		NetworkEventBusManager.Subscribe(GetType().Assembly);
		ClientEventBusManager.Subscribe(GetType().Assembly, "client-bus");
		Camera = new Camera();
		PostProcess = new PostProcess(this);
		UiPostProcess = new PostProcess(this);
		Globals.Initialize(this);
		ConfigureReflecton(Globals.Reflection);
		Game.Services.AddService(Globals.Reflection);
		SoundPlayer.Initialize();
		InputManager.Initialize(this);
		ClientEntityControllerLoader.Initialize();
		ExternalTileSetManager.Initialize(Content);
		InitSettings();
		Game.IsMouseVisible = true;
		Window.AllowUserResizing = false;
		SamuelsCinematicHelper.Initialize();
	}

	public void OnSizeChanged()
	{
		DoScreensizeStuff();
	}

	public override void OnDisplaySettingsChanged()
	{
		DoScreensizeStuff();
	}

	/// <summary>
	/// Gives the doodad database the reflection object, then loads the component field records. The
	/// extra "Controller" component exposes four fields (Controller, ServerController, Ai,
	/// ServerAi), and each is edited with a controller select form reader.
	/// </summary>
	public void ConfigureReflecton(CandideReflection reflection)
	{
		DoodadDatabaseManager.ConfigureReflection(reflection);

		// The records of the components a doodad holds; the controller's record below takes the place of its own.
		EntityComponentsHelper.Load(ComponentFieldFormReader.ComponentRecords());
		EntityComponentsHelper.Load(new EntityComponent[]
		{
			new EntityComponent("Controller")
			{
				Fields = new Dictionary<string, EntityComponentField>
				{
					{"Controller", new EntityComponentField("Controller", new ControllerSelectFormReader())},
					{"ServerController", new EntityComponentField("ServerController", new ControllerSelectFormReader())},
					{"Ai", new EntityComponentField("Ai", new ControllerSelectFormReader())},
					{"ServerAi", new EntityComponentField("ServerAi", new ControllerSelectFormReader())}
				}
			}
		});
	}

	/// <summary>
	/// Both the creator and player paths load the same dummy world. Creator mode just returns
	/// early.
	/// </summary>
	public void InitWorld()
	{
        if (Globals.CreatorMode)
		{
			// Just loads the dummy world for the creator, it's not complicated.
			OldInteriorWorldHandler.LoadDummyWorld();
			return;
		}
		else
		{
			// We want to load the dummy world for players here because they won't join though
			OldInteriorWorldHandler.LoadDummyWorld();
		}
	}

	/// <summary>
	/// Creates the four sprite batches and the UI render context, initialises fonts and
	/// shared/client data, then starts content loading. After the loading actions are queued, it
	/// loads the dummy world, creates the BeatEngine and the terminal, and sets up game state.
	/// Update reads Terminal, so AddTerminalCommands must run before the first Update.
	/// </summary>
	public override void LoadContent()
	{
		_cameraBatch = new SpriteBatch(GraphicsDevice);
		_pureBatch = new SpriteBatch(GraphicsDevice);
		UiSpriteBatch = new SpriteBatch(GraphicsDevice);
		UiRenderContext = new CandideUI.UiRenderContext(UiSpriteBatch);
		CameraUiBatch = new SpriteBatch(GraphicsDevice);
		FontManager.Initialize();
		// Shared data setup
		SharedDataSetup setup = new SharedDataSetup();
		setup.SharedSetup();
		ClientDataSetup.SetupClientData();
		// Loading
		// OpenGL makes textures on the UI thread only: a loader thread that holds the content lock
		// would wait for it while it waits for the lock, so there the loading runs here, in turn.
		Action<Action> load = PlatformInfo.GraphicsBackend == GraphicsBackend.OpenGL ? action => action() : action => Task.Run(action);
		// Outside creator mode, InitEntities runs at once on this thread, without waiting for the
		// queued loads. In creator mode, entity setup happens inside the loading action before
		// FinishedLoading is set.
		if (!Globals.CreatorMode)
		{
			// Content loads on background threads (but on OpenGL). FinishedLoading is set only by
			// the second task and does not wait for the doodad database.
			load(() => DoodadDatabaseManager.LoadDoodadDatabase(Content, "db/doodads", "doodads"));
			load(delegate
			{
				ParticleEmitterDataBase.LoadParticleEmitters();
				SpacDataBase.LoadSpacs();
				PlayerSkinManager.Setup();
				FinishedLoading = true;
			});
			InitEntities();
		}
		else
        {
			load(delegate
			{
				ParticleEmitterDataBase.LoadParticleEmitters();
				SpacDataBase.LoadSpacs();
				InitEntities();
				FinishedLoading = true;
			});
		}
		InitWorld();
		BeatEngine = new BeatEngine();
		// Creates Terminal and registers every debug command. UnloadContent and Update both read
		// Terminal.
		AddTerminalCommands();
        GameState.SetupNewGameState();
        // Set last, so OnSceneActivated only rebuilds targets after everything above exists.
        _contentHasBeenLoaded = true;
	}

	/// <summary>
	/// Disposes the terminal that AddTerminalCommands created.
	/// </summary>
	public override void UnloadContent()
	{
		Terminal.Dispose();
	}

	/// <summary>
	/// Drawing continues while the window is unfocused as long as a network client is active.
	/// Otherwise it needs window focus.
	/// </summary>
	public override bool BeginDraw()
	{
		return IsActive || NetworkManager.ClientActive;
	}

	/// <summary>
	/// Runs one client frame. It first handles a crashed local server, scales time, and pumps input
	/// and networking, which happens even when the window is inactive. It then stops early if both
	/// the window and the client are inactive. After that come UI, the terminal and mode manager,
	/// the debug and frame-stepper checks, the pause hook, and finally the world, systems, camera
	/// and sound. Each early return skips everything after it, including
	/// EntityController.EndOfFrameCleanup.
	/// </summary>
	public override void Update(GameTime gameTime)
	{
        // A crash of the locally started server ends the session. It is saved only, or saved and
        // exited, depending on SaveAfterCrash, and the rest of the frame is skipped.
        if (LocalHostServerManager.StartedServer && LocalHostServerManager.ServerCrashed)
        {
            ConnectService.Disconnect(LocalHostServerManager.SaveAfterCrash ? PostGameBehaviour.Save : PostGameBehaviour.SaveAndExit);
			return;
        }

        TimeSpan originalElapsedGameTime = gameTime.ElapsedGameTime;
		// Scales both times by TimeScale, e.g. 16.7 ms elapsed at TimeScale 0.5 becomes 8.3 ms.
		// The unscaled value is kept for networking.
		gameTime = new GameTime(gameTime.TotalGameTime * TimeScale, gameTime.ElapsedGameTime * TimeScale);
		float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

		CaldemexPlayerDebuggerHelper.Client_Update();

		bool frameStep = Globals.FrameStepper.ShouldPauseCurrentFrame();

		if (IsActive)
		{
			// Input is not polled on a frame the frame stepper holds, unless the deferred renderer
			// is in debug mode. When the window is inactive, input states are stored instead.
			if (!(frameStep && !DeferredRenderer.DebugMode))
			{
				Keybinds.Update();
				InputManager.Update(gameTime);
				InputState.Update();
			}
		}
		else
		{
			InputManager.StoreStates();
		}

		// While a local server is paused and the frame stepper holds this frame, only the client
		// side of the network is pumped, and ConnectService is not updated.
		if (!(LocalHostServerManager.StartedServer && BaseServer.Instance.Paused && frameStep))
		{
			NetworkManager.Update(originalElapsedGameTime);
			ConnectService.Update();
		}
		else
		{
			NetworkManager.ClientManager.UpdateClient();
		}

		ControllerInputManager.Update();
		SoundPlayer.Update(Camera.CurrentX, Camera.CurrentY, 0);
		Globals.GameTime = gameTime;

		// Inactive window with no active client: the mouse is shown and the frame ends here, after
		// input, network and sound have been updated.
		if (!IsActive && !NetworkManager.ClientActive)
		{
			Game.IsMouseVisible = true;
			// Nothing more to do if the game is not active, except tell the mouse that's there.
			return;
		}

		// The system cursor is shown for ImGui, an inactive window, disabled mouse drawing or a
		// hardware cursor. Otherwise it stays hidden.
		Game.IsMouseVisible = Globals.ImGuiEnabled || !IsActive || Globals.DisableMouseDrawing || Globals.HardwareCursor;

		KeyboardInput.Update();
		DeferredRenderer.Update();
		CinemaTool.Update(gameTime);
		_lastWindowPos = Window.Position;

		// Keeps the UI desktop the size of the UI render target each frame, as DoScreensizeStuff
		// does.
		if (CandideUiSystem.Desktop != null)
		{
			CandideUiSystem.Desktop.DesktopWidth = UiRenderTarget.Width;
			CandideUiSystem.Desktop.DesktopHeight = UiRenderTarget.Height;
		}

		CandideExtendedInteractionsHandler.Update(gameTime);
		PlayerWarningMessage.Update((float)gameTime.ElapsedGameTime.TotalSeconds);

		#region Terminal & Input
		// While the terminal is open, the tutorial, the UI pre-update, the mode manager and
		// construction are not updated, and the terminal gets the frame instead. terminalActive
		// also sends the world update down its store/restore path later.
		bool terminalActive = Terminal.Active;
		if (!terminalActive)
		{
            if (!Globals.CreatorMode)
            {
                NewTutorialManager.Update(gameTime);
            }
            // A frame held by the frame stepper skips the player-input handlers but not the
            // tutorial.
            if (frameStep == false)
			{
				CandideUiSystem.PreUpdate();
				// Handle player input.
				ModeManager.Update(gameTime);
				ConstructionContext.Update(gameTime);
			}
		}
		else
        {
			Terminal.Update(gameTime);
		}

		// In recording mode, Ctrl+F11 switches to the cinematic camera mode.
		if(Globals.RecordingMode && InputManager.Down(Keys.LeftControl) && InputManager.Pressed(Keys.F11))
		{
			Globals.Game.SetModeManager(CinematicCameraModeManager.Instance);
		}
		#endregion 

		// The notification, UI and HUD systems also freeze on held frames.
		if (!frameStep)
		{
			UiNotificationSystem.Update(gameTime);
			CandideUiSystem.Update(gameTime);
			HUDHandler.Update(gameTime);
		}

		#region Debug and frame stepper stuff
		// If something earlier in this frame made another scene current, the rest of the frame is
		// skipped.
		if (GameSceneManager.GameSceneGame.CurrentScene != this)
		{
			return;
		}
		// With the frame stepper on, server stepping debug-pauses a local server. A held frame
		// updates only the terminal and shows the mouse. A running frame lets the local server do
		// exactly one update.
		if (Globals.FrameStepper.Enabled)
		{
			if (Globals.FrameStepper.ServerStepping && LocalHostServerManager.StartedServer)
			{
				BaseServer.Instance.DebugPaused = true;
			}
			if (frameStep)
			{
				Terminal.Update(gameTime);
				Game.IsMouseVisible = true;
				return;
			}
			if (LocalHostServerManager.StartedServer)
			{
				BaseServer.Instance.DoOneUpdate = true;
			}
		}
		else if (LocalHostServerManager.StartedServer)
		{
			// With the stepper off, an offline local game pauses its server while the current mode
			// asks for it, and the rest of the frame is skipped, world and sound systems included.
			// Otherwise both pause flags are cleared.
			if (ConnectService.State.Config.Offline && ModeManager.ShouldPauseInSinglePlayer)
			{
				BaseServer.Instance.Paused = true;
				return;
			}
			BaseServer.Instance.Paused = false;
			BaseServer.Instance.DebugPaused = false;
		}
		VisualDebug.NewUpdate();
		// Hooks must be added again after this point in each frame to appear in EndDraw's ImGui
		// layout.
		_imGuiConnections.Clear();
		// The cursor toggle is ignored while a UI element holds input focus, so typing the bound
		// key into a field does not flip it. The new value is applied straight away.
		if (Keybinds.ToggleDrawCursor.Pressed() && CandideUiSystem.InputFocusableElement == null)
		{
			GameUserSettings.MiscUserSettings.HideMouse = !GameUserSettings.MiscUserSettings.HideMouse;
			GameUserSettings.MiscUserSettings.ApplySettings();
		}
		if (InputManager.Down(Keys.LeftAlt) && InputManager.Pressed(Keys.Enter) && !Globals.CreatorMode)
		{
			// Alt+Enter switches windowed to borderless fullscreen. Any other mode, including
			// borderless, goes back to windowed. It is disabled in creator mode.
			GameUserSettings.DisplayUserSettings.DisplayMode = GameUserSettings.DisplayUserSettings.DisplayMode switch
			{
				CandideDisplayMode.Window => CandideDisplayMode.BorderlessFullscreen,
				_ => CandideDisplayMode.Window
			};
			GameUserSettings.DisplayUserSettings.ApplySettings();
		}
        #endregion

        #region Exit game
        // Paused means don't update the world, so only certain things get updated. Return if that's the case.
        if (_paused)
		{
			// A caller-installed pause replaces everything from here on with its own update
			// action, including world, camera and sound updates.
			_pausedUpdateAction?.Invoke(gameTime);
			return;
		}

		if (IsActive)
		{
			// Quasi secret command to exit the game (mostly because there's no button for this)
			if ((InputManager.Down(Keys.LeftAlt) || InputManager.Down(Keys.RightAlt))
				&& InputManager.Pressed(Keys.F4))
			{
				ConnectService.Disconnect(PostGameBehaviour.SaveAndExit);
				return;
			}
        }

        #endregion

        GameModels.Systems.DeadReckoningSystem.Update(gameTime);

		// Since this is separate from the world and will handle the transition between worlds
		WorldTransitionHandler.Update(deltaTime);

		PostProcess.Update(gameTime);
		UiPostProcess.Update(gameTime);
		ValueInterpolater.Update(gameTime);

		// Hit-stop: e.g. 0.1 s of freeze at 60 fps skips the world for about six frames. Systems,
		// VFX, camera and sound below keep running.
		if (WorldFreezeTime > 0f)
		{
			// Don't update the world if we are doing a hit-stop special effect
			WorldFreezeTime -= deltaTime;
		}
		else if (gameTime.ElapsedGameTime.Ticks > 0)
		{
			// The world ticks normally only when it may see input, the terminal is closed and no
			// world transition runs. Otherwise the same updates run between StoreStates and
			// RestoreStates.
			if (WorldCanSeeInput && !terminalActive && !WorldTransitionHandler.Transitioning)
			{
                // Can see input, we perform normal ticking.
				WorldHandler.Update(gameTime);
				GameState.ProjectileSystem.Update(gameTime);
				ParticleSystem.ApplyUpdateSystems(gameTime);
			}
			else
			{
				// Don't know what sees input. This is for debugging.
				InputManager.StoreStates();
				WorldHandler.Update(gameTime);

				// Update anything else (UI, particles)
				GameState.ProjectileSystem.Update(gameTime);
				ParticleSystem.ApplyUpdateSystems(gameTime);
				
				InputManager.RestoreStates();
			}

			PlayerSystem.Update();
		}

		// Game-State systems (Buffs, random events, etc)
		GameStateSystem.UpdateGameStateSystems(gameTime, deltaTime);

		// VFX and special effect updates. Time doesn't have to make sense.
		VfxPlayer.Update(gameTime);
		CinematicHandler.Update(gameTime);
		ScriptHandler.Update(gameTime);
		// Update the healthbar
		if (!Player.Removed)
		{
			Healthbar.Update(Player, deltaTime);
		}

		PickupTextManager.Update(deltaTime);
		FloatingTextSystem.Update(deltaTime);
		// More client updates
		PlayerInputControllerManager.Update(gameTime);
		SamuelsCinematicHelper.Update(gameTime);

		Camera.Update(gameTime);
		AmbienceSystem.Update(gameTime);
		MusicSoundSystem.Update(gameTime);
		AmbienceSoundSystem.Update(gameTime);
		// Runs last, after every system that may have flagged entities this frame.
		EntityController.EndOfFrameCleanup();
	}

	/// <summary>
	/// Renders one frame with the same TimeScale as Update. Order: world texture into _worldRender,
	/// normals and metallic at full resolution, a composite into RenderedTexture, the deferred
	/// renderer and post process, overlayers and debug. Then in-world and screen UI go into
	/// UiRenderTarget, and UiPostProcess renders that. EndDraw shows the results.
	/// </summary>
	public override void Draw(GameTime gameTime)
	{
		VisualDebug.NewRender();

		gameTime = new GameTime(gameTime.TotalGameTime * TimeScale, gameTime.ElapsedGameTime * TimeScale);

		Matrix trans = Camera.GetMatrix();

		// With game rendering disabled, every world pass is skipped and only UI targets are drawn.
		if (!Globals.DisableGameRendering)
		{
			GraphicsDevice.SetRenderTarget(_entityTarget);

			Matrix transcam = Camera.GetTranslateMatrix();
			Matrix scalecam = Camera.GetScaleMatrix();

			GraphicsDevice.Clear(Color.Transparent);

			GraphicsDevice.SetRenderTarget(_worldRender);

			// The texture pass uses only the translation, because _worldRender is already at
			// 1/CameraScale resolution. The scale is applied later when it is stretched into
			// RenderedTexture.
			_cameraBatch.Begin(transformMatrix: transcam, blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.PointWrap);

			WorldHandler.Draw(_cameraBatch, TileEffectEnum.Texture);

			_cameraBatch.End();

			GraphicsDevice.SetRenderTarget(NormalMap);

			GraphicsDevice.Clear(new Color(0, 0, 0, 0));

			// Normals are drawn opaque with the full camera matrix into a target cleared to
			// transparent black.
			_cameraBatch.Begin(transformMatrix: trans, blendState: BlendState.Opaque, samplerState: SamplerState.PointWrap);

			WorldHandler.Draw(_cameraBatch, TileEffectEnum.Normals);

			// Done drawing
			_cameraBatch.End();

			GraphicsDevice.SetRenderTarget(MetallicMap);

			// The metallic target is cleared to a fixed non-zero colour, so pixels no tile writes
			// keep that value.
			GraphicsDevice.Clear(new Color(0.03f, 0.95f, 0, 0));

			_cameraBatch.Begin(transformMatrix: trans, blendState: BlendState.NonPremultiplied, samplerState: SamplerState.PointWrap);

			WorldHandler.Draw(_cameraBatch, TileEffectEnum.Metallic);

			_cameraBatch.End();

			GraphicsDevice.SetRenderTarget(RenderedTexture);

			_cameraBatch.Begin(blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.PointWrap, transformMatrix: scalecam);

			// Stretches the low-resolution world texture through the scale matrix, then draws
			// ambience over the tiles in the same batch.
			_cameraBatch.Draw(_worldRender, new Rectangle(0, 0, _worldRender.Width, _worldRender.Height), Color.White);

			AmbienceSystem.DrawOverTiles(_cameraBatch, in scalecam);
			_cameraBatch.End();
			WorldHandler.BeforeRender();
			WeatherSystem.BeforeRender();
			VfxPlayer.BeforeRender();
			// The deferred renderer consumes the targets above. Its last ping-pong target is what
			// the world post process renders at scale 1.
			DeferredRenderer.Render();
			RenderTarget2D pingPong = DeferredRenderer.LastPingPong();
			PostProcess.Render(_pureBatch, pingPong, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), gameTime, 1f);

			Draw2DOverlayers(trans);
			SamuelsCinematicHelper.Draw(_cameraBatch);
			GameState.ProjectileSystem.DebugDraw();
			_cameraBatch.Begin(blendState: Globals.NonPreMultipliedAddAlpha, samplerState: SamplerState.PointWrap, transformMatrix: trans);
			VisualDebug.Draw(gameTime, _cameraBatch);
			ClientWorldTileHelper.Draw(_cameraBatch, GameState.WorldTiles);
			_cameraBatch.End();
		}

		// Below an output scale of 1 the camera matrix is enlarged by its inverse, e.g. 0.5 gives
		// a 2x scale, so in-world UI lines up once UiPostProcess shrinks the target.
		if (Globals.InterfaceOutputScale < 1f)
		{
			Matrix mat = Matrix.CreateScale(1f / Globals.InterfaceOutputScale);
			Matrix.Multiply(ref trans, ref mat, out trans);
		}
		GraphicsDevice.SetRenderTarget(UiRenderTarget);
		GraphicsDevice.Clear(new Color(0f, 0f, 0f, 0f));

		CameraUiBatch.Begin(transformMatrix: trans, blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.PointClamp, depthStencilState: DepthStencilState.None, rasterizerState: RasterizerState.CullNone);
		GameStateSystem.DrawInWorldUi(CameraUiBatch);
		VfxPlayer.Draw(CameraUiBatch);
		AmbienceSystem.DrawOverWorld(CameraUiBatch);
		CameraUiBatch.End();

		// PlayerSystem opens its own batches with the matrix, so it runs between two CameraUiBatch
		// blocks.
		PlayerSystem.DrawInWorldUI(CameraUiBatch, trans);

		CameraUiBatch.Begin(transformMatrix: trans, blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.PointClamp, depthStencilState: DepthStencilState.None, rasterizerState: RasterizerState.CullNone);
		CandideUiSystem.DrawInWorldUi(CameraUiBatch);
		ModeManager.DrawInWorldUi(CameraUiBatch);
		CameraUiBatch.End();

		#region Draw World map
		FogOfWarWorldMap fogOfWarWorld;
        // The fog-of-war map is drawn only when zoomed out in the exterior and the map exists.
        // Each part is placed by its tile origin times renderScale, e.g. tile size 16 at
        // CameraScale 2 and output scale 1 gives 32 pixels per tile, offset so the camera centre
        // lands mid-viewport.
        if (Globals.ZoomedOut && WorldHandler.Mode == WorldHandler.WorldMode.Exterior && (fogOfWarWorld = ExteriorWorldHandler.FogOfWarWorldMap) != null)
        {
            CameraUiBatch.Begin(blendState: Globals.NonPreMultipliedMaxAlpha, samplerState: SamplerState.LinearClamp, depthStencilState: DepthStencilState.Default);

			float renderScale = SharedGlobals.TileSize * Globals.CameraScale / Globals.InterfaceOutputScale;
			foreach (WorldMapPart part in fogOfWarWorld.Parts)
			{
				Vector2 startPoint = (Camera.CurrentPositionCenter * Globals.CameraScale / Globals.InterfaceOutputScale) - new Vector2(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height) * 0.5f;
				Vector2 partPosition = part.TileBounds.Location.ToVector2() * renderScale - startPoint;

				CameraUiBatch.Draw(part.RenderTarget, partPosition, null, new Color(1f, 1f, 1f, 1f), 0f, Vector2.Zero, new Vector2(renderScale), SpriteEffects.None, 0f);
			}

			CameraUiBatch.End();
		}
		#endregion

		// Health bar, floating text, boss text and tooltips need both ShowUi and GUI not disabled.
		if (Globals.GameProperties.ShowUi && !Globals.DisableGui)
		{
			UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.PointWrap, depthStencilState: DepthStencilState.Default);
			if (!Player.Removed)
			{
				Healthbar.Draw(UiSpriteBatch, null);
			}
			UiSpriteBatch.End();

			UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.LinearClamp);
			FloatingTextSystem.Draw(UiSpriteBatch, trans);
            GameModels.Systems.BossSystem.DrawText(UiSpriteBatch);

            CinematicHandler.DrawText(UiSpriteBatch);
            WorldToolTipsManager.Draw(UiSpriteBatch);
            UiSpriteBatch.End();
		}

		UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.PointClamp, depthStencilState: DepthStencilState.Default);
		AmbienceSystem.DrawOverScreen(UiSpriteBatch);
		PlayerController.CoolerActionInProgress?.Draw(UiSpriteBatch);
		CinematicHandler.Draw(UiSpriteBatch);
		// A caller-installed pause replaces world-mode UI with its own draw action, inside the
		// batch that is already open.
		if (_paused)
		{
			_pausedDrawAction?.Invoke(gameTime, UiSpriteBatch);
		}
		else if (Globals.GameProperties.ShowUi)
		{
			if (!Globals.DisableGui)
			{
				PickupTextManager.Draw(UiSpriteBatch, trans);
				// The batch is closed and reopened around the boss draw to change its sampler. It
				// is then begun again so the shared End after the transition draw still matches a
				// Begin.
				UiSpriteBatch.End();

				UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.PointWrap, depthStencilState: DepthStencilState.Default);
				GameModels.Systems.BossSystem.Draw(UiSpriteBatch);
				UiSpriteBatch.End();

				UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.PointClamp, depthStencilState: DepthStencilState.Default);
			}
			if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
			{
				ExteriorWorldHandler.DrawUi(UiSpriteBatch);
			}
			else if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
			{
				InteriorWorldHandler.DrawUi(UiSpriteBatch);
			}
		}
		ModeManager.DrawUI(UiSpriteBatch);
		WorldTransitionHandler.Draw(GraphicsDevice, UiSpriteBatch);
		UiSpriteBatch.End();
		// The world map is drawn after the batch closes. Every mode other than exterior, including
		// the old mode, uses the interior handler.
		if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
		{
			ExteriorWorldHandler.DrawWorldMap(UiSpriteBatch);
		}
		else
		{
			InteriorWorldHandler.DrawWorldMap(UiSpriteBatch);
		}

		// Mode manager UI that goes through UiRenderContext is skipped while paused or with UI
		// hidden. The context is drawn at full opacity.
		if (Globals.GameProperties.ShowUi && !_paused)
		{
			var uiContext = UiRenderContext;
			uiContext.Begin();
			uiContext.Opacity = 1f;
			ModeManager.DrawUI(uiContext);
			uiContext.End();
		}

		CandideUiSystem.Draw();
		UiNotificationSystem.Draw();
		HUDHandler.Draw(UiSpriteBatch);
		MemoryUsageDebugger.Instance.Draw(UiSpriteBatch);
		Globals.FrameStepper.DrawUi(UiSpriteBatch);

		// Renders the UI target through its post process at InterfaceOutputScale. Input and
		// interaction overlays and warnings are then drawn after it, outside the post process.
		UiPostProcess.Render(_pureBatch, UiRenderTarget, new Rectangle(0, 0, UiRenderTarget.Width, UiRenderTarget.Height), gameTime, Globals.InterfaceOutputScale, editorTransforms: true);

		UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.PointClamp, depthStencilState: DepthStencilState.Default);

		InputManager.Draw(UiSpriteBatch);
		CandideExtendedInteractionsHandler.Draw(UiSpriteBatch);
		UiSpriteBatch.End();

		UiSpriteBatch.Begin(blendState: Globals.CorrectBlend, samplerState: SamplerState.LinearClamp, depthStencilState: DepthStencilState.Default);
		PlayerWarningMessage.Draw(UiSpriteBatch);
		UiSpriteBatch.End();
	}

	/// <summary>
	/// Draws the old or interior map's overlayer layers that have parallax settings. The exterior
	/// mode draws none. Each layer is drawn once per index from StartIndex to EndIndex, scaled
	/// about a point shifted from the screen centre by the player offset times PlayerFocus.
	/// </summary>
	private void Draw2DOverlayers(Matrix cameraMatrix)
	{
		void DrawOverlayer(ParallaxScrolling parallax, TiledLayer overlayer)
		{
			// Only the Free and Foreground modes pass this switch.
			switch (parallax.RenderingMode)
			{
				// Only the Free and Foreground rendering modes are drawn as overlayers; every other mode is
				// skipped.
				case ParallaxScrolling.ParallaxMode.Free:
				case ParallaxScrolling.ParallaxMode.Foreground:
					break;
				default:
					return;
			}
			Vector3 playerMidPoint = new Vector3(GraphicsDevice.Viewport.Width / 2f, GraphicsDevice.Viewport.Height / 2f, 0f);
			playerMidPoint -= new Vector3(Camera.CurrentX - Player.Position2.X, Camera.CurrentY - Player.Position2.Y, 0f) * Camera.XScale * parallax.PlayerFocus;
			for (int i = parallax.StartIndex; i <= parallax.EndIndex; i++)
			{
				Matrix scaledMatrix = cameraMatrix;
				scaledMatrix.Translation -= playerMidPoint;
				// The zoom compounds per index, e.g. Scale 1.1 at index 2 gives 1.21. The
				// translation is then scaled by ScrollX^i and ScrollY^i in the same way.
				float scaleAmount = MathF.Pow(parallax.Scale, i);
				scaledMatrix = Matrix.Multiply(scaledMatrix, Matrix.CreateScale(scaleAmount, scaleAmount, 1f));
				scaledMatrix.Translation += playerMidPoint;
				scaledMatrix.Translation *= new Vector3(MathF.Pow(parallax.ScrollX, i), MathF.Pow(parallax.ScrollY, i), 0f);
				_cameraBatch.Begin(blendState: Globals.NonPreMultipliedAddAlpha, samplerState: SamplerState.PointWrap, transformMatrix: scaledMatrix);
				// Tile sets come from the old interior main world even when the layer belongs to
				// the interior world.
				overlayer.Draw(_cameraBatch, new Vector2(parallax.OffsetX, parallax.OffsetY), OldInteriorWorldHandler.MainWorld.Map.TileSets);
				_cameraBatch.End();
			}
		}

		if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
		{
			return;
		}
		if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            World.World mainWorld = OldInteriorWorldHandler.MainWorld;
            foreach (TiledLayer overlayer in mainWorld.Map.Overlayers)
            {
                if (mainWorld.SharedWorld.ParallaxLayers.TryGetValue(overlayer.Name, out var parallax))
                {
                    DrawOverlayer(parallax, overlayer);
                }
            }
        }
        else if(WorldHandler.Mode == WorldHandler.WorldMode.Interior)
        {
			World.World mainWorld = InteriorWorldHandler.World;
			foreach (TiledLayer overlayer in mainWorld.Map.Overlayers)
			{
				if (mainWorld.SharedWorld.ParallaxLayers.TryGetValue(overlayer.Name, out var parallax))
				{
					DrawOverlayer(parallax, overlayer);
				}
			}
		}
    }

	/// <summary>
	/// Composites the frame to the back buffer. In creator mode the render target is not reset to
	/// the back buffer, and the method returns false. Otherwise it returns true.
	/// </summary>
	public override bool EndDraw()
	{
		if (!Globals.CreatorMode)
		{
			GraphicsDevice.SetRenderTarget(null);
		}
		GraphicsDevice.PresentationParameters.RenderTargetUsage = RenderTargetUsage.PreserveContents;

		int renderScale = Globals.RenderScale;
		_pureBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointWrap);
		// The world post-process result is stretched to viewport size times RenderScale. The UI
		// result is drawn at its own size, when UI is shown or a pause is active.
		_pureBatch.Draw(PostProcess.PostProcessRender, new Rectangle(0, 0, GraphicsDevice.Viewport.Width * renderScale, GraphicsDevice.Viewport.Height * renderScale), Color.White);
		_pureBatch.End();

		_pureBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, SamplerState.PointWrap);
		if (Globals.GameProperties.ShowUi || _paused)
		{
			_pureBatch.Draw(UiPostProcess.PostProcessRender, new Rectangle(0, 0, UiPostProcess.PostProcessRender.Width, UiPostProcess.PostProcessRender.Height), Color.White);
		}
		_pureBatch.End();

		if (DeferredRenderer.DebugMode)
		{
			DeferredRenderer.DebugDraw();
		}
		Terminal.Draw();
		// The timelapse manager updates only while the exterior world has loaded chunks.
		if (ExteriorWorldHandler.World is { LoadedChunks.Count: > 0 })
		{
            GameTimelapseManager.Update();
        }
		// Uses Globals.GameTime, which is the scaled time Update stored.
		ImGuiLayout(Globals.GameTime);

		if (!Globals.CreatorMode)
        {
            return true;
		}

		return false;
    }

    /// <summary>
    /// Installs the update and draw callbacks that replace world updating and world-mode UI until
    /// Unpause. A second call replaces the first one's callbacks.
    /// </summary>
    public void PauseAndTakeControl(Action<GameTime> updateAction, Action<GameTime, SpriteBatch> drawAction)
	{
		_paused = true;
		_pausedUpdateAction = updateAction;
		_pausedDrawAction = drawAction;
	}

	public void Unpause()
	{
		_paused = false;
		_pausedUpdateAction = null;
		_pausedDrawAction = null;
	}

	/// <summary>
	/// An id already registered in this frame keeps its first delegate, and later calls with that
	/// id are ignored until Update clears the table.
	/// </summary>
	public void AddImGuiHook(string id, ImGuiDelegate @delegate)
	{
		if (!_imGuiConnections.ContainsKey(id))
		{
			_imGuiConnections.Add(id, new ImGuiConnection(@delegate));
		}
	}

	/// <summary>
	/// Runs every registered hook between BeforeLayout and AfterLayout, whether or not ImGui is
	/// enabled. Only the built-in windows depend on ImGuiEnabled.
	/// </summary>
	private void ImGuiLayout(GameTime gameTime)
	{
		Globals.ImGuiRenderer.BeforeLayout(gameTime, IsActive);
		foreach (KeyValuePair<string, ImGuiConnection> connection in _imGuiConnections)
		{
			connection.Value.Delegate();
		}
		if (Globals.ImGuiEnabled)
		{
			ImGuiWindowControl.CreateWindows();
		}
		Globals.ImGuiRenderer.AfterLayout();
	}

	/// <summary>
	/// Saves the last window position captured in Update before the base exit handling runs.
	/// </summary>
	public override void OnExiting(object sender, EventArgs args)
	{
		GameUserSettings.WindowAutoSettings.WindowPosition = _lastWindowPos;
		GameUserSettings.SaveAutoSettings();
		base.OnExiting(sender, args);
	}
	
	/// <summary>
	/// Creates the terminal with its own sprite batch and registers the commands. Each handler gets
	/// the split input with the command word at index 0 and its arguments from index 1, so Length 1
	/// means no arguments. The optional last delegate supplies completion keys. Handlers that index
	/// an argument without checking Length expect it to be given.
	/// </summary>
	private void AddTerminalCommands()
	{
		var terminalBatch = new SpriteBatch(GraphicsDevice);
		GameTerminalOptions terminalOptions = new GameTerminalOptions()
		{
			ToggleKey = Keys.OemPipe,
			FontBase = PixelSpriteFont.Courier,
			FontColor = Color.LawnGreen,
			Prompt = "$ ",
			PromptColor = Color.WhiteSmoke,
			CursorColor = Color.OrangeRed,
			BackgroundColor = new Color(Color.Black, 150),
			PastCommandOutputColor = Color.Aqua,
			BufferColor = Color.Gold,
			SuggestionColor = Color.GreenYellow,
			RowCount = 6
		};

		Terminal = new GameTerminal(this, terminalBatch, terminalOptions);

		Terminal.AddCommand("load", Terminal_LoadScript);
		
        Terminal.AddCommand("item", delegate(string[] parameters)
		{
			if (ConnectService.State.Step != ConnectionStep.Playing)
			{
				return "Not connected to server.";
			}
			if (!GameState.Config.CheatsEnabled)
			{
				return "Cheats are not enabled.";
			}
			
			string itemId = parameters[1];
			// The third token is a count when it parses to something other than 1. Otherwise it
			// becomes an item seed, e.g. "item sword 5" adds 5 items while "item sword abc" adds 1
			// item with seed "abc".
			int count = ((parameters.Length <= 2) ? 1 : ParseHelper.ParseInt(parameters[2], 1));
			string seed = null;
			if (parameters.Length > 2 && count == 1)
			{
				seed = parameters[2];
			}
			ItemData itemData = ItemDataBase.GetItemDataOrNull(itemId);
			if (itemData == null)
			{
				return "Item id not found.";
			}
			SimpleInventoryManager.AddItemCheat(itemId, count, seed);
			return "Added " + count + " " + itemData.Name.GetTranslation();
		}, delegate(int part)
		{
			// Completion lists item ids for argument 1 and aura ids for any other position.
			return (part != 1) ? (ItemAuraDataBase.AuraDataMap.Keys) : (ItemDataBase.DataMap.Keys);
		});
		
		Terminal.AddCommand("spawn", Terminal_EntitySpawn, () => DoodadDatabaseManager.Names.Keys);
		
		Terminal.AddCommand("line_spawn", Terminal_EntityLineSpawn, () => DoodadDatabaseManager.Names.Keys);
		
		Terminal.AddCommand("mass_spawn", Terminal_EntityMassSpawn, () => DoodadDatabaseManager.Names.Keys);
        
        Terminal.AddCommand("dynamic-spawn", delegate(string[] parameters)
		{
			string doodadName = parameters[1];
			// A trailing "instant-aggro" token sets the flag and is left out of the name. The
			// remaining tokens are joined with spaces, e.g. "Big Wolf instant-aggro" gives "Big
			// Wolf" and true.
			bool instantAggro = parameters.Length > 2 && parameters[parameters.Length - 1] == "instant-aggro";
			for (int j = 2; j < parameters.Length - (instantAggro ? 1 : 0); j++)
			{
				doodadName = doodadName + " " + parameters[j];
			}
			Guid guid;
			// The name is first tried as a Guid, then looked up among doodad names.
			if (!Guid.TryParse(doodadName, out guid) && !DoodadDatabaseManager.Names.TryGetValue(doodadName, out guid))
			{
				return "Could not find a matching doodad or entity.";
			}
			NetworkManager.SendMessage("request-dynamic-spawn-entity", new RequestDynamicSpawnEntityMessage
			{
				EntityBaseId = guid,
				InstantAggro = instantAggro
			}, 2);
			return "Sent request to spawn entity with id '" + doodadName + "' to server. Instant Aggro: " + instantAggro;
		}, () => DoodadDatabaseManager.Names.Keys);

		Terminal.AddCommand("spawn_all_creatures", Terminal_SpawnAllCreatures);
        
        Terminal.AddCommand("construct", Terminal_ConstructionSpawn, () => ConstructionDataBase.DataMap.Keys);
		
		Terminal.AddCommand("speed", Terminal_PlayerSpeed);
		
		Terminal.AddCommand("reloadsprites", delegate
		{
			DorleZa.Shared.Content.ReloadAllSpriteSheets();
			return "Reloaded sprites.";
		});
        
        Terminal.AddCommand("unlearn_all_favours", delegate
		{
			FavourManager.UnlearnAllFavours();
			return "Removed all favours for you.";
		});
        
        Terminal.AddCommand("reloadparticles", delegate
		{
			// Each particle table is cleared before its setup runs again, so the reload does not
			// meet existing keys.
			ParticleDataBase.ParticleDataMap.Clear();
			ClientDataSetup.ParticleSetup();
			ParticleEmitterDataBase.ParticleEmitterDataMap.Clear();
			ParticleEmitterDataBase.LoadParticleEmitters();
			return "Reloaded particles.";
		});
        
        Terminal.AddCommand("reloaddata", delegate
		{
			ExteriorWorldHandler.Tiler.RuleSet.Reload();
			return "Reloaded auto tile rules.";
		});
		
		Terminal.AddCommand("noclip", Terminal_Noclip);
		
		Terminal.AddCommand("float", Terminal_Float);
		
		Terminal.AddCommand("tp", Terminal_Teleport);
		
		Terminal.AddCommand("debug3d", delegate
		{
			DeferredRenderer.DebugMode = !DeferredRenderer.DebugMode;
			return "Graphics debug mode " + (DeferredRenderer.DebugMode ? "on" : "off");
		});
        
        Terminal.AddCommand("debugtiles", delegate
		{
			Globals.TileDebug = !Globals.TileDebug;
			return "Tiles debug mode " + (Globals.TileDebug ? "on" : "off");
		});
        
        Terminal.AddCommand("debugcrops", delegate
		{
			Globals.CropDebug = !Globals.CropDebug;
			return "Crops debug mode " + (Globals.CropDebug ? "on" : "off");
		});
		
		Terminal.AddCommand("debuggeneral", delegate
		{
			Globals.Debug = !Globals.Debug;
			return "General debug mode " + (Globals.Debug ? "on" : "off");
		});
		
		Terminal.AddCommand("debugspeed", delegate
		{
			Globals.MovementSpeedDebug = !Globals.MovementSpeedDebug;
			return "Movement speed debug mode " + (Globals.MovementSpeedDebug ? "on" : "off");
		});
        
        Terminal.AddCommand("debugchunks", delegate
		{
			ExteriorWorldHandler.Debug = !ExteriorWorldHandler.Debug;
			return "Chunks debug mode " + (ExteriorWorldHandler.Debug ? "on" : "off");
		});
		
		Terminal.AddCommand("tae", delegate(string[] parameters)
		{
			int timer = int.Parse(parameters[1]);
			TimeAnalyzer.Enable(timer);
			return "Enabled time analyzer " + timer + ".";
		});
		
		Terminal.AddCommand("tad", delegate(string[] parameters)
		{
			int timer = int.Parse(parameters[1]);
			TimeAnalyzer.Disable(timer);
			return "Disabled time analyzer " + timer + ".";
		});
		
		Terminal.AddCommand("taa", delegate(string[] parameters)
		{
			int timer = int.Parse(parameters[1]);
			TimeAnalyzer.Analyze(timer);
			return "Analyzing time analyzer " + timer + ".";
		});
		
		Terminal.AddCommand("tac", delegate(string[] parameters)
		{
			int timer = int.Parse(parameters[1]);
			TimeAnalyzer.Clear(timer);
			return "Clearing logs for time analyzer " + timer + ".";
		});
		
		Terminal.AddCommand("mode", Terminal_Modes);
		
		Terminal.AddCommand("ui", delegate
		{
			Globals.GameProperties.EnableGameUi = !Globals.GameProperties.EnableGameUi;
			return "Toggled UI";
		});
		
		Terminal.AddCommand("imgui", delegate
		{
			Globals.ImGuiEnabled = !Globals.ImGuiEnabled;
			// bool.GetHashCode returns 1 for true and 0 for false, so this switch picks "enabled"
			// only when true.
			return "ImGui " + (Globals.ImGuiEnabled.GetHashCode() switch
			{
				1 => "enabled", 
				_ => "disabled", 
			});
		});
		
		Terminal.AddCommand("grid", delegate
		{
			Globals.GameProperties.DrawTileGrid = !Globals.GameProperties.DrawTileGrid;
			return "Grid " + (Globals.GameProperties.DrawTileGrid.GetHashCode() switch
			{
				1 => "enabled", 
				_ => "disabled", 
			});
		});
		
		Terminal.AddCommand("beat", Terminal_Beat);

		Terminal.AddCommand("playerstate", Terminal_PlayerState);
		
		Terminal.AddCommand("renderscale", delegate(string[] parameters)
		{
			int renderScale = ParseHelper.ParseInt(parameters[1], 1);
			// Values below 1, and unparsable input through the default of 1, are clamped to 1. The
			// deferred renderer is then set up again for the new scale.
			renderScale = Math.Max(1, renderScale);
			Globals.RenderScale = renderScale;
			DeferredRenderer.Setup(GraphicsDevice);
			return "Set renderscale to " + renderScale + ".";
		});
		
		Terminal.AddCommand("uiscale", delegate(string[] parameters)
		{
			int interfaceScale = ParseHelper.ParseInt(parameters[1], 1);
			interfaceScale = Math.Max(1, interfaceScale);
			Globals.InterfaceScale = interfaceScale;
			return "Set ui scale to " + interfaceScale + ".";
		});
		
		Terminal.AddCommand("fontscale", delegate(string[] parameters)
		{
			float fontScale = ParseHelper.ParseFloat(parameters[1], 1f);
			fontScale = MathF.Max(1f, fontScale);
			return "Set font scale to " + fontScale + ".";
		});
		
		Terminal.AddCommand("hitboxes", delegate
		{
			Globals.GameProperties.ShowHitBoxes = !Globals.GameProperties.ShowHitBoxes;
			return "Hitbox rendering " + (Globals.GameProperties.ShowHitBoxes ? "on" : "off");
		});
        
        Terminal.AddCommand("firstperson", delegate(string[] parameters)
		{
			// Toggles the renderer mode between 0 and 1, with debug mode on only in mode 1.
			DeferredRenderer.Mode = ((DeferredRenderer.Mode == 1) ? 0 : 1);
			DeferredRenderer.DebugMode = DeferredRenderer.Mode == 1;
			Vector3 cameraStart = Globals.Game.Player.Position.ToXzy() + new Vector3(0f, 64f, 0f);
			// The camera is moved to 64 units above the player when it was never set (still the
			// zero vector), on "reset", or when it is 1024 or more units away from that start
			// point.
			if (DeferredRenderer.FpsCameraPos == default(Vector3) || (parameters.Length > 1 && parameters[1] == "reset") || Vector3.Distance(DeferredRenderer.FpsCameraPos, cameraStart) >= 1024f)
			{
				DeferredRenderer.FpsCameraPos = cameraStart;
			}
			return "First person and graphics debug mode " + (DeferredRenderer.DebugMode ? "on" : "off");
		});
		
		Terminal.AddCommand("jump", Terminal_Jump);

		Terminal.AddCommand("chat", delegate(string[] parameters)
		{
			// Joins every argument after the command with single spaces into one message.
			string message = string.Join(" ", parameters[1..]);
			ChatLogManager.SendPlayerChatMessage(message, ChatMessageType.Normal);
			return "Sent message '" + message + "'";
		});
		
		Terminal.AddCommand("name", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "That is not a name";
			}
			string displayName = string.Join(" ", parameters[1..]);
			PlayerService.SendSetDisplayName(displayName);
			return "Set name to '" + displayName + "'";
		});
		
		Terminal.AddCommand("gametimescale", delegate(string[] parameters)
		{
			// With no argument, or an unparsable one, the local TimeScale goes back to 1.
			float timeScale = ((parameters.Length == 1) ? 1f : ParseHelper.ParseFloat(parameters[1], 1f));
			Globals.Game.TimeScale = timeScale;
			return "Set global time scale to " + timeScale;
		});
		
		Terminal.AddCommand("timescale", delegate(string[] parameters)
		{
			int defaultMultiplier = 1;
			float multiplier = ((parameters.Length == 1) ? (defaultMultiplier) : ParseHelper.ParseFloat(parameters[1], defaultMultiplier));
			GameState.Config.DayNightCycleSpeedMultiplier = multiplier;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			// Seconds per in-game day are 24 hours divided by the server time scale times the
			// multiplier, e.g. a combined factor of 48 gives 86400 / 48 = 1800 seconds. A
			// multiplier of 0 is reported as "forever" rather than divided.
			string secondsPerDay = ((multiplier == 0f) ? "forever" : (TimeSpan.FromHours(24.0) / (TimeServerSystem.TimeScale * multiplier)).TotalSeconds.ToString("F2"));
			return "Set day night cycle time scale to " + multiplier + " (1 in game day per " + secondsPerDay + " seconds)";
		});
		
		Terminal.AddCommand("cheat_crop_growth_scale", delegate(string[] parameters)
		{
			int defaultMultiplier = 1;
			float multiplier = ((parameters.Length == 1) ? (defaultMultiplier) : ParseHelper.ParseFloat(parameters[1], defaultMultiplier));
			GameState.Config.CropGrowthSpeedMultiplier = multiplier;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			return "Set crop growth time scale to " + multiplier;
		});
        
        Terminal.AddCommand("cheat_job_speed_scale", delegate(string[] parameters)
		{
			int defaultMultiplier = 1;
			float multiplier = ((parameters.Length == 1) ? (defaultMultiplier) : ParseHelper.ParseFloat(parameters[1], defaultMultiplier));
			GameState.Config.JobTickSpeedMultiplier = multiplier;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			return "Set job tick speed scale to " + multiplier;
		});
        
        Terminal.AddCommand("cheat_job_progress_scale", delegate(string[] parameters)
		{
			int defaultMultiplier = 1;
			float multiplier = ((parameters.Length == 1) ? (defaultMultiplier) : ParseHelper.ParseFloat(parameters[1], defaultMultiplier));
			GameState.Config.JobProgressMultiplier = multiplier;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			return "Set job progress scale to " + multiplier;
		});
        
        Terminal.AddCommand("cheat_spawnrate_scale", delegate(string[] parameters)
		{
			int defaultMultiplier = 1;
			float multiplier = ((parameters.Length == 1) ? (defaultMultiplier) : ParseHelper.ParseFloat(parameters[1], defaultMultiplier));
			GameState.Config.EntitySpawnRateMultiplier = multiplier;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			return "Set dynamic entity spawn rate scale to " + multiplier;
		});
        
        Terminal.AddCommand("cheat_disable_construction_materials", delegate
		{
			// Flips the flag and sends the whole config to the server. The reply reads "off" when
			// requirements are disabled.
			GameState.Config.DisableConstructionMaterialRequirements = !GameState.Config.DisableConstructionMaterialRequirements;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			return "Set requiring construction materials to " + (GameState.Config.DisableConstructionMaterialRequirements ? "off" : "on") + ".";
		});
		
		Terminal.AddCommand("detach", delegate
		{
			DetachEntityMessage message = new DetachEntityMessage
			{
				CarrierEntityId = GameState.LocalPlayer.EntityId
			};
			EntityService.SendDetach(message);
			// The server is asked to detach, and the local player is detached at once without
			// waiting for a reply.
			EntityManager.Detach(Globals.Game.Player, null, false);
			return "Asked server to detach held entity";
		});
        
        Terminal.AddCommand("cheat_spawn_wave", delegate
		{
			NetworkManager.SendMessage("cheat-spawn-entities-wave", 0, 2);
			return "Asked server to spawn a wave of enemies";
		});
		
		Terminal.AddCommand("nextday", delegate
		{
			DateTime time = GameState.Time;
			// Jumps to 06:00 on the next calendar day, e.g. day 3 at 14:00 becomes day 4 at 06:00,
			// a 16-hour skip. The reported day is the new time's days since DateTime's zero value.
			DateTime dateTime = new DateTime(time.Year, time.Month, time.Day, 6, 0, 0) + TimeSpan.FromDays(1.0);
			TimeService.SendTime(new TimeMessage
			{
				Time = dateTime
			});
			return "Asked server to skip " + (dateTime - time).TotalHours + " hours forward to day " + (dateTime - default(DateTime)).TotalDays;
		});
        
        Terminal.AddCommand("hour", delegate(string[] parameters)
		{
			double parsedHour = ((parameters.Length == 1) ? 0.0 : ParseHelper.ParseDouble(parameters[1], 0.0));
			DateTime time = GameState.Time;
			// Sets the time of the current day from midnight, e.g. 13.5 gives 13:30. It is sent to
			// the server and also applied locally, and no argument means midnight.
			DateTime dateTime = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0) + TimeSpan.FromHours(parsedHour);
			TimeService.SendTime(new TimeMessage
			{
				Time = dateTime
			});
			TimeController.SetTime(dateTime);
			return "Asked server to set time to " + dateTime;
		});
        
        Terminal.AddCommand("resettime", delegate
		{
			DateTime dateTime = new DateTime(1, 1, 1, 0, 0, 0);
			TimeService.SendTime(new TimeMessage
			{
				Time = dateTime
			});
			return "Asked server to set time to " + dateTime;
		});

        Terminal.AddCommand("instantactions", delegate
		{
			if (!GameState.Config.CheatsEnabled)
			{
				return "Cheats disabled on this world";
			}
			Cheats.InstantActions = !Cheats.InstantActions;
			return "Instant actions " + (Cheats.InstantActions ? "on" : "off");
		});
        
        Terminal.AddCommand("health", delegate(string[] parameters)
		{
			if (Globals.Game.Player.Removed)
			{
				return "Can not set health while player is dead";
			}
			// With no argument, or an unparsable one, health is restored to the player's maximum.
			float health = ((parameters.Length == 1) ? Globals.Game.Player.MaxHealth : ParseHelper.ParseFloat(parameters[1], Globals.Game.Player.MaxHealth));
			Globals.Game.Player.Health = health;
			return "Set player health to " + health;
		});
        
        Terminal.AddCommand("networkstats", delegate
		{
			// The first call turns on stats for both the client and the server instance and
			// returns. Later calls print the client's collected stats.
			if (!NetworkManager.LogNetworkStats)
			{
				NetworkManager.EnableNetworkStats();
				BaseServer.Instance.EnableNetworkStats();
				return "Turned on network stats logging. Repeat the command to print stats.";
			}
			return NetworkManager.GetNetworkStatsText(new StringBuilder());
		});
        
        Terminal.AddCommand("zoom", delegate(string[] parameters)
		{
			float zoom = ((parameters.Length != 1) ? ParseHelper.ParseFloat(parameters[1], 1f) : 1f);
			// A zoom of 0 is turned into 1. Both scales get the value, and the render targets and
			// view area are rebuilt for it.
			if (zoom == 0f)
			{
				zoom = 1f;
			}
			Globals.CameraScale = zoom;
			Globals.ZoomScale = zoom;
			DoScreensizeStuff();
			PlayerManager.UpdatePlayerViewArea(true);
			return "Set camera scale to " + zoom;
		});
        
        Terminal.AddCommand("freecam", delegate
		{
			if (FreeCameraModeManager.Instance.Active)
			{
				Globals.Game.SetModeManager(StandardModeManager.Instance);
			}
			else
			{
				Globals.Game.SetModeManager(FreeCameraModeManager.Instance);
			}
			// Reads Active after the switch, so the message shows the new state that
			// SetModeManager set.
			return "Free camera " + (FreeCameraModeManager.Instance.Active.GetHashCode() switch
			{
				1 => "enabled", 
				_ => "disabled", 
			});
		});
        
        Terminal.AddCommand("questcheat", delegate(string[] parameters)
		{
			if (parameters.Length == 1)
			{
				return "Invalid quest id";
			}
			string questId = parameters[1];
			if (QuestsDataBase.GetQuestOrNull(questId) == null)
			{
				return "Invalid quest id";
			}
			QuestsService.SendCheatFinishQuest(new FinishQuestMessage
			{
				QuestId = questId,
				Type = QuestType.Cheat
			});
			return "Cheat completed quest " + questId;
		}, () => QuestsDataBase.DataMap.Keys);
        
        Terminal.AddCommand("test", delegate
		{
			// Lists doodads whose first entity has collision and a non-zero bounding-box offset,
			// each as the name followed by the offset.
			return string.Join(", ", DoodadDatabaseManager.EntitySystems.Where(((KeyValuePair<Guid, EntitySystem> system) => system.Value.Mask[0].HasFlags(Component.Collision) && system.Value.CollisionComponent[0].Shape.BoundingBox.Offset != Vector2.Zero)).Select(delegate(KeyValuePair<Guid, EntitySystem> system)
			{
				string name = system.Value.General[0].Name;
				Vector2 offset = system.Value.CollisionComponent[0].Shape.BoundingBox.Offset;
				return name + offset.ToString();
			}));
		});
		
		Terminal.AddCommand("framestepper", delegate
		{
			Globals.FrameStepper.Toggle();
			return "Frame stepper " + (Globals.FrameStepper.Enabled.GetHashCode() switch
			{
				1 => "enabled", 
				_ => "disabled", 
			});
		});
        
        Terminal.AddCommand("framestepper_stepframes", delegate(string[] parameters)
		{
			// Turns the stepper on and queues the frame count, 1 by default or on unparsable
			// input.
			Globals.FrameStepper.Enable();
			int frames = 1;
			if (parameters.Length > 1)
			{
				frames = ParseHelper.ParseInt(parameters[1], 1);
			}
			Globals.FrameStepper.FramesToRun = frames;
			return "Stepping " + frames + " frames forward";
		});
        
        Terminal.AddCommand("framestepper_stepcount", delegate(string[] parameters)
		{
			int skipCount = 1;
			if (parameters.Length > 1)
			{
				skipCount = ParseHelper.ParseInt(parameters[1], 1);
			}
			Globals.FrameStepper.CustomSkipCount = skipCount;
			return "Custom frame step (F10) count set to " + skipCount;
		});
        
        Terminal.AddCommand("toggle_spawn_system", delegate
		{
			GameState.Config.DisableSpawnSystem = !GameState.Config.DisableSpawnSystem;
			GameStateService.Send_UpdateGameConfig(GameState.Config);
			// Reports "disabled" when the flag is true, since the flag disables the system.
			return "Spawn system " + (GameState.Config.DisableSpawnSystem.GetHashCode() switch
			{
				1 => "disabled", 
				_ => "enabled", 
			});
		});

        Terminal.AddCommand("weather", delegate(string[] parameters)
		{
			// Without an argument the "normal" weather is requested. The server is asked to clear
			// other weather at the player's position.
			string weatherId = "normal";
			if (parameters.Length > 1)
			{
				weatherId = parameters[1];
			}
			if (!ClientWeatherDatabase.Data.ContainsKey(weatherId))
			{
				return "Could not find weather " + weatherId;
			}
			WeatherService.SendCheatWeather(new CheatWeatherMessage
			{
				Position = Globals.Game.Player.Position.ToVector2(),
				WeatherId = weatherId,
				ClearOtherWeather = true
			});
			return "Requested server to set weather to " + weatherId;
		}, () => ClientWeatherDatabase.Data.Keys);
        
        Terminal.AddCommand("marcopolo", delegate
		{
			// Reads the server's tile and height arrays directly, so it works only with a locally
			// started server. It copies them into client state, refreshes the whole world map and
			// marks every known dungeon and boss location discovered.
			if (LocalHostServerManager.StartedServer)
			{
				int worldTilesWidth = GameState.WorldTiles.GetLength(0);
				int worldTilesHeight = GameState.WorldTiles.GetLength(1);
				for (int i = 0; i < worldTilesWidth; i++)
				{
					for (int j = 0; j < worldTilesHeight; j++)
					{
						GameState.WorldTiles[i, j] = ServerGameState.WorldTiles[i, j];
						GameState.TileHeights[i, j] = ServerRunState.TileHeights[i, j];
					}
				}
				ExteriorWorldHandler.WorldMap?.UpdateWholeRectangle(0, 0, GameState.WorldTiles.GetLength(0), GameState.WorldTiles.GetLength(1));
				{
					foreach (DungeonLocationModel dungeonLocation in GameState.DungeonLocations.Values)
					{
						dungeonLocation.State = DungeonState.Discovered;
					}
					foreach (BossLocationModel bossLocation in GameState.BossLocations.Values)
					{
						bossLocation.LocationState = BossLocationState.Discovered;
					}
					return "Mapped the world";
				}
			}
			return "Can only map the world while local hosting";
		});

        Terminal.AddCommand("load_in_world_file", delegate(string[] parameters)
        {
	        if (parameters.Length < 2)
	        {
		        return "No map name";
	        }
	        // The map is inserted on the server thread at the player's tile, and the client
	        // exterior is then reloaded on the client.
	        if (!LocalHostServerManager.StartedServer)
	        {
		        return "Can only spawn a map into the world while local hosting";
	        }
	        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior)
	        {
		        return "Need to be outside to spawn map";
	        }
	        string mapName = parameters[1];
	        if (ServerWorldDataManager.GetWorldDataOrNull(mapName) == null)
	        {
		        return "Could not find map name '" + mapName + "'";
	        }
	        DebugTool.RunOnServer(delegate
	        {
		        Vector2 tilePosition = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
		        PointOfInterestInserter.LoadInWorldAt(mapName, tilePosition.ToPoint());
		        DebugTool.RunOnClient(ExteriorWorldHandler.Reload);
	        });
	        return "Spawning poi " + mapName;
        }, () => ServerWorldDataManager.WorldData.Keys);
        
        Terminal.AddCommand("poi", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No poi id";
			}
			if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior)
			{
				return "Need to be outside to spawn poi";
			}
			string poiDataId = parameters[1];
			if (!PoiDataBase.TryGetPoiData(poiDataId, out var poiData))
			{
				return "Could not find poi data for id '" + poiDataId + "'";
			}
			// Remote servers get a cheat request. A local server spawns the poi directly inside a
			// 20-tile inflated rectangle around the player's tile, then reloads the client
			// exterior.
			Vector2 tilePos = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
			if (!LocalHostServerManager.StartedServer)
			{
				WorldService.SpawnPoiCheat(new RectangleF(tilePos).InflateReturn(20f, 20f), poiDataId, 0);
			}
			else
			{
				DebugTool.RunOnServer(delegate
				{
					PoiServerManager.SpawnPoi(poiData, new RectangleF(tilePos).InflateReturn(20f, 20f), 0f, Globals.ParticleRandom);
					DebugTool.RunOnClient(ExteriorWorldHandler.Reload);
				});
			}
			return "Spawning poi " + poiDataId;
		}, () => PoiDataBase.Data.Keys);
		
		// Without an argument, enters the first exterior whose tree query matches the player
		// position. With one, enters the building with that Guid. Completion lists building ids
		// from the server game state as strings.
		Terminal.AddCommand("enter", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior)
				{
					return "Need to be outside to enter a building exterior";
				}
				ExteriorWorld exteriorWorld = ExteriorWorldHandler.ExteriorWorldsTree.QueryFast(Globals.Game.Player.Position2).FirstOrDefault();
				if (exteriorWorld == null)
				{
					return "Not inside any exterior";
				}
				WorldManager.EnterBuilding(exteriorWorld.WorldId);
				return "Trying to enter exterior " + exteriorWorld.WorldData.SharedWorld.Name + " (" + exteriorWorld.WorldId + ")";
			}
			Guid buildingId = ParseHelper.ParseGuid(parameters[1]);
			if (!GameState.Buildings.TryGetValue(buildingId, out var building))
			{
				return "Could not find building id '" + buildingId + "'";
			}
			WorldManager.EnterBuilding(building);
			return $"Entering building {buildingId}";
		}, () => ObteRa.ServerGameState.Buildings.Keys.Select((Guid key) => key.ToString()).ToList());
		
		Terminal.AddCommand("exit", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				// A dungeon is checked first, so leaving one works without the interior-mode check
				// that building exits need.
				if (GameState.CurrentWorld.Interior == WorldModel.InteriorType.Dungeon)
				{
					WorldManager.ExitDungeon();
					return "Trying to exit dungeon";
				}
				if (WorldHandler.Mode != WorldHandler.WorldMode.Interior)
				{
					return "Need to be inside a building to exit";
				}
				Guid? buildingID = GameState.CurrentWorld.BuildingId;
				WorldManager.ExitBuilding(buildingID);
				return $"Trying to exit building {buildingID}";
			}
			Guid buildingId = ParseHelper.ParseGuid(parameters[1]);
			if (!GameState.Buildings.ContainsKey(buildingId))
			{
				return "Could not find building id '" + buildingId + "'";
			}
			WorldManager.ExitBuilding(buildingId);
			return $"Exiting building {buildingId}";
		});
		
		Terminal.AddCommand("boss", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No boss id";
			}
			string bossId = parameters[1];
			if (BossDataBase.GetBossOrNull(bossId) == null)
			{
				return "Could not find boss with id '" + bossId + "'";
			}
			BossService.Send_SpawnBossCheat(bossId, Globals.Game.Player.Position);
			return "Spawning boss " + bossId;
		}, () => BossDataBase.DataMap.Keys);
		
		Terminal.AddCommand("challenge_dungeon", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No dungeon id";
			}
			string dungeonId = parameters[1];
			if (!ChallengeDungeonDataBase.TryGetData(dungeonId, out var challengeDungeonData))
			{
				return "Could not find dungeon with id '" + dungeonId + "'";
			}
			if (!ChallengeDungeonConfigDataBase.TryGetConfigData(challengeDungeonData.ChallengeDungeonConfig, out var config))
			{
				return "Could not find Challenge Dungeon Config: " + challengeDungeonData.ChallengeDungeonConfig;
			}
			if (!DungeonRoomDataBase.TryGetDungeonRoomData(config.EntranceRoomDataId, out var dungeonRoomData))
			{
				return "Could not find Entrance Room ID: " + config.EntranceRoomDataId;
			}
			// The room's exterior map, or the fallback map, sets the offset: minus half its width
			// and minus its full height in pixels. For example, 20x10 tiles at tile size 16 gives
			// (-160, -160).
			ExteriorWorldData exteriorWorldData = ExteriorWorldData.LoadExteriorWorldData(dungeonRoomData.ExteriorWorldMapId ?? "maps/poi/forest/td_forest_cliff_cave");
			Vector3 offset = new Vector3((float)(-exteriorWorldData.Size.X) * SharedGlobals.TileSize * 0.5f, -exteriorWorldData.Size.Y * SharedGlobals.TileSize, 0f);
			Vector3 spawnPoint = Globals.Game.Player.Position + offset;
			DungeonService.Send_SpawnDungeonCheat(dungeonId, spawnPoint);
			return "Spawning dungeon " + dungeonId;
		}, () => ChallengeDungeonDataBase.DataMap.Keys);
		
		Terminal.AddCommand("dungeon", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No dungeon id";
			}
			string dungeonRoomId = parameters[1];
			if (!DungeonRoomDataBase.TryGetDungeonRoomData(dungeonRoomId, out var dungeonRoomData))
			{
				return "Could not find dungeon with id '" + dungeonRoomId + "'";
			}
			ExteriorWorldData exteriorWorldData = ExteriorWorldData.LoadExteriorWorldData(dungeonRoomData.ExteriorWorldMapId ?? "maps/poi/forest/td_forest_cliff_cave");
			Vector3 offset = new Vector3((float)(-exteriorWorldData.Size.X) * SharedGlobals.TileSize * 0.5f, -exteriorWorldData.Size.Y * SharedGlobals.TileSize, 0f);
			Vector3 spawnPoint = Globals.Game.Player.Position + offset;
			DungeonService.Send_SpawnDungeonCheat(dungeonRoomId, spawnPoint);
			// Completion offers only rooms whose orientation is Dummy.
			return "Spawning dungeon room " + dungeonRoomId;
		}, () => (from d in DungeonRoomDataBase.DataMap
			where d.Value.Orientation == DungeonRoomDataModel.RoomOrientation.Dummy
			select d.Key).ToArray());
		
		Terminal.AddCommand("aura", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No aura id";
			}
			string auraId = parameters[1];
			if (!AuraDataBase.AuraDataMap.ContainsKey(auraId))
			{
				return "Could not find aura with id '" + auraId + "'";
			}
			AuraManager.TryApplyAuraToEntity(auraId, Globals.Game.Player, null, null);
			return "Applying aura " + auraId;
		}, () => AuraDataBase.AuraDataMap.Keys.ToArray());
		
		Terminal.AddCommand("lagsmoothmode", delegate(string[] parameters)
		{
			// Defaults to lag smooth mode 3 when no argument is given or it does not parse.
			int lagSmoothMode = ((parameters.Length == 1) ? 3 : ParseHelper.ParseInt(parameters[1], 3));
			Globals.LagSmoothMode = lagSmoothMode;
			return "Set lag smooth mode to " + lagSmoothMode;
		});
		
		Terminal.AddCommand("save_game", delegate
		{
			if (!LocalHostServerManager.StartedServer)
			{
				return "Can not save the game on a remote server";
			}
			if (string.IsNullOrWhiteSpace(ServerGlobals.SaveGamePath))
			{
				return "Invalid save path '" + ServerGlobals.SaveGamePath + "'";
			}
			// Forces a save to the server's save path without a backup, and only while hosting
			// locally with a non-blank path.
			GameSaveManager.QueueSave(ServerGlobals.SaveGamePath, forceSave: true, attemptBackup: false);
			return "Requested server to save the game to " + ServerGlobals.SaveGamePath;
		});
        
        Terminal.AddCommand("save_character", delegate
		{
			PlayerCharacterModel character = GameState.LocalPlayer.Character.Character;
			PlayerCharacterSaveModel characterSave = ConnectService.State.Character;
			// Saves the local character using the file name, backup flag and play time from the
			// save it was loaded from.
			CharacterSaveManager.SaveCharacter(character, characterSave.SaveFileName, characterSave.LoadedFromBackup, characterSave.TimePlayedAtLoad);
			return "Saved character.";
		});
        
        Terminal.AddCommand("save_worldmap", delegate
		{
			WorldMapSaveManager.SaveWorldMap();
			return "Saved world map.";
		});
		
		Terminal.AddCommand("seed", delegate
		{
			int worldSeed = GameState.Config.WorldSeed;
			Clipboard.SetText(worldSeed.ToString());
			return "The world seed is " + worldSeed + ".";
		});
		
		Terminal.AddCommand("die", delegate(string[] parameters)
		{
			// Any argument is rejected, so the die request is sent with mode 0.
			if (parameters.Length > 1)
			{
				return "Use .health instead";
			}
			int mode = ((parameters.Length == 1) ? 0 : ParseHelper.ParseInt(parameters[1], 0));
			PlayerService.SendPlayerDieCheat((byte)mode);
			return "Asked server to die (mode " + mode + ").";
		});
		
		Terminal.AddCommand("cinematic", delegate
		{
			Globals.Game.SetModeManager(CinematicCameraModeManager.Instance);
			return "Entering the Cinematic Camera Mode Manager.";
		});
		
		Terminal.AddCommand("connection_address", delegate
		{
			// A remote client copies the address it connected to. A local host using the relay
			// copies the server listener id once the relay has one.
			if (!LocalHostServerManager.StartedServer)
			{
				string address = ConnectService.State.Address;
				Clipboard.SetText(address);
				return address + " (copied to clipboard)";
			}
			if (!ConnectService.State.Config.NetworkLib.UsingSteam)
			{
				return "Whatever your IP is? (idk)";
			}
			if (BaseServer.Instance.RiptideSteamServer?.HasServerListenerSteamId != true)
			{
				return "Waiting for steam relay connection";
			}
			string steamId = BaseServer.Instance.RiptideSteamServer.ServerListenerSteamId.ToString();
			Clipboard.SetText(steamId);
			return steamId + " (copied to clipboard)";
		});
		
		Terminal.AddCommand("citizen_add_generic", delegate(string[] parameters)
		{
			if (parameters.Length != 1)
			{
				return "Command doesn't take any parameters";
			}
			CitizenService.Send_CheatAddGenericCitizen();
			return "Added 1 generic citizen";
		});
        
        Terminal.AddCommand("citizen_kill_all", delegate(string[] parameters)
		{
			if (parameters.Length != 1)
			{
				return "Command doesn't take any parameters";
			}
			CitizenService.Send_CheatKillAllCitizens();
			return "Killing all citizens...";
		});
		
		Terminal.AddCommand("rewards_unlock_all", delegate(string[] parameters)
		{
			if (parameters.Length != 1)
			{
				return "Command doesn't take any parameters";
			}
			RewardService.Send_CheatUnlockAll();
			return "Unlocked all rewards";
		});
        
        Terminal.AddCommand("rewards_unlock_one", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No reward id";
			}
			string rewardId = parameters[1];
			if (!RewardDataBase.RewardsDataMap.ContainsKey(rewardId))
			{
				return "No reward with id '" + rewardId + "' was found";
			}
			RewardService.Send_CheatUnlockReward(rewardId);
			return "Asked server to unlock reward '" + rewardId + "'";
		}, () => RewardDataBase.RewardsDataMap.Keys);

		Terminal.AddCommand("raid_new", delegate(string[] parameters)
		{
			if (parameters.Length < 2)
			{
				return "No raid id";
			}
			string raidId = parameters[1];
			if (RaidDataBase.GetRaidOrNull(raidId) == null)
			{
				return "Could not find raid data with id '" + raidId + "'";
			}

			// Each raid command targets the first town whose tile bounds hold the player's tile
			// position. Outside every town nothing is sent.
			Vector2 playerTilePosition = Globals.Game.Player.Position2 / SharedGlobals.TileSize;

			foreach (ClientTownModel town in GameState.Towns.Values)
			{
				if (town.Model.TileBounds.Contains(playerTilePosition))
				{
					RaidsService.Send_CheatSpawnRaid(town.Model.Id, raidId);
					return "Sent request to spawn a raid with data id '" + raidId + "' targeting '" + town.Model.GetLocalizedName() + "'";
				}
			}
			return "You need to be in a town";
		}, () => RaidDataBase.DataMap.Keys);

        Terminal.AddCommand("raid_arrive", delegate
		{
			Vector2 playerTilePosition = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
			foreach (ClientTownModel town in GameState.Towns.Values)
			{
				if (town.Model.TileBounds.Contains(playerTilePosition))
				{
					RaidsService.Send_CheatArriveRaid(town.Model.Id);
					return "Sent request to make a raid targeting '" + town.Model.GetLocalizedName() + "' arrive";
				}
			}
			return "You need to be in a town";
		});

        Terminal.AddCommand("raid_beat", delegate
		{
			Vector2 playerTilePosition = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
			foreach (ClientTownModel town in GameState.Towns.Values)
			{
				if (town.Model.TileBounds.Contains(playerTilePosition))
				{
					RaidsService.Send_CheatBeatRaid(town.Model.Id);
					return "Sent request to beat a raid targeting '" + town.Model.GetLocalizedName() + "'";
				}
			}
			return "You need to be in a town";
		});
		
		Terminal.AddCommand("raid_fail", delegate
		{
			Vector2 playerTilePosition = Globals.Game.Player.Position2 / SharedGlobals.TileSize;
			foreach (ClientTownModel town in GameState.Towns.Values)
			{
				if (town.Model.TileBounds.Contains(playerTilePosition))
				{
					RaidsService.Send_CheatFailRaid(town.Model.Id);
					return "Sent request to fail a raid targeting '" + town.Model.GetLocalizedName() + "'";
				}
			}
			return "You need to be in a town";
		});
		
		// Places every base building that spawns something, in a row moving right by its width
		// plus 2 tiles. Above each, its upgrade chain is stacked: base at Height tiles up, then
		// upgrade i at Height*(i+2) + 4*(i+1) tiles. For Height 5 that is 5, 14 and 23 tiles.
		Terminal.AddCommand("buildings_construct_all", delegate
		{
			Vector2 position = Globals.Game.Player.Position2;
			Point tileSize = ExteriorWorldHandler.World.TileSize;
			foreach (ConstructionModel construction in ConstructionDataBase.DataMap.Values)
			{
				if (construction.Type == ConstructionType.Building && construction.UpgradeForId == null && construction.SpawnedId != null)
				{
					Rectangle tileBounds = construction.ConstructionSpaceInfo.GetMainArea.TileBounds;
					ConstructionsService.SendCreateConstructionCheat(construction.Id, position - new Vector2(0f, tileBounds.Height * tileSize.Y));
					string spawnedId = construction.SpawnedId;
					// Follows the chain through each step's first upgrade until a building has
					// none.
					for (int i = 0; ConstructionDataBase.GetUpgradesForBuilding(spawnedId).FirstOrDefault() is { } upgrade; i++)
					{
						spawnedId = upgrade.SpawnedId;
						ConstructionsService.SendCreateConstructionCheat(upgrade.Id, position - new Vector2(0f, (tileBounds.Height * (i + 2) + 4 * (i + 1)) * tileSize.Y));
					}
					position.X += (tileBounds.Width + 2) * tileSize.X;
				}
			}
			return "You got it, boss!";
		});
		
		Terminal.AddCommand("all_pois", delegate(string[] parameters)
        {
	        if (!LocalHostServerManager.StartedServer)
	        {
		        return "Can only spawn pois into the world while local hosting";
	        }
	        Point pos = (Globals.Game.Player.Position2 / SharedGlobals.TileSize).ToPoint();
	        int worldTilesWidth = ExteriorWorldHandler.World.WorldSize.X;
	        // An empty prefix matches every poi id, because StartsWith with an empty string is
	        // true. Flippable pois are spawned twice, once per orientation.
	        string prefix = ((parameters.Length == 2) ? parameters[1] : string.Empty);
	        DebugTool.RunOnServer(delegate
	        {
		        foreach (PoiData poiData in PoiDataBase.Data.Values)
		        {
			        if (poiData.Id.StartsWith(prefix))
			        {
				        if (!poiData.Flippable)
				        {
					        SpawnPoiAt(poiData, ref pos, worldTilesWidth);
				        }
				        else
				        {
					        SpawnPoiAt(poiData, ref pos, worldTilesWidth, overrideFlippable: false);
					        SpawnPoiAt(poiData, ref pos, worldTilesWidth, overrideFlippable: true);
				        }
			        }
		        }
		        DebugTool.RunOnClient(ExteriorWorldHandler.Reload);
	        });
	        return "You got it, boss!";
        });
        
        Terminal.AddCommand("furniture_add_all", delegate(string[] parameters)
        {
	        if (!GameState.Config.CheatsEnabled)
	        {
		        return "Make the furniture yourself!";
	        }
	        int amount = ((parameters.Length == 1) ? 1 : ParseHelper.ParseInt(parameters[1], 1));
	        foreach (string key in FurnitureDataBase.DataMap.Keys)
	        {
		        FurnitureGameStateController.ModifyFurnitureAmount(key, amount);
	        }
	        return "You got it, boss!";
        });
    }

    /// <summary>
    /// Lays pois out left to right in a band. When the next area would reach the world width, the
    /// cursor wraps to X 16 and moves down 40 tiles; after each spawn X advances by the area plus
    /// 3. For example, width 1000 with X 990 and area 20 wraps.
    /// </summary>
    private static void SpawnPoiAt(PoiData poiData, ref Point point, int worldTilesWidth, bool? overrideFlippable = null)
    {
	    int areaForSize = PoiServerManager.GetAreaForSize(poiData.Size);
	    if (point.X + areaForSize >= worldTilesWidth)
	    {
		    point.X = 16;
		    point.Y += 40;
	    }
	    Rectangle bounds = new Rectangle(point, new Point(areaForSize));

        PoiServerManager.SpawnPoi(poiData, (RectangleF)bounds, 0, Globals.ParticleRandom, overrideFlippable);
        point.X += areaForSize + 3;
    }

    /// <summary>
    /// Imports the named script and runs it as Lua in the terminal. Lua's result is returned as the
    /// command output.
    /// </summary>
    private object Terminal_LoadScript(string[] parameters)
    {
	    return Terminal.DoLua(ScriptImporter.ImportScript(parameters[1]));
    }

    /// <summary>
    /// Joins all arguments into a doodad name, resolved as a Guid or by name. When ClientActive is
    /// false the entity is created locally in the old interior world and initialised in order:
    /// EntityInitialize, WorldInitialize, WorldLoad. Otherwise one spawn request at the player's
    /// position, velocity and world goes to the server.
    /// </summary>
    private object Terminal_EntitySpawn(string[] parameters)
    {
        string doodadName = parameters[1];

        for (int i = 2; i < parameters.Length; i++)
		{
			doodadName += " " + parameters[i];
		}

        if (!Guid.TryParse(doodadName, out var doodadId) && !DoodadDatabaseManager.Names.TryGetValue(doodadName, out doodadId))
		{
			return "Could not find a matching doodad or entity.";
		}
		
		int direction = 0;

		if (!NetworkManager.ClientActive)
		{
			// A null result means the entity limit was reached.
			EntityWrapper entity = DoodadDatabaseManager.SpawnDoodad(doodadId, OldInteriorWorldHandler.MainWorld.EntitySystem, checkId: false);
            if (entity is null)
            {
                return "Entity limit reached!";
            }
			entity.Direction = direction;
			entity.Position = Player.Position;
			entity.Name += "_spawned";
			entity.Controller?.EntityInitialize();
			entity.Controller?.WorldInitialize();
			entity.Controller?.WorldLoad();
			return $"Spawned {entity}";
		}
		NetworkManager.SendMessage("request-spawn-entity", new RequestSpawnEntityMessage
		{
			Position = Player.Position,
			Direction = direction,
			Velocity = Player.Velocity,
			EntityBaseId = doodadId,
			WorldId = GameState.CurrentWorld.Id,
			Parameters = null
		}, 2);
		return "Sent request to spawn entity to server";
	}

    private object Terminal_EntityLineSpawn(string[] parameters)
	{
        string doodadName = parameters[1];

		for (int i = 2; i < parameters.Length; i++)
		{
			doodadName += " " + parameters[i];
		}

        if (!Guid.TryParse(doodadName, out var doodadId) && !DoodadDatabaseManager.Names.TryGetValue(doodadName, out doodadId))
		{
			return "Could not find a matching doodad or entity.";
		}

		// Line and mass spawns face the player's direction, whereas the single spawn uses 0.
		float direction = Player.Direction;

        // The only time in any game that I thought YAY ANGLES!!!

        if (!NetworkManager.ClientActive)
		{
			EntityWrapper entity = DoodadDatabaseManager.SpawnDoodad(doodadId, OldInteriorWorldHandler.MainWorld.EntitySystem, checkId: false);
			if (entity is null)
            {
                return "Entity limit reached!";
            }
			entity.Direction = direction;
			entity.Position = Player.Position;
			entity.Name += "_spawned";
			entity.Controller?.EntityInitialize();
			entity.Controller?.WorldInitialize();
			entity.Controller?.WorldLoad();
			return $"Spawned {entity}";
		}
		// Forty requests spaced 16 pixels apart on X, from 16 to 640 pixels right of the player.
		for (int j = 0; j < 40; j++)
		{
			NetworkManager.SendMessage("request-spawn-entity", new RequestSpawnEntityMessage
			{
				Position = Player.Position + new Vector3(j * 16 + 16, 0f, 0f),
				Direction = direction,
				Velocity = Player.Velocity,
				EntityBaseId = doodadId,
				WorldId = GameState.CurrentWorld.Id,
				Parameters = null
			}, 2);
		}
		return "Sent request to spawn line of entities to server";
	}

    private object Terminal_EntityMassSpawn(string[] parameters)
    {
        string doodadName = parameters[1];

        for (int i = 2; i < parameters.Length; i++)
        {
            doodadName += " " + parameters[i];
        }

        if (!Guid.TryParse(doodadName, out var doodadId) && !DoodadDatabaseManager.Names.TryGetValue(doodadName, out doodadId))
        {
            return "Could not find a matching doodad or entity.";
        }

        float direction = Player.Direction;

        // The only time in any game that I thought YAY ANGLES!!!

        if (!NetworkManager.ClientActive)
        {
            EntityWrapper entity = DoodadDatabaseManager.SpawnDoodad(doodadId, OldInteriorWorldHandler.MainWorld.EntitySystem, checkId: false);
            if (entity is null)
            {
                return "Entity limit reached!";
            }
            entity.Direction = direction;
            entity.Position = Player.Position;
            entity.Name += "_spawned";
            entity.Controller?.EntityInitialize();
            entity.Controller?.WorldInitialize();
            entity.Controller?.WorldLoad();
            return $"Spawned {entity}";
        }

        // 25 rows of 40 gives 1000 requests. Row i is shifted 6i pixels up on Y and 4i on Z.
        for (int i = 0; i < 25; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                NetworkManager.SendMessage("request-spawn-entity", new RequestSpawnEntityMessage
                {
                    Position = Player.Position + new Vector3(j * 16 + 16, -i * 6, i*4),
                    Direction = direction,
                    Velocity = Player.Velocity,
                    EntityBaseId = doodadId,
                    WorldId = GameState.CurrentWorld.Id,
                    Parameters = null
                }, 2);
            }
        }

        return "Sent request to spawn line of entities to server";
    }

	private object Terminal_SpawnAllCreatures(string[] _)
	{
		Guid[] creatures = EntityIds.AllCreatureGuids; 
		int width = 5;
		// Each row closes when currentX exceeds height, so rows hold height + 1 creatures. For
		// example, 12 creatures give height 2 and rows of 3, spaced 128 pixels.
		int height = creatures.Length / width;

		int currentX = 0;
		int currentY = 0;
		const float pixelDistance = 128f;

		Vector2 start = Player.Position2;
		foreach (var creatureId in creatures)
		{
			Vector3 creaturePosition = (start + new Vector2(currentX * pixelDistance, currentY * pixelDistance)).ToVector3Xy();
			// Without an active client, the first creature is spawned locally and the command
			// returns at once.
			if (!NetworkManager.ClientActive)
			{
				EntityWrapper entity = DoodadDatabaseManager.SpawnDoodad(creatureId, OldInteriorWorldHandler.MainWorld.EntitySystem, checkId: false);
				if (entity is null)
                {
                    return "Entity limit reached!";
                }
				entity.Direction = 0;
				entity.Position = creaturePosition;
				entity.Name += "_spawned";
				entity.Controller?.EntityInitialize();
				entity.Controller?.WorldInitialize();
				entity.Controller?.WorldLoad();
				return $"Spawned {entity}";
			}
			
			NetworkManager.SendMessage("request-spawn-entity", new RequestSpawnEntityMessage
			{
				Position = creaturePosition,
				Direction = 0,
				Velocity = Player.Velocity,
				EntityBaseId = creatureId,
				WorldId = GameState.CurrentWorld.Id,
				Parameters = null
			}, 2);

			// Time to start a new row.
			currentX++;
			if (!(currentX > height))
			{
				continue;
			}
			currentY++;
			currentX = 0;
		}
		return "Sent request to spawn all creatures to server";
	}

    /// <summary>
    /// Requires an active client and a known construction id. It spawns the construction above the
    /// player by its main area's height in tiles, e.g. 4 tiles at tile size 16 is 64 pixels up.
    /// </summary>
    private object Terminal_ConstructionSpawn(string[] parameters)
    {
        if (!NetworkManager.ClientActive)
        {
            return "Not connected to server";
        }

        string constructionName = parameters[1];

        if (!ConstructionDataBase.DataMap.TryGetValue(constructionName, out var construction))
        {
            return "Could not find construction with id " + constructionName;
        }

        ConstructionsManager.SpawnConstructionCheat(constructionName, Globals.Game.Player.Position.ToVector2() - new Vector2(0f, construction.ConstructionSpaceInfo.GetMainArea.TileBounds.Height * SharedGlobals.TileSize));
        return "Sent request to spawn construction " + constructionName;
    }

    private object Terminal_PlayerSpeed(string[] parameters)
	{
		// No argument, or a non-integer one, uses 2048 + 512 = 2560.
		if (parameters.Length == 1 || !int.TryParse(parameters[1], out int scale))
		{
			scale = 2048 + 512;
		}
		Player.AccelerationScale = scale;
		return "Acceleration scale set to " + scale + ".";
	}

	private object Terminal_Noclip(string[] _)
	{
		// Flips the Collision flag directly in the player's mask through a ref, then reports the
		// new state.
		ComponentExtension.ToggleFlag(ref Player.MaskRef, Component.Collision);
		return "Player collision " + (Player.Mask.HasFlags(Component.Collision) ? "on" : "off") + ".";
    }

    /// <summary>
    /// Lifts the player to the given height above the ground (32 by default).
    /// </summary>
    private object Terminal_Float(string[] parameters)
    {
        float height = parameters.Length > 1 && float.TryParse(parameters[1], out float h) ? h : 32f;
        Player.PositionZ = height;
        return "Player floated to height " + height + ".";
    }

    /// <summary>
    /// Gives the player an upward speed (160 by default).
    /// </summary>
    private object Terminal_Jump(string[] parameters)
    {
        float speed = parameters.Length > 1 && float.TryParse(parameters[1], out float v) ? v : 160f;
        Player.VelocityZ = speed;
        return "Player jumped with speed " + speed + ".";
    }

    private object Terminal_Teleport(string[] parameters)
	{
		// Takes tile coordinates and multiplies them by the tile size, e.g. "tp 10 20" at tile
		// size 16 gives (160, 320). The camera then jumps straight to its target.
		int tileX = int.Parse(parameters[1]);
		int tileY = int.Parse(parameters[2]);
        Player.Position2 = new Vector2(tileX, tileY) * SharedGlobals.TileSize;
        Camera.JumpToTarget();
        return "Teleported player to " + Player.Position2 + ".";
    }

    private object Terminal_Modes(string[] parameters)
	{
		// Mode 1 stops the camera following and 0 resumes it, while other values leave following
		// as it is. Any value is passed on to the deferred renderer.
		int mode = int.Parse(parameters[1]);
		switch (mode)
		{
			case 1:
				Camera.Following = false;
				break;
			case 0:
				Camera.Following = true;
				break;
		}
		DeferredRenderer.Mode = mode;
		return "Set mode " + mode + ".";
    }

    private object Terminal_Beat(string[] _)
    {
        BeatEngine.Play();
        return "Started beats";
        
    }

    private object Terminal_PlayerState(string[] parameters)
	{
		// Reports the name of the player controller state machine's current state.
		string currentStateName = PlayerController.StateMachine.CurrentStateName;
		return "Player state is " + currentStateName + ".";
    }
}
