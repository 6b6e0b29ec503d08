/*
 * Draws the title-screen background from up to six numbered layers, with a much smaller mouse
 * parallax than the base class. Animated sprites replace layer 5 and sit under layer 6, wide
 * viewports get black side bars, and a language-specific logo is drawn in a second batch. Both
 * base methods are overridden, and this class keeps its own layer list and eased position, so its
 * own LoadContent must run before Draw reads the first layer's size. Its sprite sheets are static
 * fields, so they load through Content when the type is first used.
 */
using System;
using System.Collections.Generic;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.MainMenu;

internal class NewMainMenuBackground : MainMenuBackground
{
    private readonly List<SpriteSheet> _backgroundLayers = new List<SpriteSheet>();
    private static readonly SpriteSheet Vignette = Content.SpriteSheet("media/pictures/main_menu/vignette");
    private static readonly SpriteSheet Logo = Content.SpriteSheet("media/pictures/logo2");
    private static readonly SpriteSheet ChineseSimplifiedLogo = Content.SpriteSheet("media/localization/china/simplified");
    private static readonly SpriteSheet ChineseTraditionalLogo = Content.SpriteSheet("media/localization/china/traditional");

    private Vector2 _currentPosition;
    private readonly float _approachSpeed = 0.1f;

    private static readonly SpriteSheet Flag = Content.SpriteSheet("media/pictures/title_screen/title/6_animation", 112, 80);

    private static readonly SpriteSheet Layer5Animation =
        Content.SpriteSheet("media/pictures/title_screen/title/5_animation", 891, 375);
    private static readonly SpriteSheet Layer5GrassAnimation =
        Content.SpriteSheet("media/pictures/title_screen/title/5_grass_animation", 891, 375);

    public override void LoadContent()
    {
        // Stops at the first missing number, so at most title/1 to title/6 are used.
        for (int i = 1; i < 7; i++)
        {
            SpriteSheet texture = Content.SpriteSheet("media/pictures/title_screen/title/" + i);
            if (texture.Texture == Content.DefaultTexture) break;
            _backgroundLayers.Add(texture);
        }
    }

    public override void Draw(GameTime gameTime, SpriteBatch uiSpriteBatch)
    {
        var graphicsDevice = uiSpriteBatch.GraphicsDevice;

        uiSpriteBatch.Begin(samplerState: SamplerState.PointClamp, blendState: Globals.NonPreMultipliedMaxAlpha);

        // Rounds up the count of 360-pixel rows: 1080 gives 3 and 1081 gives 4. The offsets and
        // logo sizes below are written for scale 4 and divided by 4.
        int layoutTextureScale = (int)float.Ceiling(graphicsDevice.Viewport.Height / 360f);
        Vector2 pixelOffset = new Vector2(546, 18) * layoutTextureScale / 4;
        // Unlike the base class, a negative overhang is kept as it is rather than raising the
        // scale.
        Vector2 maxScroll = new Vector2(_backgroundLayers[0].SpriteWidth * layoutTextureScale,
            _backgroundLayers[0].SpriteHeight * layoutTextureScale) - graphicsDevice.Viewport.Bounds.Size.ToVector2();

        Vector2 targetPosition =
            (InputManager.MouseWindowPosition - graphicsDevice.Viewport.Bounds.Size.ToVector2() / 2f)
            / graphicsDevice.Viewport.Bounds.Size.ToVector2();
        targetPosition = Vector2.Clamp(targetPosition, new Vector2(-0.5f), new Vector2(0.5f));
        // approach the target position slower
        _currentPosition += (targetPosition - _currentPosition) *
                            (1f - (float)Math.Pow(_approachSpeed, Math.Clamp(gameTime.ElapsedGameTime.TotalSeconds, 0, 0.1)));
        var drawPosition = _currentPosition * new Vector2(-1, -1) * maxScroll;

        float parallaxLayer = 0;
        int backgroundCount = _backgroundLayers.Count;
        // Draw main menu background
        foreach (var background in _backgroundLayers)
        {
            parallaxLayer++;
            // The share falls with depth. With six layers it runs from (6 − 1) / 6 × 0.1 ≈ 0.083
            // for the first down to 0 for the sixth, which stays still.
            float parallaxScale = (6 - parallaxLayer) / backgroundCount;
            parallaxScale *= 0.1f;
            Vector2 layerDrawPosition = drawPosition * parallaxScale;

            // The first layer ignores the mouse: its X is only a sine sway of up to half
            // maxScroll.X, plus copies one texture width to each side. It still reaches the
            // centred draw in the else branch below, so it is drawn three times.
            if (parallaxLayer <= 1f)
            {
                layerDrawPosition.X = 0;
                layerDrawPosition.X += maxScroll.X * 0.5f *
                                       (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * parallaxScale);
                background.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition -
                    new Vector2(background.Texture.Width, 0) * layoutTextureScale, 0, layoutTextureScale);
                background.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition +
                    new Vector2(background.Texture.Width, 0) * layoutTextureScale, 0, layoutTextureScale);
            }
            if (parallaxLayer == 5f)
            {
                // Layer 5's own sprite is not drawn; two animations take its place. This one
                // alternates frames 0 and 1, each held for 1/1.5 s.
                int frame = (int)((gameTime.TotalGameTime.TotalSeconds * 1.5D) % 2);

                Layer5Animation.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition, frame, layoutTextureScale);

