/*
 * Draws a playtest overlay and gates the main menu behind a terms dialog. Update moves a version
 * label through the four screen corners every ten seconds, and Draw renders the label in the
 * corner that Update chose. Outside the main game scene, Draw also draws faint text: the Steam
 * persona name above a base64 string. The string encodes the Steam ID, time, version and
 * connection settings, is rebuilt every five seconds, and steps across the screen. ShowMainMenuUi
 * shows the terms window until they are accepted; closing that window opens the main menu.
 */
using System;
using System.IO;
using System.Linq;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using ObteRa;
using Calratec.CandideUI;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.Windows;
using ObteRa.Server;
using Calratec.Graphics.Fonts;
using static Calratec.Scene.GameSceneManager;
using Calratec.UISystems.HUDControllers;
using Calratec.World;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Steam;

namespace Calratec.UISystems;

public static class PlaytestHUDHandler
{
    /// <summary>
    /// Sets the interval between corner moves. Draw also reuses this value as the 10-pixel inset of
    /// the corner label.
    /// </summary>
    private const float _positionTickSeconds = 10f;

    private static int _position = 0;
    private static float _timer = 0f;
    /// <summary>
    /// Kept in a static field, so after acceptance each later ShowMainMenuUi call opens the main
    /// menu directly.
    /// </summary>
    private static bool _termsAccepted;
    
    /// <summary>
    /// Caches the encoded string between rebuilds; it starts empty, which forces a rebuild on the
    /// first frame it is drawn.
    /// </summary>
    private static string _lastBigTextString = string.Empty;
    /// <summary>
    /// Offset inside the margin box. It advances only on a rebuild and wraps by modulo so the text
    /// stays inside the box.
    /// </summary>
    private static Vector2 _screenTextPosition = new Vector2();
    private static float _bigTextUpdateTimer;

    public static void Update(GameTime gameTime)
    {
        var dt = (float) gameTime.ElapsedGameTime.TotalSeconds;

        _timer += dt;
        
        if (_timer < _positionTickSeconds) return;
        
        _timer = 0f;

        // Cycles through 0 to 3, one step per interval: top left, top right, bottom left, bottom
        // right.
        _position++;
        _position %= 4;
    }
    
