/*
 * Sub-mode that frames the town for a screenshot. It shows only a label with the player's
 * character name and TownName, resets the camera to its starting position, sets the camera speed
 * multiplier to 0 and applies a zoom derived from the screen height. The previous speed
 * multiplier, camera scale, zoom scale and zoomed-out flag are kept in fields and restored in
 * OnLeaving, and ApplyTemporarySettings runs after both changes. Any of five inputs leaves through
 * BigModeManager.Exit.
 */
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.GameModels;
using Calratec.Input;
using Calratec.Scene;
using Calratec.UserSettings;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Helpers;

namespace Calratec.PlayerMode;

public class ScreenshotTownModeManager : AbstractModeManager
{
    public static readonly ScreenshotTownModeManager Instance = new();
    
    public string TownName;
    
    public override CandideDesktop CandideDesktop { get; set; } = new();

    private float _oldCameraScale;
    private float _oldZoomScale;
    private bool _oldZoomedOut;
    private float _oldSpeedMultiplier;

    public override void OnEntering()
    {
        CandideExtendedInteractionsHandler.ResetDraggedContent();
        
        CandideUiSystem.SetDesktop(CandideDesktop);

        CandideDesktop.ClearChildren();
        // String concatenation turns a null TownName into an empty string, giving just the name
        // followed by " - ".
        CandideDesktop.AddChild(new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Top,
            TextStyle = CandideTextStyle.MainBold,
            Padding = new CandideThickness(6),
            Text = GameState.LocalPlayer.Character.Character.Name + " - " + TownName,
        }, false);
        
        _oldSpeedMultiplier = RtsPlayerInputController.Instance.SpeedMultiplier;
        RtsPlayerInputController.Instance.SetCameraToStartingPosition();
        RtsPlayerInputController.Instance.SpeedMultiplier = 0;

        _oldCameraScale = Globals.CameraScale;
        _oldZoomScale = Globals.ZoomScale;
        _oldZoomedOut = Globals.ZoomedOut;
        CandideDisplayMode displayMode = GameUserSettings.DisplayUserSettings.DisplayMode;
        Point resolution = GameUserSettings.DisplayUserSettings.GameResolution;
        // In OS exclusive fullscreen the configured resolution's height is used; otherwise the
        // current viewport height is used.
        var height = displayMode == CandideDisplayMode.OSExclusiveFullscreen ? resolution.Y : Globals.GraphicsDevice.Viewport.Height;
        float scale = height / 360f;
        // Zoom is a third of height / 360, but at least 1. A 1080-pixel height gives 3 / 3 = 1, a
        // 2160-pixel height gives 6 / 3 = 2, and 720 gives 2 / 3, which is raised to 1.
        Globals.ZoomScale = Globals.CameraScale = MathF.Max(1f, scale / 3);
        Globals.ZoomedOut = false;
        
        // Lets the current scene react to the changed scales; OnLeaving calls it again after
        // restoring them.
        ApplyTemporarySettings();
    }

    public void Exit()
    {
        CandideUiSystem.SetDesktop(null);
        
        BigModeManager.Instance.Exit();
    }

    public override void Update(GameTime gameTime)
    {
        if (Keybinds.CancelAction.Pressed() || 
            Keybinds.Attack.Pressed() || 
            Keybinds.AltAttack.Pressed() || 
            Keybinds.UiPrimary.Pressed() || 
            Keybinds.UiSecondary.Pressed())
        {
            Exit();
            return;
        }

        var mouseOverGui = IsMouseOverGui;
    }

    public override void DrawInWorldUi(SpriteBatch batch)
    {
    }

    public override void DrawUI(UiRenderContext renderContext)
    {
    }

    public override void OnLeaving()
    {
        RtsPlayerInputController.Instance.SpeedMultiplier = _oldSpeedMultiplier;

        ControllerUiInputSystem.DisableUiTemporarily = false;

        CandideDesktop.CloseAll();

        Globals.CameraScale = _oldCameraScale;
        Globals.ZoomScale = _oldZoomScale;
        Globals.ZoomedOut = _oldZoomedOut;
        
        ApplyTemporarySettings();
    }

    private void ApplyTemporarySettings()
    {
        GameSceneManager.GameSceneGame.CurrentScene.OnDisplaySettingsChanged();
    }
}
