using Calratec.Accessibility;
using Calratec.CandideUI;
using Calratec.CandideUI.Helpers;
using Calratec.Input;
using Calratec.MainMenu.Ui;
using Calratec.MainMenu.Ui.Steps;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using Calratec.Scene;
using Calratec.Sound;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Calratec.CalratecUI.Helpers;

namespace Calratec.MainMenu;

/// <summary>
/// The title scene: the layered title background with the main menu windows drawn over it. The
/// loading screen switches to it once loading is done, and a disconnect switches back to it.
/// </summary>
public class MainMenu : GameScene
{
    private readonly CandideEngine _candide;
    private readonly MainMenuBackground _background = new NewMainMenuBackground();
    private CandideDesktop _desktop;
    private RenderTarget2D? _uiRender;
    private Point _lastWindowPos = Point.Zero;

    /// <summary>
    /// Set while the connecting window is open: the main menu then services the network, so that
    /// a game is joined from it.
    /// </summary>
    public static bool UpdateNetwork;

    public SpriteBatch UiSpriteBatch => _candide.UiSpriteBatch;

    public MainMenu(CandideEngine candide)
    {
        _candide = candide;
    }

    public override void Initialize()
    {
    }

    public override void LoadContent()
    {
        _desktop = new CandideDesktop();
        MainMenuUi.Initialize(_desktop);
        _background.LoadContent();
    }

    public override void OnSceneActivated()
    {
        CandideUiSystem.SetDesktop(_desktop);
        // The render target is built before the windows are shown, so the desktop has its size.
        OnUiSizeChange();
        // Back from a game that asked to save, the menu starts over at the post-game step.
        if (ConnectService.PostGameBehaviour != PostGameBehaviour.None)
        {
            MainMenuUi.Controller.Reset();
        }
        MainMenuUi.ShowUi(_desktop);
        PostGameWindow.HandlePostGameBehaviour();
    }

    public override void OnSceneDeactivated()
    {
        _desktop.CloseAll();
    }

    public override void OnDisplaySettingsChanged()
    {
        OnUiSizeChange();
    }

    private void OnUiSizeChange()
    {
        _uiRender?.Dispose();
        _uiRender = new RenderTarget2D(GraphicsDevice, UiRenderHelper.GetUiRenderTargetWidth, UiRenderHelper.GetUiRenderTargetHeight);
        _desktop.DesktopWidth = _uiRender.Width;
        _desktop.DesktopHeight = _uiRender.Height;
    }

    public override void Update(GameTime gameTime)
    {
        Game.IsMouseVisible = Globals.HardwareCursor;
        _lastWindowPos = Window.Position;

        Globals.GameTime = gameTime;
        KeyboardInput.Update();
        Keybinds.Update();
        InputManager.Update(gameTime);
        InputState.Update();
        ControllerInputManager.Update();
        SoundPlayer.Update(0, 0, 0);
        if (UpdateNetwork)
        {
            NetworkManager.Update(gameTime.ElapsedGameTime);
            ConnectService.Update();
        }

        // Alt+Enter switches between fullscreen and borderless, as on the loading screen.
        if (InputManager.Down(Keys.LeftAlt) && InputManager.Pressed(Keys.Enter) && !Globals.CreatorMode)
        {
            DisplayUserSettings displayUserSettings = GameUserSettings.DisplayUserSettings;
            displayUserSettings.DisplayMode = displayUserSettings.DisplayMode == CandideDisplayMode.Fullscreen ? CandideDisplayMode.WindowedFullscreen : CandideDisplayMode.Fullscreen;
            displayUserSettings.ApplySettings();
        }

        CandideExtendedInteractionsHandler.Update(gameTime);
        // The close key goes to the windows first, as in the game scene (a step goes back, the
        // settings close).
        CandideUiSystem.PreUpdate();
        CandideUiSystem.Update(gameTime);
    }

    public override void Draw(GameTime gameTime)
    {
        GraphicsDevice.SetRenderTarget(_uiRender);
        GraphicsDevice.Clear(new Color(0, 0, 0, 0));
        CandideUiSystem.Draw();

        GraphicsDevice.SetRenderTarget(null);
        GraphicsDevice.Clear(Color.Black);
        _background.Draw(gameTime, UiSpriteBatch);

        // Linear filtering when the UI is scaled down, point filtering otherwise, to keep pixel
        // art sharp.
        UiSpriteBatch.Begin(SpriteSortMode.Deferred, Globals.CorrectBlend, Globals.InterfaceOutputScale < 1 ? SamplerState.LinearClamp : SamplerState.PointClamp, DepthStencilState.Default, null, null);
        UiSpriteBatch.Draw(_uiRender, GraphicsDevice.Viewport.Bounds, Color.White);
        UiSpriteBatch.End();

        if (!Globals.HardwareCursor)
        {
            UiSpriteBatch.Begin(SpriteSortMode.Deferred, Globals.CorrectBlend, SamplerState.PointClamp, DepthStencilState.Default, null, null);
            InputManager.CursorPointerSprite.Draw(UiSpriteBatch, InputManager.MouseWindowPosition, 0, Globals.InterfaceScale);
            UiSpriteBatch.End();
        }
    }

    public override void OnExiting(object sender, EventArgs args)
    {
        GameUserSettings.WindowAutoSettings.WindowPosition = new(_lastWindowPos.X, _lastWindowPos.Y);
        GameUserSettings.SaveAutoSettings();
        base.OnExiting(sender, args);
    }
}
