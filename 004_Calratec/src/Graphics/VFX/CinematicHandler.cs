/*
 * Runs two timed on-screen title cards from static state: a zone intro, in which two sprite halves
 * slide in from opposite sides, drift past each other and slide out while the zone name fades in
 * and out, and a dungeon intro that only fades a name in, holds it and fades it out. A Play method
 * sets up positions and resets the shared phase and timer, Update advances whichever intro is
 * flagged, Draw renders the sprite halves and DrawText renders the name. Draw and DrawText do
 * nothing unless a flag is set. Both intros share _state, _timer, _textAlpha and _name, so
 * starting one while the other is playing changes the same fields.
 */
using System;
using DorleZa.Shared.Graphics;
using Calratec.CandideUI;
using Calratec.Graphics.Fonts;
using Calratec.LegacyUI;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared;

namespace Calratec.Graphics.VFX;

public static class CinematicHandler
{
    /// <summary>
    /// Initial sheets, replaced by PlayZoneIntro; PlayDungeonIntro sets both to null, and Draw and
    /// DrawText check for that.
    /// </summary>
    private static SpriteSheet _bottomPartSprite = Content.SpriteSheet("media/interface/location_presentation_stone_dungeon_bottom");
    private static SpriteSheet _topPartSprite = Content.SpriteSheet("media/interface/location_presentation_stone_dungeon_top");

    private static string _name = "";
    
    public static bool PlayingZone;
    public static bool PlayingDungeon;
    /// <summary>
    /// _state is the phase index (0 to 2) of the active intro and _timer counts seconds since that
    /// phase began; both reset to 0 on every phase change and every Play call.
    /// </summary>
    private static int _state;
    private static float _timer;
    private static float _xPosTop;
    private static float _yPosTop;
    private static float _xPosBottom;
    private static float _yPosBottom;
    
    /// <summary>
    /// Horizontal waypoints for the zone intro: Mid1 off-screen start, Mid2 near the centre, Mid3
    /// the end of the slow drift, Mid4 off-screen exit; the top half travels left to right and the
    /// bottom half right to left.
    /// </summary>
    private static float _targetPosTopMid1;
    private static float _targetPosBotMid1;
    private static float _targetPosTopMid2;
    private static float _targetPosBotMid2;
    private static float _targetPosTopMid3;
    private static float _targetPosBotMid3;
    private static float _targetPosTopMid4;
    private static float _targetPosBotMid4;
    private static float _textAlpha;
    /// <summary>
    /// Screen size in UI units: the zone intro divides the viewport by CandideUiSystem.Scale, the
    /// dungeon intro by Globals.InterfaceOutputScale.
    /// </summary>
    private static Vector2 _screenSize;
    
    
    public static void PlayZoneIntro(string name, SpriteSheet topSheet, SpriteSheet bottomSheet)
    {
        _topPartSprite = topSheet;
        _bottomPartSprite = bottomSheet;

        _screenSize = new Vector2(Globals.GraphicsDevice.Viewport.Width, Globals.GraphicsDevice.Viewport.Height) / CandideUiSystem.Scale;
        
        // The top half's bottom edge sits 24 units above the vertical centre and the bottom half
        // starts 27 units below it, leaving a band for the name between them.
        _yPosTop = _screenSize.Y / 2f - 24f - _topPartSprite.SpriteHeight;
        _yPosBottom = _screenSize.Y / 2f + 27;

        _targetPosTopMid1 = -_topPartSprite.SpriteWidth;
        _targetPosBotMid1 = _screenSize.X;
        
        // Example with a 480-wide screen and both sprites 200 wide: top goes -200 → 130 → 150 →
        // 480, bottom goes 480 → 150 → 130 → -200, so during phase 1 the halves drift 20 units
        // past each other.
        _targetPosTopMid2 = _screenSize.X / 2 - _topPartSprite.SpriteWidth / 2f - 10;
        _targetPosBotMid2 = _screenSize.X / 2 - _bottomPartSprite.SpriteWidth / 2f + 10;

        _targetPosTopMid3 = _targetPosTopMid2 + 20;
        _targetPosBotMid3 = _targetPosBotMid2 - 20;

        _targetPosTopMid4 = _screenSize.X;
        _targetPosBotMid4 = -_bottomPartSprite.SpriteWidth;

        _textAlpha = 0;
        
        PlayingZone = true;
        _state = 0;
        _timer = 0;
            
        _name = name;
    }
    
    public static void PlayDungeonIntro(string name)
    {
        // No sprites are shown for dungeons; clearing both sheets makes Draw skip them and sends
        // DrawText into its dungeon branch.
        _topPartSprite = null;
        _bottomPartSprite = null;

        _screenSize = new Vector2(Globals.GraphicsDevice.Viewport.Width, Globals.GraphicsDevice.Viewport.Height) / Globals.InterfaceOutputScale;
        
        _textAlpha = 0;
        
        PlayingDungeon = true;
        _state = 0;
        _timer = 0;
            
        _name = name;
    }

    /// <summary>
    /// Ends the dungeon intro at once and clears the shared phase, timer and alpha; PlayingZone is
    /// left as it is.
    /// </summary>
    public static void StopDungeonIntro()
    {
        PlayingDungeon = false;
        _state = 0;
        _timer = 0;
        _textAlpha = 0;
    }

    /// <summary>
    /// Both updates run every frame and each returns immediately when its own flag is clear.
    /// </summary>
    public static void Update(GameTime gameTime)
    {
        UpdateZoneIntro(gameTime);
        UpdateDungeonIntro(gameTime);
    }
    