    public static void Draw(SpriteBatch batch)
    {
        var vp = Globals.GraphicsDevice.Viewport;
        var w = vp.Width;
        var h = vp.Height;
        
        var str = $"{GameplayGlobals.Version}\nPlaytest 1";
        var size = FontManager.Oculi.RenderFont.MeasureString(str);
        // The inset comes from _positionTickSeconds, so the label sits 10 pixels from both edges
        // of its corner.
        var pos = new Vector2(_positionTickSeconds);
        var textPosition = _position switch
        {
            // Top left
            0 => pos,
            // Top right
            1 => new Vector2(w - pos.X - size.X, pos.Y),
            // Bottom left
            2 => new Vector2(pos.X, h - pos.Y - size.Y),
            
            // Bottom right
            3 => new Vector2(w - pos.X - size.X, h - pos.Y - size.Y),
            
            _ => pos
        };
        
        FontManager.Oculi.RenderFont.DrawText(batch, str, textPosition, Color.White); 
        
        // The faint overlay is drawn only when the current scene is not CandideEngine.
        var inMainGameScene = GameSceneGame.CurrentScene is CandideEngine;

        if (!inMainGameScene)
        {
            // Advanced from Globals.GameTime because Draw receives no GameTime of its own.
            _bigTextUpdateTimer += (float) Globals.GameTime.ElapsedGameTime.TotalSeconds;

            // The font grows with the camera scale, clamped to 1 to 3, so its size runs from 20 to
            // 60.
            var font = FontManager.ArialOutline.FontSystem.GetFont(20 * CandideMathHelper.ClampSafe(Globals.GetIdealCameraScale(), 1f, 3f));
            var color = new Color(0.75f, 0.75f, 0.75f, 0.2f);
            
            // The Any result is a nullable bool because of the null-conditional. It counts only
            // visible windows that use custom graphics or have graphics other than None.
            var anyWindows = CandideUiSystem.Desktop?.ChildrenEnumerable.Any(window =>
            {
                if (window is not CandideWindow cWindow) return false;
                
                if (cWindow is CandideCustomGraphicsWindow && cWindow.Visible)
                {
                    return true;
                }
                
                if (cWindow.Graphics != WindowGraphics.None && cWindow.Visible)
                {
                    return true;
                }
                
                return false;
            });
            
            // With no desktop the result is null, which is treated as "no windows".
            anyWindows ??= false;
            
            var hideText = anyWindows.Value || WorldTransitionHandler.Transitioning || (ExteriorWorldHandler.WorldMap?.Mode == WorldMap.WorldMapMode.Overlay);
            
            var refreshText = false;

            string displayString;

            // A rebuild happens every five seconds or while nothing is cached; hideText has no
            // effect on a frame that rebuilds.
            if (_bigTextUpdateTimer >= 5 || string.IsNullOrWhiteSpace(_lastBigTextString))
            {
                _bigTextUpdateTimer = 0f;
                refreshText = true;
                using var ms = new MemoryStream();
                using (var bw = new BinaryWriter(ms))
                {
                    // Bytes written: an 8-byte Steam ID, 4-byte Unix seconds, four version bytes,
                    // a 1-byte localhost flag and a 4-byte float. That totals 21 bytes, or 28
                    // base64 characters.
                    bw.Write(SteamManager.UserSteamId.m_SteamID);
                    bw.Write((int) DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    bw.Write((byte) GameplayGlobals.Version.Major);
                    bw.Write((byte) GameplayGlobals.Version.Minor);
                    bw.Write((byte) GameplayGlobals.Version.Patch);
                    bw.Write((byte) GameplayGlobals.Version.Release);
                    
                    bw.Write(Multiplayer.Services.ConnectService.State.Localhost);
                    bw.Write((float) GameModels.PlayerGameState.TimePlayedInSession);
                    
                    var config = Multiplayer.Services.ConnectService.State.Config;
                    
                    // With a config present, four more bool bytes follow, giving 25 bytes, or 36
                    // base64 characters.
                    if (config != null)
                    {
                        bw.Write(config.Offline);
                        bw.Write(config.NetworkLib.UsingLiteNetLib);
                        bw.Write(config.NetworkLib.UsingRiptide);
                        bw.Write(config.NetworkLib.UsingSteam);
                    }
                    
                    bw.Flush();
                    
                    // ToArray is called inside the writer's using block, after Flush, so every
                    // written byte is included.
                    displayString = Convert.ToBase64String(ms.ToArray());

                    _lastBigTextString = displayString;
                }
            }
            else
            {
                if (hideText)
                {
                    displayString = _lastBigTextString;
                    // The color was built with alpha 0.2, which is byte 51; this sets it to 80 on
                    // frames that reuse the cached string while hideText is true.
                    color.A = 80;
                }
                else
                {
                    displayString = _lastBigTextString;
                }
            }
            
            var sizeBig = font.MeasureString(displayString);

            var heightOneLine = sizeBig.Y;
            
            // The height is doubled to reserve room for two lines, the persona name and the
            // encoded string below it.
            sizeBig.Y *= 2f;
            
            var scrollArea = new Vector2(w, h);

            // Both margins are 7% of the screen height. On a 1080-pixel screen each is 75.6
            // pixels.
            var marginX = h * 0.07f;
            var marginY = h * 0.07f;
            
            var margin = new Vector2(marginX, marginY);
            
            // Example: on a 1920x1080 screen with text measuring 400x60 after doubling, the
            // allocated area is 1368.8 by 868.8.
            var sizeAllocated = scrollArea - sizeBig - margin * 2;

            if (refreshText)
            {
                // Starting from zero, a 400x60 text moves to (407, 67), then (814, 134), then
                // (1221, 201). X then wraps to 1628 mod 1368.8, which is 259.2.
                _screenTextPosition.X = (_screenTextPosition.X + sizeBig.X + 7) % sizeAllocated.X;
                _screenTextPosition.Y = (_screenTextPosition.Y + sizeBig.Y + 7) % sizeAllocated.Y;
            }

            var position = margin + _screenTextPosition;
            
            // In creator mode nothing of the overlay is drawn, although the timer and string still
            // update.
            if (!Globals.CreatorMode)
            {
                var personaName = Steamworks.SteamFriends.GetPersonaName();
                var personaNameSize = font.MeasureString(personaName);
                // The persona name is centred over the width of the encoded string; the string is
                // drawn one line lower.
                font.DrawText(batch, personaName,
                    position + new Vector2((sizeBig.X - personaNameSize.X) / 2, 0f), color);
                font.DrawText(batch, displayString,
                    position + new Vector2(0, heightOneLine), color);
            }
        }
    }
    
    public static void ShowMainMenuUi(CandideDesktop desktop)
    {
        // Once the terms are accepted, the main menu opens directly with no dialog.
        if (_termsAccepted)
        {
            MainMenu.Ui.MainMenuUi.ShowUi(desktop);
            return;
        }
        
        // The window has no drag direction and is centred on the desktop.
        var window = new CandideWindow(WindowGraphics.Standard)
        {
            DragDirection = DragDirection.None,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        
        var stack = new CandideVerticalStackPanel();
        
        stack.AddChild(new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center,
            
            TextStyle = CandideTextStyle.Title,
            
            Text = "Romestead Pre-Alpha - Terms",

            Wrap = true
        });
        
        stack.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 6)
        });
        
        stack.AddChild(new CandideTextLabel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            TextAlign = TextHorizontalAlignment.Center,

            MaxWidth = 600,
                    
            Text = 
                "Greetings Roman! Thank you for taking part in the pre-alpha playtest for Romestead. \r\n" +
                "Romestead is not complete and this playtest is confidential so there are some rules to it:\r\n\r\n" +
                "Keep the details of the playtest secret. This means not sharing screen grabs, video, streaming or talking about it outside the playtest group on the Romestead official discord server. Once it is released you can talk about it.\r\n" +
                "Romestead is not finished so it might behave strangely and do unintended things. You agree that as this playtest is free that is fair that we have no liability of any kind and we give no warranty that Romestead will work. All warranties, terms and conditions are excluded as far as legally possible. We are not liable for any issues that this causes.\r\n" +
                "Romestead is owned by Vallazo and Oakhollow Studio. All rights are reserved. \r\n",
            Wrap = true,
            Margin = new CandideThickness(0, 12, 0, 12),
            Padding = new CandideThickness(6, 0),
        });
        
        stack.AddChild(new CandideHorizontalSeparator
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Margin = new CandideThickness(0, 6)
        });
        
        // Both buttons are added with false as the second argument, as is the panel below.
        var choicesStack = new CalratecHorizontalStackPanel()
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };
        
        choicesStack.AddChild(new CandideIconLabelButton("ui:yes", IconFlag.New, 200)
        {
            Text = "I agree to the terms",
            OnClickAction = () =>
            {
                // The flag is set before Close because closing fires the Closed handler, which
                // opens the main menu.
                _termsAccepted = true;
                window.Close();
            },
            
            Margin = new CandideThickness(12)
        }, false);
        
        choicesStack.AddChild(new CandideIconLabelButton("ui:no", IconFlag.New, 60)
        {
            Text = "Decline",
            OnClickAction = () =>
            {
                // Declining exits the game, so the main menu is never shown.
                Globals.Game.Game.Exit();
            },
            
            Margin = new CandideThickness(12)
        }, false);
        
        stack.AddChild(choicesStack, false);
        
        window.SetChild(stack);
        window.Show(desktop);

        // This runs on any close of the terms window. The agree button is the only action shown
        // here that closes it.
        window.Closed += (sender, args) =>
        {
            MainMenu.Ui.MainMenuUi.ShowUi(desktop);
        };
    }
}
