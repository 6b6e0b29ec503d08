using Calratec.Graphics.Batcher;
using Calratec.Graphics.VFX;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Shared.Entity;

namespace Calratec.Graphics;

/// <summary>
/// The frame: what runs each update (screen areas, camera blend, point lights that follow or
/// drift) and the order the passes of Render run in: shadow maps, the G-buffer (albedo, position,
/// normal, metal), fog, the top-down positions, the light pass (drop shadows, ambient,
/// directional lights and their clouds, point and line lights, ambient occlusion), then the
/// composition and post-processing through the two ping-pong targets, the last of which
/// LastPingPong hands to the screen.
/// </summary>
public static partial class DeferredRenderer
{
    private const string BasicNormalMapName = "media/rendering/basic_normal_map";

    /// <summary>
    /// The skewed top-down view, kept while the first-person view is blended in from it.
    /// </summary>
    private static Matrix _orthoCamera = Matrix.Identity;
    private static Matrix _orthoProjection = Matrix.Identity;

    private static KeyboardState _previousKeyboard;

    #region Update

    /// <summary>
    /// Runs once per update: the screen areas the passes cull against, the interpolation hot
    /// keys (F7 first person, F8 top down) and the blend between the two views, and the point
    /// lights that follow an entity or drift around their place.
    /// </summary>
    public static void Update()
    {
        var dt = (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;

        UpdateScreenAreas();

        var keyboard = Keyboard.GetState();
        if (_interpolationHotKeysEnabled)
        {
            if (keyboard.IsKeyDown(Keys.F7) && _previousKeyboard.IsKeyUp(Keys.F7)) StartInterpolationToFirstPerson();
            if (keyboard.IsKeyDown(Keys.F8) && _previousKeyboard.IsKeyUp(Keys.F8)) StartInterpolationToOrtho();
        }
        _previousKeyboard = keyboard;

        if (_interpolating)
        {
            _interpolationProgress += dt * _interpolationSpeed * _interpolationDirection;
            if (_interpolationProgress >= 1f)
            {
                _interpolationProgress = 1f;
                _interpolating = false;
                Mode = 1;
            }
            else if (_interpolationProgress <= 0f)
            {
                _interpolationProgress = 0f;
                _interpolating = false;
                Mode = 0;
            }
        }

        var seconds = (float)Globals.GameTime.TotalGameTime.TotalSeconds;
        foreach (var light in PointLights)
        {
            if (light.FollowEntity >= 0)
            {
                var entitySystem = WorldHandler.GetEntitySystem();
                if (light.FollowEntity < entitySystem.Mask.Length && entitySystem.Mask[light.FollowEntity] != default)
                {
                    light.Position = entitySystem.General[light.FollowEntity].Position.ToXzy();
                }
            }

            if (light.AutoOffset)
            {
                // Three slow waves of different speeds, a few units wide.
                light.Offset = new Vector3(MathF.Sin(seconds * 0.7f) * 3f, MathF.Sin(seconds * 1.3f) * 1.5f, MathF.Cos(seconds * 0.9f) * 3f);
            }
        }
    }

    /// <summary>
    /// RawScreenArea is what the camera sees, in world units on the screen plane; ScreenArea adds
    /// a tile around it so sprites across the edge are kept; the tile areas cover those, the
    /// shadow one eight tiles further as long shadows fall in from there.
    /// </summary>
    private static void UpdateScreenAreas()
    {
        var camera = Globals.Game?.Camera;
        if (camera == null) return;

        RawScreenArea = camera.HitBox;
        ScreenArea = camera.HitBox;
        ScreenArea.Inflate(Shared.SharedGlobals.TileSize, Shared.SharedGlobals.TileSize);

        var left = (int)MathF.Floor(ScreenArea.X / Shared.SharedGlobals.TileSize);
        var top = (int)MathF.Floor(ScreenArea.Y / Shared.SharedGlobals.TileSize);
        var right = (int)MathF.Ceiling((ScreenArea.X + ScreenArea.Width) / Shared.SharedGlobals.TileSize);
        var bottom = (int)MathF.Ceiling((ScreenArea.Y + ScreenArea.Height) / Shared.SharedGlobals.TileSize);
        TileScreenArea = new Rectangle(left, top, right - left, bottom - top);
        TileShadowScreenArea = TileScreenArea;
        TileShadowScreenArea.Inflate(8, 8);
    }

    /// <summary>
    /// Blends from the top-down view into the first-person one.
    /// </summary>
    public static void StartInterpolationToFirstPerson()
    {
        Mode = 1;
        _interpolating = true;
        _interpolationDirection = 1f;
    }

    /// <summary>
    /// Blends from the first-person view back to the top-down one, which takes over once the
    /// blend is done.
    /// </summary>
    public static void StartInterpolationToOrtho()
    {
        _interpolating = true;
        _interpolationDirection = -1f;
    }

    #endregion

    #region Render

    /// <summary>
    /// Renders the world into the ping-pong targets; LastPingPong then holds the finished image.
    /// The per-frame queues (sprites, fogs, line lights, grass fields, spacs) are emptied at the
    /// end, as they are filled again before the next render.
    /// </summary>
    public static void Render()
    {
        if (!_initialized) return;

        if (_graphics.Viewport.Width != _renderWidth || _graphics.Viewport.Height != _renderHeight)
        {
            Setup(_graphics);
        }

        _pingPongCounter = 0;
        _graphics.DepthStencilState = DepthStencilState.Default;
        _graphics.RasterizerState = RasterizerState.CullCounterClockwise;
        _graphics.BlendState = BlendState.Opaque;

        if (!Globals.GameProperties.QuickRender)
        {
            RenderDirectionalShadowMaps();
        }

        _graphics.BlendState = _deferredBlendState;
        RenderDeferred();

        if (FogEnabled)
        {
            _graphics.SetRenderTargets(DeferredBinding);
            RenderFog();
        }

        RenderTopDownPositions();

        // The light pass: RenderEntityDropShadows binds and clears it.
        _graphics.DepthStencilState = DepthStencilState.None;
        RenderEntityDropShadows();
        RenderAmbientLight();
        RenderDirectionalLights();
        if (CloudStrength > 0f)
        {
            GPUCopyTexture(_lightPassTexture, LastPingPong());
            RenderCloud();
            GPUCopyTexture(LastPingPong(), _lightPassTexture);
        }
        RenderPointLights();
        RenderLineLights();
        if (EnableAmbientOcclusion && GameUserSettings.GraphicsSettings.AmbientOcclusion && !Globals.GameProperties.QuickRender)
        {
            RenderSsao2();
        }

        RenderComposition();
        _graphics.SetRenderTarget(null);

        _graphics.DepthStencilState = DepthStencilState.Default;
        _graphics.RasterizerState = RasterizerState.CullCounterClockwise;
        _graphics.BlendState = BlendState.AlphaBlend;

        ClearFrameQueues();
    }

    private static void ClearFrameQueues()
    {
        ImmediateSprites.Clear();
        ImmediateFogs.Clear();
        LineLights.Clear();
        GrassFields.Clear();
        EntitySpacs.Clear();
        PlayerSpacs.Clear();
        DeathSpacs.Clear();
    }

    /// <summary>
    /// Positions of the terrain and the grass seen straight from above, which the ambient
    /// occlusion compares heights with.
    /// </summary>
    private static void RenderTopDownPositions()
    {
        var center = GetScreenCenter();
        var width = _graphics.Viewport.Width / Globals.Game.Camera.XScale;
        var height = _graphics.Viewport.Height / Globals.Game.Camera.YScale;
        var eye = new Vector3(center.X, Height + 1, center.Y);
        Camera = Matrix.CreateLookAt(eye, eye - Vector3.UnitY, -Vector3.UnitZ);
        Projection = Matrix.CreateOrthographic(width, height, 0.5f, Height + 1024f);
        Matrix.Multiply(ref Camera, ref Projection, out _cameraProjection);

        _graphics.SetRenderTarget(_topDownPositionMap);
        _graphics.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Vector4.Zero, 1, 0);
        _graphics.BlendState = BlendState.Opaque;
        _graphics.DepthStencilState = DepthStencilState.Default;
        _graphics.RasterizerState = RasterizerState.CullNone;

        _deferredShader.CurrentTechnique = _deferredShader.Techniques["TopDownPosition"];
        SetupCameraProjectionParameters(_deferredShader);
        DrawWorld(_deferredShader);
        DrawGrassFieldsTopDown();

        if (Mode == 1) GenerateFirstPerson();
        else GenerateSkewedTopDownView(Height);
    }

