/*
 * Gives a directional light a square, single-channel float shadow map sized from the graphics
 * settings. Each shadow pass draws the scene into that map from an orthographic view near the
 * camera and stores the view-projection in CameraProjection. SetupLightRender then passes that
 * matrix, the color, the direction and the map to the lighting effect. DoShadowMapRender therefore
 * has to run before SetupLightRender, or the matrix will be stale.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec.UserSettings;

namespace Calratec.Graphics
{
    public sealed class DirectionalLight : Light
    {
        public Vector3 Direction;
        internal RenderTarget2D ShadowMap;

        public DirectionalLight(Vector3 direction, Vector3 color) : base(color)
        {
            // Normalized so that target + Direction places the look-at eye exactly one unit from
            // the target.
            Direction = Vector3.Normalize(direction);
            SetupRenderTargets(Globals.GraphicsDevice);
        }

        public override void Dispose()
        {
            ShadowMap?.Dispose();
        }

        public override void SetupLightRender(GraphicsDevice graphics, Effect effect)
        {
            effect.Parameters["WorldPositionOffset"].SetValue(DeferredRenderer.GetWorldPositionOffset());
            effect.Parameters["CameraProjection"].SetValue(CameraProjection);
            effect.Parameters["Color"].SetValue(Color);
            effect.Parameters["Direction"].SetValue(Direction);
            effect.Parameters["ShadowMap"].SetValue(ShadowMap);
        }

        public override void SetupRenderTargets(GraphicsDevice graphics)
        {
            // On the first call from the constructor, ShadowMap is still null. Later calls release
            // the old target before replacing it.
            ShadowMap?.Dispose();
            ShadowMap = new RenderTarget2D(graphics, GameUserSettings.GraphicsSettings.DirectionalShadowMapResolution, GameUserSettings.GraphicsSettings.DirectionalShadowMapResolution, false, SurfaceFormat.Single, DepthFormat.Depth16, 0, RenderTargetUsage.DiscardContents);
        }

        public override void DoShadowMapRender(GraphicsDevice graphics, Effect effect)
        {
            // The map is square, so comparing the width alone detects a resolution change.
            if (GameUserSettings.GraphicsSettings.DirectionalShadowMapResolution != ShadowMap.Width) SetupRenderTargets(graphics);

            graphics.SetRenderTarget(ShadowMap);
            // With SurfaceFormat.Single only the red channel is kept, so this clear writes 1.0
            // into every texel.
            graphics.Clear(Microsoft.Xna.Framework.Color.Red);

            // Truncates to a multiple of 16, so the view moves only in 16-unit steps. For example,
            // 37 becomes 32, and -5 becomes 0.
            Vector3 target = new Vector3((int)(Globals.Game.Camera.CurrentPx / 16f) * 16, 0, (int)(Globals.Game.Camera.CurrentPy / 16f) * 16);
            Matrix view = Matrix.CreateLookAt(target + Direction, target, Vector3.UnitY);
            // Sets up an 860-by-860 box, from -640 to 1200 along the view direction.
            Matrix projection = Matrix.CreateOrthographic(430 * 2, 430 * 2, -640, 1200);

            Matrix.Multiply(ref view, ref projection, out CameraProjection);

            effect.Parameters["CameraProjection"].SetValue(CameraProjection);
            effect.CurrentTechnique = effect.Techniques["DirectionalShadowMap"];
            DeferredRenderer.DrawWorld(effect);

            effect.CurrentTechnique = effect.Techniques["DirectionalShadowMap_SPRITE"];
            DeferredRenderer.DrawWorldLayers(effect);
            DeferredRenderer.DrawEntities(effect, forSunLight: true);
            DeferredRenderer.DrawBatchedDirectionalShadows(CameraProjection);
            // Parallax is turned off here so these layers are drawn at their world positions.
            DeferredRenderer.DrawParallaxLayers(effect, disableParallax: true);
        }
    }
}
