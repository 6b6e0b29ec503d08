/*
 * Abstract base for lights holding an RGB colour, a projection matrix and an enabled flag.
 * Subclasses supply shadow-map rendering, render setup, render-target creation and disposal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics;

public abstract class Light(Vector3 color)
{
    public Vector3 Color = color;
    public Matrix CameraProjection;
    public bool Enabled = true;

    public abstract void DoShadowMapRender(GraphicsDevice graphics, Effect effect);

    public abstract void SetupLightRender(GraphicsDevice graphics, Effect effect);

    public abstract void SetupRenderTargets(GraphicsDevice graphics);

    public abstract void Dispose();
}