    private static void UpdateDungeonIntro(GameTime gameTime)
    {
        if (!PlayingDungeon)
            return;


        var inSecond = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 1000f);

        _timer += inSecond;

        // Dungeon phases: 0 fades the text in over 1 s, 1 holds it for 2 s, 2 fades it out over 1
        // s and then clears the flag, about 4 s in all.
        switch (_state)
        {
            case 0:
                _textAlpha = MathHelper.Lerp(0, 1, _timer / 1f);

                if (_timer >= 1f)
                {
                    _state++;
                    _timer = 0;
                }
                break;
            case 1:
                if (_timer >= 2f)
                {
                    _state++;
                    _timer = 0;
                }
                break;
            case 2:
                _textAlpha = MathHelper.Lerp(1, 0, _timer / 1f);
                
                if (_timer >= 1f)
                {
                    // Only the flag is cleared; _state stays at 2 until the next Play call resets
                    // it.
                    PlayingDungeon = false;
                }
                
                break;
        }
    }

    public static void UpdateZoneIntro(GameTime gameTime)
    {
        if (!PlayingZone)
            return;

        var inSecond = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / 1000f);

        _timer += inSecond;

        // Zone phases: 0 slides both halves from off-screen to near the centre over 1 s while the
        // text fades in, 1 drifts them 20 units over 2 s, 2 slides them off the opposite sides
        // over 1 s while the text fades out.
        switch (_state)
        {
            case 0:

                _xPosTop = MathHelper.Lerp(_targetPosTopMid1, _targetPosTopMid2, _timer / 1f);
                _xPosBottom = MathHelper.Lerp(_targetPosBotMid1, _targetPosBotMid2, _timer / 1f);
                
                _textAlpha = MathHelper.Lerp(0, 1, _timer / 1f);

                if (_timer >= 1f)
                {
                    _state++;
                    _timer = 0;
                }
                break;
            case 1: //moving the logo left while sliding in

                _xPosTop = MathHelper.Lerp(_targetPosTopMid2, _targetPosTopMid3, _timer / 2f);
                _xPosBottom = MathHelper.Lerp(_targetPosBotMid2, _targetPosBotMid3, _timer / 2f);

                if (_timer >= 2f)
                {
                    _state++;
                    _timer = 0;
                }
                break;
            case 2: //moving the logo left while sliding out
                _xPosTop = MathHelper.Lerp(_targetPosTopMid3, _targetPosTopMid4, _timer / 1);
                _xPosBottom = MathHelper.Lerp(_targetPosBotMid3, _targetPosBotMid4, _timer / 1);

                _textAlpha = MathHelper.Lerp(1, 0, _timer / 1f);
                
                if (_timer >= 1f)
                {
                    PlayingZone = false;
                }
                
                break;
        }
    }

    public static void Draw(SpriteBatch batch)
    {
        if (!PlayingZone && !PlayingDungeon)
        {
            return;
        }

        // Positions are held in UI units; multiplying by CandideUiSystem.Scale and dividing by
        // InterfaceOutputScale converts them, and the sprite scale uses the same factor, e.g. UI
        // scale 3 and output scale 3 give a factor of 1.
        var scale = 1f / Globals.InterfaceOutputScale;
        
        // Only the zone intro has sprites; the dungeon intro sets both sheets to null.
        if (PlayingZone && _bottomPartSprite is not null && _topPartSprite is not null)
        {
            _bottomPartSprite.Draw(batch, new Vector2(_xPosBottom, _yPosBottom) * scale * CandideUiSystem.Scale, 0, CandideUiSystem.Scale * scale);
            _topPartSprite.Draw(batch, new Vector2(_xPosTop, _yPosTop) * scale * CandideUiSystem.Scale, 0, CandideUiSystem.Scale * scale);
        }
    }

    public static void DrawText(SpriteBatch batch)
    {
        if (!PlayingZone && !PlayingDungeon)
        {
            return;
        }
        
        // The requested font size follows the UI scale, e.g. UI scale 3 asks for size 6.
        var fontSize = 2 * CandideUiSystem.Scale;
        var font = FontManager.OculiDisplayOutline.FontProvider.GetRenderFont(fontSize);

        var scale = new Vector2(1);
        var transparentColour = new Color(Color.White, _textAlpha);

        // Zone text is centred: half the converted screen size minus half the measured string
        // size.
        var pos = _screenSize * (1f / Globals.InterfaceOutputScale) * CandideUiSystem.Scale / 2f - font.MeasureString(_name, scale) / 2f;
        
        if (PlayingZone && _bottomPartSprite is not null && _topPartSprite is not null)
        {
            font.DrawText(batch, _name, pos, transparentColour, 0f, Vector2.Zero, scale);
        }
        else if (PlayingDungeon)
        {
            var scale2 = new Vector2(1);
            // Dungeon text is centred horizontally on _screenSize, placed a quarter of the way
            // down plus 32, and rounded so it lands on whole pixels.
            var x = (_screenSize.X / 2 - font.MeasureString(_name, scale2).X*scale.X / 2f);
            var y = (_screenSize.Y / 4f) + 32f;
            
            x = MathF.Round(x);
            y = MathF.Round(y);
                
            font.DrawText(batch, _name, new Vector2(x, y), transparentColour, 0f, Vector2.Zero, scale2);
        }
    }
}
