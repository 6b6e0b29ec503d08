using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics;

/// <summary>
/// The shadow map spot lights render into, one shared by all of them, square and holding one
/// depth per texel.
/// </summary>
public static class SpotLight
{
    private const int ShadowMapResolution = 512;

    public static RenderTarget2D ShadowMap;

    public static void SetUpRenderTargets(GraphicsDevice graphics)
    {
        ShadowMap?.Dispose();
        ShadowMap = new RenderTarget2D(graphics, ShadowMapResolution, ShadowMapResolution, false, SurfaceFormat.Single, DepthFormat.Depth16, 0, RenderTargetUsage.DiscardContents);
    }
}
