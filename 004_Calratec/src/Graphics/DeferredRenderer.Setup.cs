/*
 * Builds every GPU render target and blend state of the deferred renderer at the size of the
 * current viewport, and on the first call only it also loads effects, textures, geometry and the
 * directional lights. Each target and blend state is disposed and replaced, so calling Setup again
 * after the viewport changes rebuilds everything at the new size instead of keeping stale
 * surfaces. The four full-resolution geometry targets go into DeferredBinding in a fixed slot
 * order, and the blend states configure targets 1 to 3 by that same order. The one-time block is
 * guarded by _initialSetupDone, and _initialized is set only when it has finished.
 */
using System.Collections.Generic;
using System.Linq;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.IMEHelper;

namespace Calratec.Graphics
{
    /// <summary>
    /// Manages the deferred rendering pipeline.
    /// </summary>
    public static partial class DeferredRenderer
    {
        /// <summary>
        /// Sets up the initial deferred renderer. Re-runs tasks as needed according to parameters.
        /// </summary>
        /// <param name="graphics">Graphics device to use.</param>
        public static void Setup(GraphicsDevice graphics)
        {
            _graphics = graphics;
            // The sprite batch is created once and kept across later calls, since it does not
            // depend on the viewport size.
            if (_spriteBatch == null) _spriteBatch = new SpriteBatch(_graphics);
            
            // All sizes come from the viewport, so the caller must set the viewport to the final
            // back-buffer size before calling Setup.
            _renderWidth = _graphics.Viewport.Width;
            _renderHeight = _graphics.Viewport.Height;
            
            var scale = Globals.RenderScale;
            // Integer division truncates: a 1920 pixel width with a scale of 2 gives 960, and 1000
            // with a scale of 3 gives 333. A scale of zero would throw here.
            int actualWidth = _renderWidth / scale;
            int actualHeight = _renderHeight / scale;

            // The cast truncates toward zero. For example, if BloomRenderScale were 4, a 1920 by
            // 1080 viewport would give a 480 by 270 bloom target.
            int bloomWidth = (int)(_renderWidth / BloomRenderScale);
            int bloomHeight = (int)(_renderHeight / BloomRenderScale);
            
            // The second bloom level divides by the square root of the scale, which puts it
            // halfway between full and bloom resolution in log terms: with a scale of 4 it divides
            // by 2, so 1920 becomes 960.
            double sqrtBloom = System.Math.Sqrt(BloomRenderScale);
            
            int bloomWidth2 = (int)(_renderWidth / sqrtBloom);
            int bloomHeight2 = (int)(_renderHeight / sqrtBloom);

            // Depth-of-field sizes follow the same pattern as bloom, using DofRenderScale.
            int dofWidth = (int)(_renderWidth / DofRenderScale);
            int dofHeight = (int)(_renderHeight / DofRenderScale);
            
            double sqrtDof = System.Math.Sqrt(DofRenderScale);
            
            int dofWidth2 = (int)(_renderWidth / sqrtDof);
            int dofHeight2 = (int)(_renderHeight / sqrtDof);

            // The null-conditional Dispose covers the first call, when no target exists yet. On
            // later calls it frees the GPU memory of the old size before the replacement is
            // allocated.
            _pingTexture?.Dispose();
            // Ping, pong and light-pass targets use reduced resolution and HalfVector4 so they can
            // hold values above 1. PreserveContents keeps their pixels when another target is
            // bound in between, which the temp target below does not get.
            _pingTexture = new RenderTarget2D(_graphics, actualWidth, actualHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            _pongTexture?.Dispose();
            _pongTexture = new RenderTarget2D(_graphics, actualWidth, actualHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            _lightPassTexture?.Dispose();
            _lightPassTexture = new RenderTarget2D(_graphics, actualWidth, actualHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            _tempTexture?.Dispose();
            _tempTexture = new RenderTarget2D(_graphics, actualWidth, actualHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            _ssaoTexture?.Dispose();
            // The SSAO target stays at full render resolution and holds one 32-bit float per
            // pixel.
            _ssaoTexture = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.Single, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            
            _bloomPingTexture?.Dispose();
            // Both bloom levels preserve contents, so a pass can return to a bloom target and keep
            // what it drew there earlier.
            _bloomPingTexture = new RenderTarget2D(_graphics, bloomWidth, bloomHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            _bloomPongTexture?.Dispose();
            _bloomPongTexture = new RenderTarget2D(_graphics, bloomWidth, bloomHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            
            _bloomPingTexture2?.Dispose();
            _bloomPingTexture2 = new RenderTarget2D(_graphics, bloomWidth2, bloomHeight2, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);
            _bloomPongTexture2?.Dispose();
            _bloomPongTexture2 = new RenderTarget2D(_graphics, bloomWidth2, bloomHeight2, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.PreserveContents);

            // The DoF targets use DiscardContents, so every pass that binds one must redraw all of
            // its pixels.
            _dofPingTexture?.Dispose();
            _dofPingTexture = new RenderTarget2D(_graphics, dofWidth, dofHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            _dofPongTexture?.Dispose();
            _dofPongTexture = new RenderTarget2D(_graphics, dofWidth, dofHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            
            _dofPingTexture2?.Dispose();
            // Of the DoF targets, only this one requests a mipmap chain.
            _dofPingTexture2 = new RenderTarget2D(_graphics, dofWidth2, dofHeight2, true, SurfaceFormat.HalfVector4,  DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            _dofPongTexture2?.Dispose();
            _dofPongTexture2 = new RenderTarget2D(_graphics, dofWidth2, dofHeight2, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            
            _dofHqTexture?.Dispose();
            _dofHqTexture = new RenderTarget2D(_graphics, actualWidth, actualHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            
            _depthMap?.Dispose();
            // Depth maps are one float channel at full render resolution, each with its own
            // depth-stencil buffer.
            _depthMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.Single, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            _topDownDepthMap?.Dispose();
            _topDownDepthMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.Single, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            _normalMap?.Dispose();
            // Normal and metallic targets have no depth buffer. Metallic uses 8-bit Color, while
            // normals keep half-float precision.
            _normalMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.HalfVector4, DepthFormat.None, 0, RenderTargetUsage.DiscardContents);
            _metallicMap?.Dispose();
            _metallicMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.DiscardContents);
            
            var positionMapFormat = SurfaceFormat.HalfVector4;
            // Both conditions must hold. For example, 3840 wide with a CameraScale of 4 gives 960,
            // which is at least 512, so the map switches to 32-bit floats; with a scale of 8 it
            // gives 480 and stays half precision. A 1920 width never qualifies.
            if (_renderWidth > 3000 && _renderWidth / Globals.CameraScale >= 512) // Higher precision fallback for the highest resolutions
            {
                positionMapFormat = SurfaceFormat.Vector4;
            }
            
            _positionMap?.Dispose();
            _positionMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, positionMapFormat, DepthFormat.None, 0, RenderTargetUsage.DiscardContents);
            _albedoMap?.Dispose();
            // Albedo is the only one of the four bound geometry targets that has a depth buffer,
            // and it has no stencil.
            _albedoMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24, 0, RenderTargetUsage.DiscardContents);
            _topDownPositionMap?.Dispose();
            _topDownPositionMap = new RenderTarget2D(_graphics, _renderWidth, _renderHeight, false, SurfaceFormat.HalfVector4, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
            
            _floorNoiseRenderTarget?.Dispose();
            // The floor noise target is a fixed 1024 by 1024, whatever the viewport size.
            _floorNoiseRenderTarget = new RenderTarget2D(_graphics, 1024, 1024, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.DiscardContents);
            
            // Slot order matters: albedo is target 0, position 1, normal 2 and metallic 3. Every
            // blend state below sets targets 1 to 3 by these indices, and its top-level properties
            // apply to target 0.
            DeferredBinding[0] = _albedoMap;
            DeferredBinding[1] = _positionMap;
            DeferredBinding[2] = _normalMap;
            DeferredBinding[3] = _metallicMap;
            
            _deferredBlendState?.Dispose();
            // Albedo blends colour non-premultiplied. Alpha uses Max, which ignores the blend
            // factors, so it keeps the larger of the source and destination alpha.
            _deferredBlendState = new BlendState()
            {
                IndependentBlendEnable = true,
                AlphaBlendFunction = BlendFunction.Max,
                AlphaDestinationBlend = Blend.BlendFactor,
                AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
                BlendFactor = BlendState.NonPremultiplied.BlendFactor,
                ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
                ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
                ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
            };
            // For position, normal and metallic, One/Zero replaces the stored value with the last
            // drawn fragment, whatever its alpha.
            _deferredBlendState[1].ColorSourceBlend = Blend.One;
            _deferredBlendState[1].AlphaSourceBlend = Blend.One;
            _deferredBlendState[1].ColorDestinationBlend = Blend.Zero;
            _deferredBlendState[1].AlphaDestinationBlend = Blend.Zero;
            _deferredBlendState[2].ColorSourceBlend = Blend.One;
            _deferredBlendState[2].AlphaSourceBlend = Blend.One;
            _deferredBlendState[2].ColorDestinationBlend = Blend.Zero;
            _deferredBlendState[2].AlphaDestinationBlend = Blend.Zero;
            _deferredBlendState[3].ColorSourceBlend = Blend.One;
            _deferredBlendState[3].AlphaSourceBlend = Blend.One;
            _deferredBlendState[3].ColorDestinationBlend = Blend.Zero;
            _deferredBlendState[3].AlphaDestinationBlend = Blend.Zero;
            
            _deferredLightPassBlendState?.Dispose();
            // With IndependentBlendEnable off, this single additive One/One rule applies to every
            // bound target, so light contributions add up.
            _deferredLightPassBlendState = new BlendState()
            {
                IndependentBlendEnable = false,
                AlphaSourceBlend = Blend.One,
                AlphaDestinationBlend = Blend.One,
                AlphaBlendFunction = BlendFunction.Add,
                ColorSourceBlend = Blend.One,
                ColorDestinationBlend = Blend.One,
                ColorBlendFunction = BlendFunction.Add,
                BlendFactor = Color.White,
            };
                        
            _entityBlendState?.Dispose();
            _entityBlendState = new BlendState()
            {
                IndependentBlendEnable = true,
                AlphaBlendFunction = BlendFunction.Max,
                AlphaDestinationBlend = Blend.BlendFactor,
                AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
                BlendFactor = BlendState.NonPremultiplied.BlendFactor,
                ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
                ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
                ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
            };
            // Entity draws blend position and normal non-premultiplied, so translucent entity
            // pixels mix with what is beneath them instead of replacing it. Alpha keeps the
            // maximum.
            _entityBlendState[1].AlphaBlendFunction = BlendFunction.Max;
            _entityBlendState[1].AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend;
            _entityBlendState[1].AlphaDestinationBlend = BlendState.NonPremultiplied.AlphaDestinationBlend;
            _entityBlendState[1].ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction;
            _entityBlendState[1].ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend;
            _entityBlendState[1].ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend;
            _entityBlendState[2].AlphaBlendFunction = BlendFunction.Max;
            _entityBlendState[2].AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend;
            _entityBlendState[2].AlphaDestinationBlend = BlendState.NonPremultiplied.AlphaDestinationBlend;
            _entityBlendState[2].ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction;
            _entityBlendState[2].ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend;
            _entityBlendState[2].ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend;
            // Metallic is still overwritten outright for entities.
            _entityBlendState[3].ColorSourceBlend = Blend.One;
            _entityBlendState[3].AlphaSourceBlend = Blend.One;
            _entityBlendState[3].ColorDestinationBlend = Blend.Zero;
            _entityBlendState[3].AlphaDestinationBlend = Blend.Zero;
            
            _particleBlendState?.Dispose();
            _particleBlendState = new BlendState()
            {
                IndependentBlendEnable = true,
                AlphaBlendFunction = BlendFunction.Max,
                AlphaDestinationBlend = Blend.BlendFactor,
                AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
                BlendFactor = BlendState.NonPremultiplied.BlendFactor,
                ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
                ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
                ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
            };
            _particleBlendState[1].AlphaBlendFunction = BlendFunction.Max;
            _particleBlendState[1].AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend;
            _particleBlendState[1].AlphaDestinationBlend = BlendState.NonPremultiplied.AlphaDestinationBlend;
            _particleBlendState[1].ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction;
            _particleBlendState[1].ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend;
            _particleBlendState[1].ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend;
            _particleBlendState[2].AlphaBlendFunction = BlendFunction.Max;
            _particleBlendState[2].AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend;
            _particleBlendState[2].AlphaDestinationBlend = BlendState.NonPremultiplied.AlphaDestinationBlend;
            _particleBlendState[2].ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction;
            _particleBlendState[2].ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend;
            _particleBlendState[2].ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend;
            _particleBlendState[2].AlphaBlendFunction = BlendFunction.Max;
            // For particles, metallic colour adds the source at full weight onto the destination
            // scaled by inverse source alpha, while its alpha is replaced by the source alpha.
            _particleBlendState[3].ColorSourceBlend = Blend.One;
            _particleBlendState[3].AlphaSourceBlend = Blend.One;
            _particleBlendState[3].ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction;
            _particleBlendState[3].ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend;
            _particleBlendState[3].AlphaDestinationBlend = Blend.Zero;
            _particleBlendState[3].ColorWriteChannels = ColorWriteChannels.All;
            
            _fogBlendState?.Dispose();
            _fogBlendState = new BlendState()
            {
                IndependentBlendEnable = true,
                AlphaBlendFunction = BlendFunction.Max,
                AlphaDestinationBlend = Blend.BlendFactor,
                AlphaSourceBlend = BlendState.NonPremultiplied.AlphaSourceBlend,
                BlendFactor = BlendState.NonPremultiplied.BlendFactor,
                ColorBlendFunction = BlendState.NonPremultiplied.ColorBlendFunction,
                ColorDestinationBlend = BlendState.NonPremultiplied.ColorDestinationBlend,
                ColorSourceBlend = BlendState.NonPremultiplied.ColorSourceBlend,
            };
            // Fog writes nothing to position, normal or metallic, so it changes only the albedo
            // target. The blend factors set on target 3 have no effect while its writes are off.
            _fogBlendState[1].ColorWriteChannels = ColorWriteChannels.None;
            _fogBlendState[2].ColorWriteChannels = ColorWriteChannels.None;
            _fogBlendState[3].ColorSourceBlend = Blend.One;
            _fogBlendState[3].AlphaSourceBlend = Blend.One;
            _fogBlendState[3].ColorDestinationBlend = Blend.Zero;
            _fogBlendState[3].AlphaDestinationBlend = Blend.Zero;
            _fogBlendState[3].ColorWriteChannels = ColorWriteChannels.None;

            for (int i = 0; i < RandomAngle.Length; i++)
            {
                // The values are evenly spaced, not random: n entries run from 0 up to, but not
                // including, π/4. With 4 entries they are 0, π/16, π/8 and 3π/16.
                RandomAngle[i] = MathHelper.PiOver4 * ((float) i / RandomAngle.Length);
            }
            for (int i = 0; i < RandomStep.Length; i++)
            {
                // The values are fractions from 0 to just under 1. With 4 entries they are 0,
                // 0.25, 0.5 and 0.75.
                RandomStep[i] = i / (float) RandomStep.Length;
            }
            
            // This list and DebugTextureNames are matched by position, so a new built-in texture
            // needs its name at the same index in the other list.
            List<Texture2D> debugTextures = new List<Texture2D>()
            {
                null,
                _depthMap, _topDownDepthMap, _normalMap, _metallicMap, _positionMap, _topDownPositionMap, _albedoMap,
                _ssaoTexture, _pingTexture, _pongTexture,
                _bloomPingTexture2, _bloomPongTexture2, _bloomPingTexture, _bloomPongTexture, 
                _dofPingTexture2, _dofPongTexture2, _dofPingTexture, _dofPongTexture,
                _tempTexture,
                SpotLight.ShadowMap
            };
            DebugTextureNames = new List<string>
            {
                "",
                "Depth", "TopDownDepth", "Normal", "Metallic", "Position", "TopDownPosition", "AlbedoMap",
                "HBOA++", "Ping", "Pong", 
                "BloomTop2", "BloomBase2", "BloomTop", "BloomBase",
                "DofTop2", "DofBase2", "DofTop", "DofBase",
                "Temp",
                "SpotLightShadowMap"
            };
            // Entries past the built-in count in the previous list are carried over, so textures
            // added elsewhere survive a rebuild. The built-in positions point at the newly created
            // targets. On the first call the old list is no longer than the new one, so nothing is
            // copied.
            for (int i = debugTextures.Count; i < DebugTextures.Count; i++)
            {
                debugTextures.Add(DebugTextures[i]);
            }
            DebugTextures = debugTextures;
            
            // Light render targets are rebuilt on every call, together with the screen-sized
            // targets.
            PointLight.SetUpRenderTargets(_graphics);
            SpotLight.SetUpRenderTargets(_graphics);
            
            // Everything below runs only on the first call. Later calls only rebuild the
            // size-dependent resources above.
            if (_initialSetupDone) return;
            
            // Effects are loaded before the flag is set. If anything below throws,
            // _initialSetupDone is already true, so a retry will not repeat this block.
            ReloadEffects(false);
            _initialSetupDone = true;

            _basicShader = new BasicEffect(_graphics);
            _cloudTexture = Content.Texture("media/weather/clouds");
            // The cloud offset is random in the 0 to 10000 range on x and y for each run, and z
            // and w stay 0.
            CloudBaseOffset = new Vector4((float) Globals.ParticleRandom.NextDouble() * 10000, (float) Globals.ParticleRandom.NextDouble() * 10000, 0, 0);
            _gridTexture = Content.Texture("media/rendering/grid");
            _laserTexture = Content.Texture("media/rendering/laser");
            _causticsTexture = Content.Texture("media/rendering/caustics");
            _waterHeightMapTexture = Content.Texture("media/rendering/water");
            
            // Shared vertex and index buffers are built once and are not rebuilt when the viewport
            // size changes.
            SetupScreenPolygon();
            SetupEntityPlane();
            SetupEntityPlaneFlip();
            SetupIndexedBasePlane();
            SetupHorizontalTopLeftPlane();
            SetupVerticalCenteredPlane();
            SetupHorizontalCenteredPlane();
            SetupHorizontalLeftCenteredPlane();
            SetupCenteredCircle();
            SetupCenteredCylinder();
            SetupScreenQuad();
            SetupAabbCube();
            
            SetupConeLightVertexBuffer(false);
            
            SetupBatchRenderers();
            
            GenerateFloorNoiseTexture();
            
            /* Directional Light Setup */
            Sun = new DirectionalLight(new Vector3(-0.25622892f, 0.76806307f, 0.58687806f) /* Rough Noon Position */, new Vector3(0.3f));
            Moon = new DirectionalLight(new Vector3(-0.25622892f, 0.76806307f, 0.58687806f), new Vector3(0.3f)) {Enabled = false};
            DirectionalLights.Add(Sun);
            DirectionalLights.Add(Moon);
            
            // _initialized is set only after all one-time resources and lights exist.
            _initialized = true;
        }
    }
}
