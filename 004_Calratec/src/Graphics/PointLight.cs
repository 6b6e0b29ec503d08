using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Calratec.Graphics;

/// <summary>
/// A light shining from one point in every direction. All point lights are drawn one after the
/// other and share one shadow map, a cube around the light holding the distance to the nearest
/// caster in each direction; each light renders it again right before its own light pass.
/// </summary>
public sealed class PointLight : Light
{
    private const int ShadowMapResolution = 256;
    private const float ShadowNearPlane = 1f;

    /// <summary>
    /// The six faces of the cube map with the direction each looks in and its up vector.
    /// </summary>
    private static readonly (CubeMapFace Face, Vector3 Direction, Vector3 Up)[] CubeFaces =
    [
        (CubeMapFace.PositiveX, Vector3.UnitX, -Vector3.UnitY),
        (CubeMapFace.NegativeX, -Vector3.UnitX, -Vector3.UnitY),
        (CubeMapFace.PositiveY, Vector3.UnitY, Vector3.UnitZ),
        (CubeMapFace.NegativeY, -Vector3.UnitY, -Vector3.UnitZ),
        (CubeMapFace.PositiveZ, Vector3.UnitZ, -Vector3.UnitY),
        (CubeMapFace.NegativeZ, -Vector3.UnitZ, -Vector3.UnitY),
    ];

    public static RenderTargetCube ShadowMap;

    /// <summary>
    /// Where the light is, in render space (X, height, depth); Offset moves it from there.
    /// </summary>
    public Vector3 Position;
    public Vector3 Offset;

    /// <summary>
    /// Constant term, and the distances at which the linear and the quadratic terms reach 1 (see
    /// DeferredRenderer.CalculateAttenuation).
    /// </summary>
    public Vector3 Attenuation;

    /// <summary>
    /// 1 lights like a bare flame, towards 0 more like bounced light.
    /// </summary>
    public float Hardness = 0.33f;
    public float LightFallOffDistance = 64f;
    public float LightHardnessFallOffDistance = 96f;

    /// <summary>
    /// Moves Offset around smoothly within a few units (see DeferredRenderer.Update).
    /// </summary>
    public bool AutoOffset;

    /// <summary>
    /// The entity the light sits on, -1 for none (see DeferredRenderer.Update).
    /// </summary>
    public int FollowEntity = -1;

    public PointLight(Vector3 position, Vector3 color, Vector3 attenuation) : base(color)
    {
        Position = position;
        Attenuation = attenuation;
    }

    /// <summary>
    /// Creates the shared shadow map again.
    /// </summary>
    public static void SetUpRenderTargets(GraphicsDevice graphics)
    {
        ShadowMap?.Dispose();
        ShadowMap = new RenderTargetCube(graphics, ShadowMapResolution, false, SurfaceFormat.Single, DepthFormat.Depth16, 0, RenderTargetUsage.DiscardContents);
    }

    public override void SetupRenderTargets(GraphicsDevice graphics)
    {
        if (ShadowMap == null || ShadowMap.IsDisposed) SetUpRenderTargets(graphics);
    }

    /// <summary>
    /// The shadow map is shared by every point light, so no light frees it.
    /// </summary>
    public override void Dispose()
    {
    }

    /// <summary>
    /// Renders the distance from the light to the terrain, the world layers and the entities
    /// (turned to face the light) into each face of the shared cube map, as far as the light
    /// reaches.
    /// </summary>
    public override void DoShadowMapRender(GraphicsDevice graphics, Effect effect)
    {
        SetupRenderTargets(graphics);

        var center = Position + Offset;
        var reach = MathF.Max(ShadowNearPlane * 2, MathF.Max(LightFallOffDistance, LightHardnessFallOffDistance));
        var projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 1f, ShadowNearPlane, reach);
        effect.Parameters["LightPosition"]?.SetValue(center);
        effect.Parameters["FarPlane"]?.SetValue(reach);

        foreach (var (face, direction, up) in CubeFaces)
        {
            var view = Matrix.CreateLookAt(center, center + direction, up);
            Matrix.Multiply(ref view, ref projection, out CameraProjection);

            graphics.SetRenderTarget(ShadowMap, face);
            graphics.Clear(Microsoft.Xna.Framework.Color.White);
            effect.Parameters["CameraProjection"]?.SetValue(CameraProjection);

            effect.CurrentTechnique = effect.Techniques["PointShadowMap"];
            DeferredRenderer.DrawWorld(effect);

            effect.CurrentTechnique = effect.Techniques["PointShadowMap_SPRITE"];
            DeferredRenderer.DrawWorldLayers(effect);
            DeferredRenderer.DrawEntitiesForPointLight(effect, center);
        }
    }

    public override void SetupLightRender(GraphicsDevice graphics, Effect effect)
    {
        effect.Parameters["WorldPositionOffset"]?.SetValue(DeferredRenderer.GetWorldPositionOffset());
        effect.Parameters["Position"]?.SetValue(Position + Offset);
        effect.Parameters["Color"]?.SetValue(Color);
        effect.Parameters["Attenuation"]?.SetValue(DeferredRenderer.CalculateAttenuation(Attenuation));
        effect.Parameters["Hardness"]?.SetValue(Hardness);
        effect.Parameters["LightFallOffDistance"]?.SetValue(LightFallOffDistance);
        effect.Parameters["LightHardnessFallOffDistance"]?.SetValue(LightHardnessFallOffDistance);
        effect.Parameters["FarPlane"]?.SetValue(MathF.Max(ShadowNearPlane * 2, MathF.Max(LightFallOffDistance, LightHardnessFallOffDistance)));
        effect.Parameters["PointShadowMap"]?.SetValue(ShadowMap);
    }
}
