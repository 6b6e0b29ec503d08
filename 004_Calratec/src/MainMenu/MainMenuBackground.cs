/*
 * Draws a main-menu background of stacked layers that drift against the mouse at different rates.
 * LoadContent must run before Draw, which reads the first loaded layer. Each frame Draw picks a
 * pixel scale from the viewport height and measures how far the scaled first layer overhangs the
 * viewport. It eases a stored position toward the mouse and shifts each layer by a depth-weighted
 * share of that overhang. Wide viewports get black side bars, and a stretched vignette is drawn on
 * top in a second batch.
 */
using System;
using System.Collections.Generic;
using Calratec.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.MainMenu;

internal class MainMenuBackground
{
    private readonly List<SpriteSheet> _backgroundLayers = new List<SpriteSheet>();
    private static readonly SpriteSheet Vignette = Content.SpriteSheet("media/pictures/main_menu/vignette");

    private Vector2 _currentPosition;
    private readonly float _approachSpeed = 0.1f;

    public virtual void LoadContent()
    {
        // Loads main_menu_layer1 upward, at most 17 layers, and stops at the first name that
        // yields Content.DefaultTexture, so the layer numbers must have no gaps.
        for (int i = 1; i < 18; i++)
        {
            SpriteSheet texture = Content.SpriteSheet("media/pictures/main_menu/main_menu_layer" + i);
            if (texture.Texture == Content.DefaultTexture) break;
            _backgroundLayers.Add(texture);
        }
    }

    public virtual void Draw(GameTime gameTime, SpriteBatch uiSpriteBatch)
    {
        var graphicsDevice = uiSpriteBatch.GraphicsDevice;

        uiSpriteBatch.Begin(samplerState: SamplerState.PointClamp, blendState: Globals.NonPreMultipliedMaxAlpha);

        // Example: a 1080-pixel viewport gives 1080 / 270 = 4, minus 1, so scale 3.
        int layoutTextureScale = (int)(graphicsDevice.Viewport.Height / 270f) - 1;
        Point maxScroll = new Point(_backgroundLayers[0].SpriteWidth * layoutTextureScale,
            _backgroundLayers[0].SpriteHeight * layoutTextureScale) - graphicsDevice.Viewport.Bounds.Size;

        // A scaled layer smaller than the viewport on either axis raises the scale once and
        // recomputes the overhang.
        if (maxScroll.X < 0 || maxScroll.Y < 0)
        {
            layoutTextureScale++;
            maxScroll = new Point(_backgroundLayers[0].SpriteWidth * layoutTextureScale,
                _backgroundLayers[0].SpriteHeight * layoutTextureScale) - graphicsDevice.Viewport.Bounds.Size;
        }

        Vector2 targetPosition =
            (InputManager.MouseWindowPosition - graphicsDevice.Viewport.Bounds.Size.ToVector2() / 2f)
            / graphicsDevice.Viewport.Bounds.Size.ToVector2();
        // The easing keeps 0.1^dt of the remaining gap, with dt capped at 0.1 s. At 60 fps about
        // 4% of the gap closes per frame, and 90% closes within one second at any frame rate down
        // to 10 fps.
        targetPosition = Vector2.Clamp(targetPosition, new Vector2(-0.5f), new Vector2(0.5f));
        // approach the target position slower
        _currentPosition += (targetPosition - _currentPosition) *
                            (1f - (float)Math.Pow(_approachSpeed, Math.Clamp(gameTime.ElapsedGameTime.TotalSeconds, 0, 0.1)));
        // At a full ±0.5 mouse offset, the layer shifts by half of maxScroll in the opposite
        // direction.
        var drawPosition = _currentPosition * new Vector2(-1, -1) * maxScroll.ToVector2();

        float parallaxLayer = 0;
        int backgroundCount = _backgroundLayers.Count;
        // Draw main menu background
        foreach (var background in _backgroundLayers)
        {
            parallaxLayer++;
            // The share is the squared list position: with four layers it is 0.0625, 0.25, 0.5625
            // and 1, so later layers move more.
            float parallaxScale = parallaxLayer / backgroundCount;
            parallaxScale *= parallaxScale;
            Vector2 layerDrawPosition = drawPosition * parallaxScale;

            // The first three layers also sway sideways, with a sine whose speed grows with their
            // share, and get a copy one texture width to each side.
            if (parallaxLayer <= 3f)
            {
                layerDrawPosition.X += maxScroll.X * 1.5f *
                                       (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * parallaxScale);
                background.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition -
                    new Vector2(background.Texture.Width, 0) * layoutTextureScale, 0, layoutTextureScale);
                background.DrawCentered(uiSpriteBatch,
                    graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition +
                    new Vector2(background.Texture.Width, 0) * layoutTextureScale, 0, layoutTextureScale);
            }

            background.DrawCentered(uiSpriteBatch,
                graphicsDevice.Viewport.Bounds.Center.ToVector2() + layerDrawPosition, 0, layoutTextureScale);
        }

        // Example: at 2560×1080, (2560 − 1080 × 2.3333333) / 2 ≈ 20 pixels of bar per side.
        if (graphicsDevice.Viewport.AspectRatio >= 2.3333333f)
        {
            var viewport = graphicsDevice.Viewport;
            var screenOffset = (viewport.Width - (viewport.Height * (2.3333333f))) * 0.5f;

            PrimitiveRenderer.DrawRect(uiSpriteBatch, new Vector2(0, 0), screenOffset, viewport.Height, Color.Black);
            PrimitiveRenderer.DrawRect(uiSpriteBatch, new Vector2(viewport.Width - screenOffset, 0), screenOffset, viewport.Height, Color.Black); 
        }

        uiSpriteBatch.End();

        uiSpriteBatch.Begin(samplerState: SamplerState.LinearClamp, blendState: Globals.NonPreMultipliedMaxAlpha);
        // Draw main menu vignette
        uiSpriteBatch.Draw(Vignette.Texture, graphicsDevice.Viewport.Bounds, Color.White);

        uiSpriteBatch.End();
    }
}