    /// <summary>
    /// The ambient light, the albedo lit by AmbientColor, the base of the light pass.
    /// </summary>
    private static void RenderAmbientLight()
    {
        _lightShader.CurrentTechnique = _lightShader.Techniques["Ambient"];
        _lightShader.Parameters["AlbedoMap"]?.SetValue(_albedoMap);
        _lightShader.Parameters["Normals"]?.SetValue(_normalMap);
        _lightShader.Parameters["Positions"]?.SetValue(_positionMap);
        _lightShader.Parameters["Metallic"]?.SetValue(_metallicMap);
        _lightShader.Parameters["AmbientColor"]?.SetValue(AmbientColor);
        _lightShader.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset());
        DrawScreenLightPass(_lightShader);
    }

    /// <summary>
    /// Albedo times light into the ping-pong targets, then bloom, depth of field and the final
    /// grading (exposure, tone mapping, gamma, black and white, outlines, lens effects).
    /// </summary>
    private static void RenderComposition()
    {
        _graphics.BlendState = BlendState.Opaque;
        _graphics.DepthStencilState = DepthStencilState.None;
        _graphics.RasterizerState = RasterizerState.CullNone;

        var shader = _pingShader;
        shader.Parameters["AlbedoMap"]?.SetValue(_albedoMap);
        shader.Parameters["LightMap"]?.SetValue(_lightPassTexture);
        shader.Parameters["MetalMap"]?.SetValue(_metallicMap);
        shader.Parameters["Positions"]?.SetValue(_positionMap);
        shader.Parameters["Normals"]?.SetValue(_normalMap);
        PostPass("Combine");

        if (BloomEnabled && !Globals.GameProperties.QuickRender)
        {
            shader.Parameters["BloomCutOff"]?.SetValue(BloomCutOff);
            shader.Parameters["BloomStepSize"]?.SetValue(BloomStepSize);
            shader.Parameters["BloomDecayStrength"]?.SetValue(BloomDecayStrength);
            ScreenPass("BloomExtract", LastPingPong(), _bloomPingTexture);
            Blur(_bloomPingTexture, _bloomPongTexture, BloomStepSize);
            ScreenPass(BloomPixelated ? "CopyPoint" : "Copy", _bloomPingTexture, _bloomPingTexture2);
            Blur(_bloomPingTexture2, _bloomPongTexture2, BloomStepSize);
            shader.Parameters["BloomTexture"]?.SetValue(_bloomPingTexture2);
            shader.Parameters["BloomStrength"]?.SetValue(BloomStrength);
            PostPass("BloomCombine");
        }

        var depthOfField = GameUserSettings.GraphicsSettings.DepthOfField;
        if (DofEnabled && depthOfField > 0 && !Globals.GameProperties.QuickRender)
        {
            shader.Parameters["DofCutOffLow"]?.SetValue(DofCutOffLow);
            shader.Parameters["DofCutOffLowRamp"]?.SetValue(DofCutOffLowRamp);
            shader.Parameters["DofCutOffHigh"]?.SetValue(DofCutOffHigh);
            shader.Parameters["DofCutOffHighRamp"]?.SetValue(DofCutOffHighRamp);
            shader.Parameters["DofGamma"]?.SetValue(DofGamma);
            shader.Parameters["DofSampleCount"]?.SetValue(DofSampleCount);
            shader.Parameters["DofStepSize"]?.SetValue(DofStepSize);
            shader.Parameters["DofStrength"]?.SetValue(DofStrength * GameUserSettings.GraphicsSettings.DepthOfFieldStrength);
            shader.Parameters["DofBlurType"]?.SetValue(DofBlurType);
            if (depthOfField > 1)
            {
                // High quality blurs at the reduced render size.
                ScreenPass("Copy", LastPingPong(), _dofHqTexture);
                Blur(_dofHqTexture, _tempTexture, DofStepSize);
                shader.Parameters["DofTexture"]?.SetValue(_dofHqTexture);
            }
            else
            {
                ScreenPass(DofPixelated ? "CopyPoint" : "Copy", LastPingPong(), _dofPingTexture);
                Blur(_dofPingTexture, _dofPongTexture, DofStepSize);
                ScreenPass("Copy", _dofPingTexture, _dofPingTexture2);
                Blur(_dofPingTexture2, _dofPongTexture2, DofStepSize);
                shader.Parameters["DofTexture"]?.SetValue(_dofPingTexture2);
            }
            PostPass("DofCombine");
        }

        var settings = GameUserSettings.GraphicsSettings;
        shader.Parameters["Exposure"]?.SetValue(Exposure);
        shader.Parameters["HdrToneMapping"]?.SetValue(HdrToneMapping);
        shader.Parameters["MultiplyToneMapping"]?.SetValue(MultiplyToneMapping);
        shader.Parameters["MultiplyAmount"]?.SetValue(MultiplyAmount);
        shader.Parameters["SubtractToneMapping"]?.SetValue(SubtractToneMapping);
        shader.Parameters["SubtractAmount"]?.SetValue(SubtractAmount + SubtractTempAmount);
        shader.Parameters["GammaCorrection"]?.SetValue(GammaCorrection);
        shader.Parameters["BlackAndWhite"]?.SetValue(BlackAndWhite);
        shader.Parameters["BlackAndWhiteMode"]?.SetValue(BlackAndWhiteMode);
        shader.Parameters["OutlinesEnabled"]?.SetValue(OutlinesEnabled);
        shader.Parameters["OutlineColor"]?.SetValue(OutlineColor);
        shader.Parameters["ChromaticAberrationStrength"]?.SetValue(ChromaticAberrationEnabled && settings.ChromaticAberration ? ChromaticAberrationStrength : 0f);
        shader.Parameters["FilmGrainStrength"]?.SetValue(FilmGrainEnabled && settings.FilmGrain ? FilmGrainStrength : 0f);
        shader.Parameters["LensDistortion"]?.SetValue(LensDistortionEnabled && settings.LensDistortion);
        shader.Parameters["LensDistortionK"]?.SetValue(LensDistortionK);
        shader.Parameters["LensDistortionKCube"]?.SetValue(LensDistortionKCube);
        shader.Parameters["LensDistortionS"]?.SetValue(LensDistortionS);
        shader.Parameters["Time"]?.SetValue((float)Globals.GameTime.TotalGameTime.TotalSeconds);
        PostPass("Final");
    }

    /// <summary>
    /// One full-screen pass of the ping-pong shader from the latest ping-pong target into the
    /// other one, which becomes the latest.
    /// </summary>
    private static void PostPass(string technique)
    {
        var input = LastPingPong();
        _pingPongCounter++;
        ScreenPass(technique, input, LastPingPong());
    }

    private static void ScreenPass(string technique, Texture2D input, RenderTarget2D output)
    {
        _pingShader.CurrentTechnique = _pingShader.Techniques[technique];
        _pingShader.Parameters["InputTexture"]?.SetValue(input);
        _pingShader.Parameters["InvTextureSize"]?.SetValue(new Vector2(1f / input.Width, 1f / input.Height));
        _graphics.SetRenderTarget(output);
        DrawScreen(_pingShader);
    }

    /// <summary>
    /// Blurs target across and then down, through temp, back into target.
    /// </summary>
    private static void Blur(RenderTarget2D target, RenderTarget2D temp, float stepSize)
    {
        _pingShader.Parameters["BlurDirection"]?.SetValue(new Vector2(stepSize, 0));
        ScreenPass("Blur", target, temp);
        _pingShader.Parameters["BlurDirection"]?.SetValue(new Vector2(0, stepSize));
        ScreenPass("Blur", temp, target);
    }

    #endregion

    #region Screen passes and ping-pong

    /// <summary>
    /// Draws the effect over the whole of the bound target.
    /// </summary>
    private static void DrawScreen(Effect effect)
    {
        _graphics.SetVertexBuffer(_screenQuadBuffer);
        foreach (var pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
        }
    }

    /// <summary>
    /// Adds the effect's light over the whole screen onto the light pass.
    /// </summary>
    private static void DrawScreenLightPass(Effect effect)
    {
        _graphics.SetRenderTarget(_lightPassTexture);
        _graphics.BlendState = _deferredLightPassBlendState;
        _graphics.DepthStencilState = DepthStencilState.None;
        _graphics.RasterizerState = RasterizerState.CullNone;
        _graphics.SetVertexBuffer(_screenPolygonBuffer);
        foreach (var pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 1);
        }
    }

    /// <summary>
    /// Draws the effect into temp, then adds temp onto the result of the counter-th ping-pong
    /// pass with the ping-pong shader's current technique (whose InputTexture is temp), into the
    /// other ping-pong target: the result of pass counter + 1.
    /// </summary>
    private static void PingPong(Effect effect, RenderTarget2D temp, int counter)
    {
        _graphics.SetRenderTarget(temp);
        _graphics.Clear(Color.Transparent);
        DrawScreen(effect);

        _pingShader.Parameters["Pingpong"]?.SetValue(LastPingPong(counter));
        _graphics.SetRenderTarget(LastPingPong(counter + 1));
        DrawScreen(_pingShader);
    }

    /// <summary>
    /// The ping-pong target holding the result after counter passes: ping for even, pong for odd.
    /// </summary>
    private static RenderTarget2D LastPingPong(int counter)
    {
        return counter % 2 == 0 ? _pingTexture : _pongTexture;
    }

    /// <summary>
    /// The latest ping-pong target; after Render, the finished image.
    /// </summary>
    public static RenderTarget2D LastPingPong()
    {
        return LastPingPong(_pingPongCounter);
    }

    /// <summary>
    /// Copies source into destination: drawn when destination is a render target (scaled to its
    /// size), read back and written pixel for pixel otherwise (then both must have the same size
    /// and format).
    /// </summary>
    private static void GPUCopyTexture(RenderTarget2D source, Texture2D destination)
    {
        if (destination is RenderTarget2D target)
        {
            var previous = _graphics.GetRenderTargets();
            var blendState = _graphics.BlendState;
            var depthStencilState = _graphics.DepthStencilState;
            var rasterizerState = _graphics.RasterizerState;
            _graphics.SetRenderTarget(target);
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullNone);
            _spriteBatch.Draw(source, new Rectangle(0, 0, target.Width, target.Height), Color.White);
            _spriteBatch.End();
            if (previous.Length == 0) _graphics.SetRenderTarget(null);
            else _graphics.SetRenderTargets(previous);
            _graphics.BlendState = blendState;
            _graphics.DepthStencilState = depthStencilState;
            _graphics.RasterizerState = rasterizerState;
            return;
        }

        switch (source.Format)
        {
            case SurfaceFormat.Single:
                CopyPixels<float>(source, destination);
                break;
            case SurfaceFormat.Vector4:
                CopyPixels<Vector4>(source, destination);
                break;
            case SurfaceFormat.HalfVector4:
                CopyPixels<HalfVector4>(source, destination);
                break;
            default:
                CopyPixels<Color>(source, destination);
                break;
        }
    }

    private static void CopyPixels<T>(Texture2D source, Texture2D destination) where T : struct
    {
        var pixels = new T[source.Width * source.Height];
        source.GetData(pixels);
        destination.SetData(pixels);
    }

    #endregion

    #region Camera

    /// <summary>
    /// The skewed top-down view the game is drawn in: one world unit is CameraScale pixels, a
    /// point shows where its depth minus its height puts it (up is up the screen), and what is
    /// further south or higher is nearer. Nothing above height is drawn.
    /// </summary>
    private static void GenerateSkewedTopDownView(float height)
    {
        var camera = Globals.Game.Camera;
        var center = GetScreenCenter();
        var halfScreenHeight = _graphics.Viewport.Height / (2f * camera.YScale);
        // Shifts the depth so that everything at or below height lies in front of the near plane.
        var depthShift = halfScreenHeight + 2f * height + 1f;

        // Row vectors: x stays, up the screen is height minus depth, nearness is depth plus height.
        Camera = new Matrix(
            1, 0, 0, 0,
            0, 1, 1, 0,
            0, -1, 1, 0,
            -center.X, center.Y, -center.Y - depthShift, 1);
        Projection = Matrix.CreateOrthographic(
            _graphics.Viewport.Width / camera.XScale,
            _graphics.Viewport.Height / camera.YScale,
            0.5f,
            depthShift + halfScreenHeight + 1024f);

        _orthoCamera = Camera;
        _orthoProjection = Projection;
        Matrix.Multiply(ref Camera, ref Projection, out _cameraProjection);
    }

    /// <summary>
    /// The view from the player's eyes, looking the way they face and a little down; while the
    /// views blend it is mixed with the last top-down view by the blend's progress.
    /// </summary>
    private static void GenerateFirstPerson()
    {
        var player = Globals.Game.Player;
        FpsCameraPos = player.Position.ToXzy() + new Vector3(0, 24, 0);
        var facing = player.Direction.DirectionToVector3().ToXzy();
        _fpsCameraDirection = Vector3.Normalize(new Vector3(facing.X, -0.35f, facing.Z));

        var view = Matrix.CreateLookAt(FpsCameraPos, FpsCameraPos + _fpsCameraDirection, Vector3.Up);
        var projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(70f), _graphics.Viewport.AspectRatio, 1f, 4000f);

        var progress = _interpolating ? _interpolationProgress : 1f;
        Camera = progress >= 1f ? view : Matrix.Lerp(_orthoCamera, view, progress);
        Projection = progress >= 1f ? projection : Matrix.Lerp(_orthoProjection, projection, progress);
        Matrix.Multiply(ref Camera, ref Projection, out _cameraProjection);
    }

    /// <summary>
    /// The point the screen is centred on, in world units, shake included.
    /// </summary>
    private static Vector2 GetScreenCenter()
    {
        return Globals.Game.Camera.GetCameraOffsetWithoutScaling();
    }

    /// <summary>
    /// Where the viewer is for reflections: the eye in first person, otherwise a point above and
    /// south of the screen centre along the view.
    /// </summary>
    private static Vector3 GetCameraPos()
    {
        if (Mode == 1) return FpsCameraPos;

        var center = GetScreenCenter();
        return new Vector3(center.X, Height, center.Y + Height);
    }

    /// <summary>
    /// Positions are written to the position map relative to this whole-pixel point near the
    /// screen centre, so half floats keep their precision far from the world origin.
    /// </summary>
    public static Vector3 GetWorldPositionOffset()
    {
        var camera = Globals.Game.Camera;
        return new Vector3(MathF.Floor(camera.CurrentPx), 0, MathF.Floor(camera.CurrentPy));
    }

    /// <summary>
    /// Hands the current view to an effect: the camera-projection matrix, the position offset,
    /// where the viewer is, the floor noise and the time.
    /// </summary>
    private static void SetupCameraProjectionParameters(Effect effect)
    {
        effect.Parameters["CameraProjection"]?.SetValue(_cameraProjection);
        effect.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset());
        effect.Parameters["CameraPosition"]?.SetValue(GetCameraPos());
        effect.Parameters["FloorNoiseTexture"]?.SetValue(_floorNoiseTexture);
        effect.Parameters["FloorNoiseMult"]?.SetValue(FloorNoiseMult * (Globals.CameraScale / 4));
        effect.Parameters["Time"]?.SetValue((float)Globals.GameTime.TotalGameTime.TotalSeconds);
    }

    /// <summary>
    /// Swaps the second and third axes of what the matrix produces: a quad lying flat turns
    /// upright and back, and game coordinates (x, depth, height) become render ones (x, height,
    /// depth).
    /// </summary>
    public static void HorizontalToVertical(ref Matrix matrix)
    {
        (matrix.M12, matrix.M13) = (matrix.M13, matrix.M12);
        (matrix.M22, matrix.M23) = (matrix.M23, matrix.M22);
        (matrix.M32, matrix.M33) = (matrix.M33, matrix.M32);
        (matrix.M42, matrix.M43) = (matrix.M43, matrix.M42);
    }

    /// <summary>
    /// A light's falloff given as its constant term and the distances at which the linear and the
    /// quadratic terms reach 1, as the coefficients the light shaders take (1 / (c + l d + q d²)).
    /// A distance of 0 leaves its term out.
    /// </summary>
    internal static Vector3 CalculateAttenuation(Vector3 attenuation)
    {
        return new Vector3(
            attenuation.X,
            attenuation.Y > 0 ? 1f / attenuation.Y : 0f,
            attenuation.Z > 0 ? 1f / (attenuation.Z * attenuation.Z) : 0f);
    }

    /// <summary>
    /// How strongly a drip shows that has run this far down, from 1 at the top to 0 at 24 units.
    /// </summary>
    private static float GetAlphaWithHeight(float height)
    {
        return MathHelper.Clamp(1f - height / 24f, 0f, 1f);
    }

    #endregion

    #region World

    /// <summary>
    /// Draws the terrain: the meshes of the loaded chunks, and of the exterior worlds (buildings)
    /// placed in them, in exterior mode; the auto mesh and terrains of the active worlds otherwise.
    /// </summary>
    public static void DrawWorld(Effect effect)
    {
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            var world = ExteriorWorldHandler.World;
            if (world == null) return;

            effect.Parameters["World"]?.SetValue(Matrix.Identity);
            for (var i = 0; i < world.VisibleChunksCount; i++)
            {
                var chunk = world.VisibleChunks[i];
                if (chunk.State != WorldChunkState.Loaded || chunk.VertexBuffer == null || chunk.PrimitiveCount == 0) continue;

                _graphics.SetVertexBuffer(chunk.VertexBuffer);
                foreach (var pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, chunk.PrimitiveCount);
                }
            }

            foreach (var exteriorWorld in ExteriorWorldHandler.ExteriorWorlds.Values)
            {
                if (!exteriorWorld.HasHadInitialLoad || !exteriorWorld.Bounds.Intersects(ScreenArea)) continue;
                DrawWorldMeshes(effect, exteriorWorld.WorldData.SharedWorld, exteriorWorld.Bounds.TopLeft.ToVector3Xz());
            }

            return;
        }

        if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            foreach (var worldData in OldInteriorWorldHandler.ActiveWorlds)
            {
                DrawWorldMeshes(effect, worldData.World.SharedWorld, worldData.Position.ToVector3Xz());
            }

            return;
        }

        if (WorldHandler.Mode == WorldHandler.WorldMode.Interior && OldInteriorWorldHandler.MainWorld != null)
        {
            DrawWorldMeshes(effect, OldInteriorWorldHandler.MainWorld.SharedWorld, Vector3.Zero);
        }
    }

    private static void DrawWorldMeshes(Effect effect, DorleZa.Shared.Models.World world, Vector3 offset)
    {
        var translation = Matrix.CreateTranslation(offset);
        if (world.AutoMesh?.VertexBuffer != null && world.AutoMesh.IndexBuffer != null)
        {
            effect.Parameters["World"]?.SetValue(translation);
            world.AutoMesh.Draw(_graphics, effect);
        }

        foreach (var terrain in world.Terrains)
        {
            if (terrain.Invisible || terrain.Mesh?.VertexBuffer == null) continue;

            effect.Parameters["World"]?.SetValue(terrain.ModelToWorld * translation);
            terrain.Draw(_graphics, effect);
        }
    }

    /// <summary>
    /// Draws the flat layers that lie above the ground: tree canopies and bush tops of the visible
    /// chunks (exterior),
    /// and the map layers that are not scrolled (other modes), at their height, pushed back by it
    /// so they show where they are drawn on the map.
    /// </summary>
    public static void DrawWorldLayers(Effect effect)
    {
        effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
        effect.Parameters["TintColor"]?.SetValue(Vector4.One);
        effect.Parameters["Emissiveness"]?.SetValue(0);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        effect.Parameters["TextureTransform"]?.SetValue(new Vector4(0, 0, 1, 1));
        _graphics.SetVertexBuffer(_horizontalTopLeftPlaneVBuffer);

        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            var chunkedWorld = ExteriorWorldHandler.World;
            if (chunkedWorld == null) return;

            for (var i = 0; i < chunkedWorld.VisibleChunksCount; i++)
            {
                var chunk = chunkedWorld.VisibleChunks[i];
                if (chunk.State != WorldChunkState.Loaded || chunk.Layers == null) continue;

                foreach (var layer in chunk.Layers.Values)
                {
                    var texture = layer.RenderTarget;
                    if (texture == null || texture.IsDisposed) continue;
                    DrawFlatLayer(effect, texture, new Vector3(layer.Position.X, layer.Height, layer.Position.Y + layer.Height));
                }
            }

            return;
        }

        var world = OldInteriorWorldHandler.MainWorld;
        if (world == null) return;

        foreach (var overlayer in world.Map.Overlayers)
        {
            if (!overlayer.Visible) continue;

            // Scrolled layers are drawn by DrawParallaxLayers.
            var height = 0.5f;
            if (world.SharedWorld.ParallaxLayers.TryGetValue(overlayer.Name, out var parallax))
            {
                if (parallax.RenderingMode != ParallaxScrolling.ParallaxMode.Background) continue;
                height = parallax.Height;
            }

            Texture2D texture;
            if (overlayer is TileLayer tileLayer) texture = tileLayer.Texture[TileEffectEnum.Texture];
            else if (overlayer is ImageLayer imageLayer) texture = imageLayer.Image.Texture;
            else continue;

            DrawFlatLayer(effect, texture, new Vector3(overlayer.Offset.X, height, overlayer.Offset.Y + height));
        }
    }

    private static void DrawFlatLayer(Effect effect, Texture2D texture, Vector3 position)
    {
        var world = Matrix.CreateScale(texture.Width, 1f, texture.Height);
        world.Translation = position;
        effect.Parameters["World"]?.SetValue(world);
        effect.Parameters["AlbedoTexture"]?.SetValue(texture);
        foreach (var pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
        }
    }

    /// <summary>
    /// Draws the lava of the loaded chunks (pools, pits and flows) at each zone's height, in its
    /// colour, moving with time.
    /// </summary>
    private static void DrawLavaTerrain(Effect effect)
    {
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior) return;
        var world = ExteriorWorldHandler.World;
        if (world == null) return;

        SetupCameraProjectionParameters(effect);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        for (var i = 0; i < world.VisibleChunksCount; i++)
        {
            var chunk = world.VisibleChunks[i];
            if (chunk.State != WorldChunkState.Loaded || chunk.WaterZones == null) continue;

            foreach (var zone in chunk.WaterZones)
            {
                if (zone.ZoneType is not (WaterZone.WaterZoneType.Lava or WaterZone.WaterZoneType.LavaPit or WaterZone.WaterZoneType.LavaFlow)) continue;
                if (zone.Mesh?.VertexBuffer == null || zone.Mesh.IndexBuffer == null) continue;

                effect.Parameters["World"]?.SetValue(Matrix.CreateTranslation(0, zone.Height, 0));
                effect.Parameters["Color"]?.SetValue(zone.Color);
                effect.Parameters["SpecularIntensity"]?.SetValue(zone.SpecularIntensity);
                zone.Mesh.Draw(_graphics, effect);
            }
        }
    }

    #endregion

    #region Particles and effects

    /// <summary>
    /// Draws the particles with a sprite, back to front (by depth plus height plus their sort
    /// offset), flat unless upright (Vertical), turned by their angle, placed by their mesh
    /// transform when they have one. Hot particles glow in the colour of their temperature.
    /// </summary>
    private static void DrawParticles(Effect effect)
    {
        if (ParticleSystem.HighestActive == 0) return;

        ParticlesSortList.Clear();
        var screen = ScreenArea;
        screen.Inflate(32, 32);
        for (var i = 0; i < ParticleSystem.HighestActive; i++)
        {
            if (!ParticleSystem.Mask[i].HasFlags(ParticleMasks.Drawable)) continue;
            if (ParticleSystem.Drawable[i].Sprite == null) continue;
            if (!screen.Contains(ParticleSystem.Position[i].Vector.ToScreenSpace())) continue;
            ParticlesSortList.Add(i);
        }

        if (ParticlesSortList.Count == 0) return;

        ParticlesSortList.Sort((a, b) => SortKey(a).CompareTo(SortKey(b)));

        var rasterizerState = BeginParticleQuads(effect);
        foreach (var i in ParticlesSortList)
        {
            ref var drawable = ref ParticleSystem.Drawable[i];
            var sprite = drawable.Sprite;

            Matrix world, normal;
            if (ParticleSystem.Mask[i].HasFlags(ParticleMasks.MeshTransform) && ParticleSystem.MeshTransform[i].Matrix != default)
            {
                world = ParticleSystem.MeshTransform[i].Matrix;
                normal = world with { Translation = Vector3.Zero };
            }
            else
            {
                normal = Matrix.CreateRotationY(-ParticleSystem.Position[i].Angle);
                if (drawable.Vertical) HorizontalToVertical(ref normal);
                world = Matrix.CreateScale(sprite.SpriteWidth * (drawable.FlipAlongX ? -1 : 1), sprite.SpriteHeight, sprite.SpriteHeight) * normal;
            }
            world.Translation += ParticleSystem.Position[i].Vector.ToXzy() + drawable.Offset;

            var flash = Vector4.Zero;
            if (ParticleSystem.Mask[i].HasFlags(ParticleMasks.Temperature))
            {
                // Glowing starts at about 800 degrees and is full at 3300.
                var temperature = ParticleSystem.Temperature[i].Temperature;
                flash = new Vector4(TemperatureCache.GetColor(temperature) / 255f, MathHelper.Clamp((temperature - 800f) / 2500f, 0f, 1f));
            }

            ParticleBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                world, normal, sprite.Texture, sprite.MetalMap, sprite.NormalMap, sprite.GetVectorFrame(drawable.Frame),
                drawable.Color, drawable.Emissiveness, sprite.NormalMap?.Name != BasicNormalMapName, 0f, flash));
        }

        ParticleBatchRenderer.SubmitBatch(_graphics, effect);
        _graphics.RasterizerState = rasterizerState;

        static float SortKey(int i) => ParticleSystem.Position[i].Vector.Y + ParticleSystem.Position[i].Vector.Z + ParticleSystem.Drawable[i].SortOffset;
    }

    /// <summary>
    /// Starts a batch of particle quads: no culling, no world or normal transform, no floor noise.
    /// Returns the rasterizer state to put back once the batch is submitted.
    /// </summary>
    private static RasterizerState BeginParticleQuads(Effect effect)
    {
        var rasterizerState = _graphics.RasterizerState;
        _graphics.RasterizerState = RasterizerState.CullNone;
        effect.Parameters["World"]?.SetValue(Matrix.Identity);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        effect.Parameters["FloorNoise"]?.SetValue(false);

        ParticleBatchRenderer.Reset();
        ParticleBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedParticles._horizontalCenteredPlaneBufferIndex);
        return rasterizerState;
    }

    /// <summary>
    /// Draws the 3D sprites of the playing sprite animations (the flat ones are drawn with the
    /// interface), centred on the animation's place plus their offset, flat or upright, turned,
    /// scaled, mirrored and faded as the animation frame says.
    /// </summary>
    private static void DrawVfxSpritesAnimations(Effect effect)
    {
        if (VfxPlayer.Animations.Count == 0) return;

        var rasterizerState = BeginParticleQuads(effect);
        foreach (var animation in VfxPlayer.Animations)
        {
            var frame = animation.GetCurrentFrame();
            if (frame.Sprites == null) continue;

            foreach (var sprite in frame.Sprites)
            {
                if (!sprite.Is3D || sprite.Opacity <= 0) continue;

                var sheet = animation.SpriteSheets[sprite.SpriteSheetIndex];
                var flip = sprite.Flip ^ animation.SpriteEffects.HasFlag(SpriteEffects.FlipHorizontally);
                var scale = animation.Scale * sprite.Scale;
                var normal = Matrix.CreateRotationY(-(animation.Angle + MathHelper.ToRadians(sprite.Angle)));
                if (!sprite.IsHorizontalPlane) HorizontalToVertical(ref normal);
                var world = Matrix.CreateScale(sheet.SpriteWidth * scale * (flip ? -1 : 1), sheet.SpriteHeight * scale, sheet.SpriteHeight * scale) * normal;
                world.Translation = (animation.Position + sprite.Offset).ToXzy();

                ParticleBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                    world, normal, sheet.Texture, sheet.MetalMap, sheet.NormalMap, sheet.GetVectorFrame(sprite.Frame),
                    new Vector4(1, 1, 1, sprite.Opacity), 0f, sheet.NormalMap?.Name != BasicNormalMapName, 0f, Vector4.Zero));
            }
        }

        ParticleBatchRenderer.SubmitBatch(_graphics, effect);
        _graphics.RasterizerState = rasterizerState;
    }

    /// <summary>
    /// Draws the 3D spac animations (the flat ones are drawn with the interface) where their
    /// target, projectile or place is, turned as they say.
    /// </summary>
    private static void DrawVfxSpacAnimations(Effect effect)
    {
        if (VfxPlayer.SpacAnimations.Count == 0) return;

        var rasterizerState = _graphics.RasterizerState;
        _graphics.RasterizerState = RasterizerState.CullNone;

        SpacsBatchRenderer.Reset();
        SpacsBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedSpacs._verticalCenteredPlaneBuffer);
        foreach (var animation in VfxPlayer.SpacAnimations)
        {
            if (!animation.Args.Is3D || animation.Args.TintColor.W <= 0) continue;

            var (position, angle) = animation.GetPositionAngle();
            DrawSpacFrame(effect, animation.SpacPlayer.Spac, animation.SpacPlayer.GetCurrentFrame(), animation.Args, position + animation.Args.Offset, angle, 0.05f, 0f);
        }

        effect.Parameters["World"]?.SetValue(Matrix.Identity);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        effect.Parameters["FloorNoise"]?.SetValue(false);
        SpacsBatchRenderer.SubmitBatch(_graphics, effect);
        _graphics.RasterizerState = rasterizerState;
    }

    /// <summary>
    /// Queues one fog sprite: the frame of the fog sheet, shaped by scaleMatrix, at position (in
    /// render space).
    /// </summary>
    private static void DrawSpriteFog(Effect effect, FogBatchData fogBatchData, Vector3 position, ref Matrix scaleMatrix, int frame, SpriteSheet sheet)
    {
        fogBatchData.World = scaleMatrix;
        fogBatchData.World.Translation = position;
        fogBatchData.TextureTransform = sheet.GetVectorFrame(frame);
        FogBatchRenderer.PushQuad(_graphics, effect, fogBatchData);
    }

    #endregion

    #region Queued sprites

    /// <summary>
    /// Queues a frame of the sheet lying flat on the ground, centred on position (game space),
    /// tinted by color, mirrored when flip is set.
    /// </summary>
    public static void DrawHorizontalSprite(SpriteSheet spriteSheet, int frame, Vector3 position, Vector4 color, bool flip = false)
    {
        // Upright on the entity plane in game space, the plane's foot moved to its middle, then
        // laid on the ground by the axis swap, a little above it.
        var matrix = Matrix.CreateTranslation(0, -0.5f, 0) * Matrix.CreateScale(spriteSheet.SpriteWidth * (flip ? -1 : 1), spriteSheet.SpriteHeight, 1f);
        matrix.Translation += position + new Vector3(0, 0, 0.5f);
        HorizontalToVertical(ref matrix);

        AddImmediateSprite(SheetSprite(spriteSheet, frame) with
        {
            Position = position,
            Color = color,
            Matrix = matrix,
            HasMatrix = true,
            NoShadows = true
        });
    }

    /// <summary>
    /// A sprite of the sheet's frame: the sheet's textures, its offset and the frame's rectangle.
    /// </summary>
    private static ImmediateSprite SheetSprite(SpriteSheet spriteSheet, int frame) => new()
    {
        Texture = spriteSheet.Texture,
        NormalMap = spriteSheet.NormalMap,
        MetalMap = spriteSheet.MetalMap,
        SpriteSheetOffset = spriteSheet.Offset,
        Frame = spriteSheet.GetFrame(frame)
    };

    /// <summary>
    /// Queues a frame of the sheet standing upright at position (its foot, game space).
    /// </summary>
    public static void DrawSprite(Vector3 position, SpriteSheet spriteSheet, int frame)
    {
        DrawSprite(position, spriteSheet, frame, false, 0f, 0f);
    }

    /// <summary>
    /// Queues the sprite the arguments describe; with a matrix, the mesh offset moves the placed
    /// plane.
    /// </summary>
    public static void DrawSprite(in ImmediateSpriteArgs args)
    {
        var sheet = args.SpriteSheet;
        var sprite = SheetSprite(sheet, args.Frame) with
        {
            Position = args.Position,
            MeshOffset = args.MeshOffset,
            Color = args.Color,
            FlashColor = args.FlashColor ?? Vector4.Zero,
            Flip = args.Flip,
            NoShadows = args.NoShadow
        };

        if (args.Matrix is { } matrix)
        {
            matrix.Translation += args.MeshOffset;
            sprite.Matrix = matrix;
            sprite.HasMatrix = true;
        }

        AddImmediateSprite(sprite);
    }

    /// <summary>
    /// Queues a frame of the sheet on the entity plane placed by matrix (render space).
    /// </summary>
    public static void DrawSpriteWithMatrix(SpriteSheet spriteSheet, int frame, Matrix matrix, Vector4 color, bool flip, bool noShadows)
    {
        AddImmediateSprite(SheetSprite(spriteSheet, frame) with
        {
            Position = matrix.Translation.ToXzy(),
            Color = color,
            Flip = flip,
            Matrix = matrix,
            HasMatrix = true,
            NoShadows = noShadows
        });
    }

    /// <summary>
    /// Queues a mesh textured with a frame of the sheet, placed by matrix (render space).
    /// </summary>
    public static void DrawSpriteWithMeshAndMatrix(SpriteSheet spriteSheet, int frame, EntityMesh mesh, Matrix matrix, Vector4 color, bool usePositionBasedUv = false)
    {
        AddImmediateSprite(SheetSprite(spriteSheet, frame) with
        {
            Position = matrix.Translation.ToXzy(),
            Color = color,
            Mesh = mesh,
            Matrix = matrix,
            HasMatrix = true,
            CalculateNormalMatrix = true,
            UsePositionBasedUv = usePositionBasedUv
        });
    }

    #endregion

    #region Setup

    /// <summary>
    /// Loads the renderer's shaders; reload reads them from disk again instead of from the
    /// content cache.
    /// </summary>
    private static void ReloadEffects(bool reload)
    {
        var content = reload
            ? new ContentManager(Globals.Game.Content.ServiceProvider, Globals.Game.Content.RootDirectory)
            : Globals.Game.Content;

        _deferredShader = content.Load<Effect>("effects/Deferred");
        _deferredSpriteBatchedShader = content.Load<Effect>("effects/DeferredSpriteBatched");
        _deferredBatchedEntitiesShader = content.Load<Effect>("effects/DeferredBatchedEntities");
        _lightShader = content.Load<Effect>("effects/Light");
        _lightBatchedShader = content.Load<Effect>("effects/LightBatched");
        _cloudShader = content.Load<Effect>("effects/Cloud");
        _pingShader = content.Load<Effect>("effects/PingPong");
        _ssao2Shader = content.Load<Effect>("effects/Ssao2");
        _fogShader = content.Load<Effect>("effects/Fog");
        _inspectShader = content.Load<Effect>("effects/Inspect");
        _lavaShader = content.Load<Effect>("effects/Lava");
        _grassFieldShader = content.Load<Effect>("effects/GrassField");
        _floorNoiseShader = content.Load<Effect>("effects/FloorNoise");
        _dropShadowBatchedShader = content.Load<Effect>("effects/DropShadowBatched");
        SpriteColorShader = content.Load<Effect>("effects/SpriteColor");
    }

    /// <summary>
    /// A quad over the whole target in clip space, texture (0, 0) at the top left.
    /// </summary>
    private static void SetupScreenQuad()
    {
        if (_screenQuadBuffer != null) return;
        VertexPositionTexture[] vertices =
        [
            new(new Vector3(-1, -1, 0), new Vector2(0, 1)),
            new(new Vector3(-1, 1, 0), new Vector2(0, 0)),
            new(new Vector3(1, 1, 0), new Vector2(1, 0)),
            new(new Vector3(-1, -1, 0), new Vector2(0, 1)),
            new(new Vector3(1, 1, 0), new Vector2(1, 0)),
            new(new Vector3(1, -1, 0), new Vector2(1, 1)),
        ];
        _screenQuadBuffer = new VertexBuffer(_graphics, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
        _screenQuadBuffer.SetData(vertices);
    }

    /// <summary>
    /// One triangle twice the size of the target that covers all of it, for the many light passes.
    /// </summary>
    private static void SetupScreenPolygon()
    {
        if (_screenPolygonBuffer != null) return;
        VertexPositionTexture[] vertices =
        [
            new(new Vector3(-1, -3, 0), new Vector2(0, 2)),
            new(new Vector3(-1, 1, 0), new Vector2(0, 0)),
            new(new Vector3(3, 1, 0), new Vector2(2, 0)),
        ];
        _screenPolygonBuffer = new VertexBuffer(_graphics, VertexPositionTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
        _screenPolygonBuffer.SetData(vertices);
    }

    /// <summary>
    /// The plane entities are drawn on: upright, X from -0.5 to 0.5, Y from 0 to 1, front and back
    /// (four triangles), and its copy for the batches.
    /// </summary>
    private static void SetupEntityPlane()
    {
        _entityPlaneVBuffer ??= CreateTwoSidedPlaneBuffer(false);
        _entityPlaneVMesh ??= RenderBatchedParticles.CreateEntityPlane(false);
    }

    /// <summary>
    /// The entity plane with the texture mirrored left to right.
    /// </summary>
    private static void SetupEntityPlaneFlip()
    {
        _entityPlaneFlipVBuffer ??= CreateTwoSidedPlaneBuffer(true);
        _entityPlaneFlipVMesh ??= RenderBatchedParticles.CreateEntityPlane(true);
    }

    private static VertexBuffer CreateTwoSidedPlaneBuffer(bool flip)
    {
        float left = flip ? 1 : 0, right = flip ? 0 : 1;
        var normal = Vector3.UnitZ;
        var bottomLeft = new VertexPositionNormalTexture(new Vector3(-0.5f, 0, 0), normal, new Vector2(left, 1));
        var topLeft = new VertexPositionNormalTexture(new Vector3(-0.5f, 1, 0), normal, new Vector2(left, 0));
        var topRight = new VertexPositionNormalTexture(new Vector3(0.5f, 1, 0), normal, new Vector2(right, 0));
        var bottomRight = new VertexPositionNormalTexture(new Vector3(0.5f, 0, 0), normal, new Vector2(right, 1));
        VertexPositionNormalTexture[] vertices =
        [
            bottomLeft, topLeft, topRight,
            bottomLeft, topRight, bottomRight,
            bottomLeft, topRight, topLeft,
            bottomLeft, bottomRight, topRight,
        ];
        var buffer = new VertexBuffer(_graphics, VertexPositionNormalTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
        buffer.SetData(vertices);
        return buffer;
    }

    /// <summary>
    /// A flat plane from (0, 0, 0) to (1, 0, 1), facing up, texture (0, 0) at its north-west
    /// corner: map layers are drawn on it.
    /// </summary>
    private static void SetupHorizontalTopLeftPlane()
    {
        if (_horizontalTopLeftPlaneVBuffer != null) return;
        var up = Vector3.UnitY;
        VertexPositionNormalTexture[] vertices =
        [
            new(new Vector3(0, 0, 1), up, new Vector2(0, 1)),
            new(new Vector3(0, 0, 0), up, new Vector2(0, 0)),
            new(new Vector3(1, 0, 0), up, new Vector2(1, 0)),
            new(new Vector3(0, 0, 1), up, new Vector2(0, 1)),
            new(new Vector3(1, 0, 0), up, new Vector2(1, 0)),
            new(new Vector3(1, 0, 1), up, new Vector2(1, 1)),
        ];
        _horizontalTopLeftPlaneVBuffer = new VertexBuffer(_graphics, VertexPositionNormalTexture.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
        _horizontalTopLeftPlaneVBuffer.SetData(vertices);
    }

    #endregion
}
