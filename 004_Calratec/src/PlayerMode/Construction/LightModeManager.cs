/*
 * Runs a light-testing mode in which TargetEntity carries a light that circles a chosen point, and
 * the player tunes it live. OnEntering takes the camera center as the first orbit center and turns
 * on point-light display. Each Update reads keys, mouse and scroll into the shared fields Height,
 * Timer, RotationDistance, Hardness, Shadows, TimeOfDay and LightType. It then rewrites
 * TargetEntity's light-source settings and offset from those fields, and DrawUI prints the same
 * fields as help text. Exit hands control back to StandardModeManager, and OnLeaving clears the
 * light flag and undoes the UI changes.
 */
using Calratec.CandideUI;
using System;
using System.Collections.Generic;
using Calratec.CalratecUI;
using Calratec.Graphics.Fonts;
using Calratec.Input;
using Calratec.Sound;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa.Data.DataModels;
using ObteRa.Toolkit;
using FontStashSharp;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Shared.Data;
using Shared.Data.Decorations;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Helpers;
using Shared.Models;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Models.Items;
using Shared.Text;
using Color = Microsoft.Xna.Framework.Color;
using MathF = System.MathF;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Calratec.PlayerMode.Construction.Constructing;
using FontStashSharp.Interfaces;
using Calratec.GameModels;
using Calratec.GameModels.Models;
using ObteRa;
using Calratec.CalratecUI.Windows;
using Calratec.Toolkit;
using Calratec.GameModels.Managers;
using NLua;
using Calratec.GameModels.Services;
using Calratec.Graphics;
using FontStashSharp.Interfaces;
using LiteNetLib;
using NLua;
using GameTime = Microsoft.Xna.Framework.GameTime;

namespace Calratec.PlayerMode.Construction;

public class LightModeManager : AbstractModeManager
{
    /// <summary>
    /// Single shared instance; the constructor is private, so no other instances can be made.
    /// </summary>
    public static readonly LightModeManager Instance = new LightModeManager();
    
    private LightModeManager() { }
    
    public override CandideDesktop CalratecDesktop { get; set; } = new CandideDesktop();
    
    
    /// <summary>
    /// Entity that receives the light settings every Update; Update and OnLeaving dereference it
    /// without a null check, so it must be set before this mode runs.
    /// </summary>
    public EntityWrapper TargetEntity;
    /// <summary>
    /// Light height above the ground, kept within 0..128 by the Q/E handling.
    /// </summary>
    public float Height = 24;
    /// <summary>
    /// Orbit phase in seconds; with the 3-second circle used below, a Timer of 0.75 is a quarter
    /// turn.
    /// </summary>
    public float Timer;
    public Vector2 TargetPosition;
    /// <summary>
    /// Orbit radius, kept within 0..160 by the Up/Down handling.
    /// </summary>
    public float RotationDistance = 80;
    public bool Paused;
    /// <summary>
    /// Light hardness, kept within 0..1 and changed by the scroll wheel.
    /// </summary>
    public float Hardness = 1;
    public bool Shadows;
    /// <summary>
    /// Written to GameState.Time every Update; until J or K is pressed it holds the default
    /// DateTime, which is the same midnight value that J sets.
    /// </summary>
    public DateTime TimeOfDay;
    /// <summary>
    /// Cast to LightSourceComponentType when applied and when displayed; N and M cycle it with
    /// Mod(2).
    /// </summary>
    public int LightType = 0;

    public override void OnEntering()
    {
        RtsPlayerInputController.Activate();
        RtsPlayerInputController.Instance.CheckForControllerUiDisabled = true;
        // The orbit starts around the current camera center until a left click picks another
        // point.
        TargetPosition = Globals.Game.Camera.CurrentPositionCenter;
        Globals.GameProperties.ShowPointLightSources = true;
        
        // Disable healthbar
        Globals.Game.Healthbar.Visible = false;
    }