                // Frames run 0, 1, 2, 3 at three per second, and 3 is mapped back to 1, giving a
                // 0, 1, 2, 1 back-and-forth loop.
                frame = (int)((gameTime.TotalGameTime.TotalSeconds * 3.0D) % 4);
                if (frame == 3)
                    frame = 1;

                // Add Grass Animation
                Layer5GrassAnimation.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition, frame, layoutTextureScale);
            }
            else
            {
                if (parallaxLayer == 6)
                {
                    // Seven frames play at six per second. The flag is placed with Draw rather
                    // than DrawCentered, at the centre plus pixelOffset, which is (546, 18) at
                    // scale 4. It is drawn before layer 6 itself, so layer 6 lies over it.
                    int frame = (int)((gameTime.TotalGameTime.TotalSeconds * 6.0D) % 7);
                    Flag.Draw(uiSpriteBatch,
                        graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition + pixelOffset, frame, layoutTextureScale);
                }

                if (parallaxLayer == 7)
                {
                    // Layer 7 drops the parallax and the viewport scale and is drawn at the centre
                    // at a fixed scale of 1.5.
                    layerDrawPosition = Vector2.Zero;
                    background.DrawCentered(uiSpriteBatch,
                        graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition, 0, 1.5f);
                }
                else
                {
                    background.DrawCentered(uiSpriteBatch,
                        graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition, 0, layoutTextureScale);
                }
            }
        }

        if (graphicsDevice.Viewport.AspectRatio >= 2.3333333f)
        {
            var viewport = graphicsDevice.Viewport;
            // Same bars as the base class: the width beyond 2.3333333 times the height, split
            // between the two sides.
            var screenOffset = (viewport.Width - (viewport.Height * (2.3333333f))) * 0.5f;

            PrimitiveRenderer.DrawRect(uiSpriteBatch, new Vector2(0, 0), screenOffset, viewport.Height, Color.Black);
            PrimitiveRenderer.DrawRect(uiSpriteBatch, new Vector2(viewport.Width - screenOffset, 0), screenOffset, viewport.Height, Color.Black); 
        }

        uiSpriteBatch.End();
        // The logo batch uses linear filtering and Globals.CorrectBlend instead of the
        // background's blend state.
        uiSpriteBatch.Begin(samplerState: SamplerState.LinearClamp, blendState: Globals.CorrectBlend);
        // At scale 4 the logo sits 400 pixels above centre at size 0.55; at scale 3 that becomes
        // 300 pixels and 0.4125.
        Vector2 logoOffset = new Vector2(0, -400) * layoutTextureScale / 4;
        float logoScale = 0.55f * layoutTextureScale / 4;
        var ogLogo = Logo;
        // The codes zh_CN and zh_TW swap in the localized logos; any other language code keeps the
        // default logo.
        if (Globals.LanguageCode == "zh_CN")
        {
            ogLogo = ChineseSimplifiedLogo;
        }
        else if (Globals.LanguageCode == "zh_TW")
        {
            ogLogo = ChineseTraditionalLogo;
        }
        ogLogo.DrawCentered(uiSpriteBatch,
               graphicsDevice.Viewport.Bounds.Center.ToVector2() + logoOffset, 0, Color.White, logoScale);
        uiSpriteBatch.End();
    }
}