    public override void Update(GameTime gameTime)
    {
        // Cancel leaves the mode and returns at once, so no light settings are written this frame.
        if (Keybinds.CancelAction.Pressed())
        {
            Exit();
            return;
        }

        // Input is ignored while the mouse is over an ImGui window, but the timer advance and
        // light update below still run.
        if (!ImGuiAssist.MouseIsOverImgui())
        {
            if (InputManager.Down(MouseButtons.Left))
            {
                // Checked as held rather than pressed, so dragging moves the orbit center
                // continuously.
                TargetPosition = RtsPlayerInputController.Instance.PlacingPosition;
            }

            if (InputManager.Pressed(Keys.Space))
            {
                Paused = !Paused;
            }

            if (InputManager.Pressed(Keys.B))
            {
                Shadows = !Shadows;
            }
            
            // Left/Right move Timer at twice real time. An unpaused Timer also gains 1 per second,
            // so holding Left runs the orbit backwards at a net -1 per second and holding Right
            // runs it forwards at 3.
            if (InputManager.Down(Keys.Left))
            {
                Timer -= (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
            }
            
            if (InputManager.Down(Keys.Right))
            {
                Timer += (float)gameTime.ElapsedGameTime.TotalSeconds * 2;
            }
            
            if (InputManager.Down(Keys.Up))
            {
                RotationDistance += (float)gameTime.ElapsedGameTime.TotalSeconds * 64;
                // 64 units per second, so crossing the whole 0..160 range takes 2.5 seconds.
                RotationDistance = Math.Clamp(RotationDistance, 0, 160);
            }
            
            if (InputManager.Down(Keys.Down))
            {
                RotationDistance -= (float)gameTime.ElapsedGameTime.TotalSeconds * 64;
                RotationDistance = Math.Clamp(RotationDistance, 0, 160);
            }
            
            if (InputManager.Pressed(Keys.J))
            {
                TimeOfDay = new DateTime(1, 1, 1, 0, 0, 0);
            }
            
            if (InputManager.Pressed(Keys.K))
            {
                TimeOfDay = new DateTime(1, 1, 1, 12, 0, 0);
            }
            
            if (InputManager.Pressed(Keys.U))
            {
                Globals.CameraScale = 4;
                Globals.Game.DoScreensizeStuff();
            }
            
            if (InputManager.Pressed(Keys.I))
            {
                Globals.CameraScale = 20;
                Globals.Game.DoScreensizeStuff();
            }
            
            if (InputManager.Pressed(Keys.N))
            {
                // N and M step LightType down or up, wrapped with Mod(2).
                LightType = (LightType - 1).Mod(2);
            }
            
            if (InputManager.Pressed(Keys.M))
            {
                LightType = (LightType + 1).Mod(2);
            }
            
            // Height
            if (InputManager.Down(Keys.Q))
            {
                Height -= (float)gameTime.ElapsedGameTime.TotalSeconds * 32;
                // 32 units per second within 0..128, so a full sweep takes 4 seconds.
                Height = MathHelper.Clamp(Height, 0, 128);
            }
            
            if (InputManager.Down(Keys.E))
            {
                Height += (float)gameTime.ElapsedGameTime.TotalSeconds * 32;
                Height = MathHelper.Clamp(Height, 0, 128);
            }
            
            // Hardness
            if (InputManager.MouseScrollVerticalDelta is var vertScroll && vertScroll != 0)
            {
                // The scroll delta is scaled so that a delta of 120 moves Hardness by 0.02.
                Hardness += vertScroll / 120 * 0.02f;
                Hardness = MathHelper.Clamp(Hardness, 0, 1);
            }
            
            if (InputManager.Pressed(Keys.H))
            {
                // Acos(0) is π/2 and the divisor is the orbit angle per second (τ/3), so Timer
                // becomes 0.75. The light jumps to angle π/2, where Offset is (0, 1).
                Timer = MathF.Acos(0f) / (MathF.PI * 2 / 3);
            }
        }
        
        // Timer advances in real seconds unless paused; the arrow keys still move it while paused.
        if (!Paused)
        {
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        // Overwritten every frame, so the game clock shows TimeOfDay for as long as this mode
        // runs.
        GameState.Time = TimeOfDay;
        
        // Graphics
        TargetEntity.MaskRef.SetFlag(Component.LightSourceComponent);
        TargetEntity.LightSourceColor = new Vector3(1f, 1f, 1f);
        TargetEntity.LightSourceDrawShadows = Shadows;
        TargetEntity.LightSourceSelfShadow = false;
        TargetEntity.LightSourceRadius = 1000;
        TargetEntity.LightSourceAttenuation = new Vector3(2, 0, 0);
        TargetEntity.LightSourceHardness = Hardness;
        TargetEntity.LightSourceType = (LightSourceComponentType)LightType;

        // Vector from the entity to the orbit center; it is mapped onto X and Z below, with Y as
        // height.
        Vector2 lightCenterOffset = TargetPosition - TargetEntity.Position.ToVector2();

        Vector3 lightOffset = new Vector3(lightCenterOffset.X, 0, lightCenterOffset.Y);
        float circleSpeed = 3;
        float radius = RotationDistance;
        float secondarySpeed = 10;
        float underPerch = 0;
        float height = Height;

        // One full circle takes circleSpeed seconds, so the angle grows by τ/3 per unit of Timer.
        float circleSpeedRadians = (float)Math.Tau / circleSpeed;
        float secondarySpeedRadians = (float)Math.Tau / secondarySpeed;

        // Unit vector on the orbit; for example, Timer 0 gives (1, 0), which places the light
        // RotationDistance to the +X side of the center.
        Vector2 Offset = new Vector2(MathF.Cos(circleSpeedRadians * Timer), MathF.Sin(circleSpeedRadians * Timer));
        // -Offset points from the light back toward the orbit center.
        TargetEntity.Direction = (-Offset).ToFloatDirection();
        // With underPerch at 0 the sine term adds nothing, so the light's Y is just Height.
        lightOffset += new Vector3(radius * Offset.X, height + underPerch * MathF.Sin(secondarySpeedRadians * Timer), radius * Offset.Y);
        
        TargetEntity.LightSourceOffset = lightOffset;
        
        // Dark marker at the light's ground position; the next line draws a blue marker at the
        // orbit center.
        VisualDebug.Circle(TargetEntity.Position.ToVector2() + lightOffset.ToVector2Xz(), 1, new Color(0, 0, 0, 0.4f));
        
        VisualDebug.Circle(TargetPosition, 1, new Color(0, 0, 1, 0.4f));
    }
    
    public override void OnLeaving()
    {
        // Undoes the controller and health-bar changes made in OnEntering and stops TargetEntity
        // from being a light source.
        PlayerControllerKeyBinds.InputBlockers.Remove("ConstructionModeManager");
        RtsPlayerInputController.Instance.CheckForControllerUiDisabled = false;
        
        TargetEntity.MaskRef.RemoveFlag(Component.LightSourceComponent);
        
        Globals.Game.Healthbar.Visible = true;
    }

    public void Exit()
    {
        // Point-light display is switched off here in Exit; OnLeaving does not touch it.
        Globals.GameProperties.ShowPointLightSources = false;
        Globals.Game.SetModeManager(StandardModeManager.Instance);
    }

    public override void DrawUI(SpriteBatch batch)
    {
        var font = FontManager.Arial.RenderFont;
        string text = $"Press space to pause. Paused: {Paused}\r\n" +
                      $"Left/Right - Control rotation,\r\n" +
                      $"Up/Down - Control rotation distance: {RotationDistance:F1}\r\n" +
                      $"Scroll wheel - Hardness: {Hardness:F2}\r\n" +
                      $"Left click to set rotation center\r\n" +
                      $"Press Q or E - Move up/down from ground: {Height:F0}\r\n" +
                      $"Press B to Toggle Shadows: {Shadows}\r\n" +
                      $"Press U or I to Zoom: {Globals.CameraScale}\r\n" +
                      $"Press J or K to set Time: {GameState.Time}\r\n" +
                      $"Press N or M to change Light Type: {(LightSourceComponentType)LightType}\r\n";
        var textSize = font.MeasureString(text);
        var position = new Vector2(5, 5);
        // The background box starts at the origin and is 10 larger than the text, which leaves 5
        // units of padding around text drawn at (5, 5).
        batch.DrawRect(Vector2.Zero, textSize.X + 10, textSize.Y + 10, new Color(0f, 0f, 0f, 0.5f));
        font.DrawText(batch, text, position, Color.White);
    }
}
