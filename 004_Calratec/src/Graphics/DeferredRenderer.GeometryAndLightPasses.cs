/*
 * Runs the geometry and lighting passes of the deferred renderer. RenderDeferred binds the world
 * render texture and material maps to the deferred shader, clears DeferredBinding, and draws
 * terrain, sprites, entities, particles and debug overlays in one of two branches: perspective
 * when Mode is 1, top-down otherwise. RenderDirectionalLights, RenderCloud and RenderPointLights
 * read _normalMap, _positionMap, _albedoMap and _metallicMap and draw one full-screen pass per
 * light. Point lights from entity systems and VFX all reuse one SharedPointLight, whose fields are
 * overwritten before each pass. The shared DrawingShadows flag is set true only around shadow-map
 * renders.
 */
using System;
using System.Runtime.InteropServices;
using Calratec.GameModels;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;
using Shared.Entity.Components;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace Calratec.Graphics
{
    public static partial class DeferredRenderer
    {
        /// <summary>
        /// Sets DrawingShadows for the whole loop and clears it afterwards, so the flag is true
        /// only while DoShadowMapRender runs. Disabled lights get no shadow map.
        /// </summary>
        private static void RenderDirectionalShadowMaps()
        {
            DrawingShadows = true;

            foreach (var light in DirectionalLights)
            {
                if (!light.Enabled) continue;

                light.DoShadowMapRender(_graphics, _lightShader);
            }

            DrawingShadows = false;
        }



        private static void RenderDeferred()
        {
            // resolutionScale is the part of the rendered texture that is sampled, and each UV
            // offset is half of the remainder, which centres that part. For example, CameraScale 2
            // and ZoomScale 2.5 give 0.8, so the offset is 0.1 on each side. A scale of 1 gives
            // offset 0, and a scale above 1 gives a negative offset.
            var resolutionScale = Globals.CameraScale / Globals.ZoomScale;
            var uvOffsetX = (1.0f - resolutionScale) / 2.0f; // Amount of pixels that would fall out of screen
            var uvOffsetY = (1.0f - resolutionScale) / 2.0f; // Amount of pixels that would fall out of screen

            // The null-conditional calls skip parameters that the compiled effect lacks.
            // AlbedoTexture and TextureTransform below use plain indexing, so those two must exist
            // in the effect.
            _deferredShader.Parameters["GridTexture"]?.SetValue(_gridTexture);

            _deferredShader.Parameters["NormalMap"]?.SetValue(Globals.Game.NormalMap);
            _deferredShader.Parameters["MetallicMap"]?.SetValue(Globals.Game.MetallicMap);

            // Sample portion of world
            _deferredShader.Parameters["AlbedoTexture"]
                .SetValue(Globals.Game.RenderedTexture);
            // xy is the per-pixel UV step shrunk by the resolution scale, and zw is the centring
            // offset. With a width of 1920 and a scale of 0.8, x is 0.8 / 1920.
            _deferredShader.Parameters["TextureTransform"].SetValue(new Vector4(
                1.0f / Globals.Game.RenderedTexture.Width * (Globals.CameraScale / Globals.ZoomScale),
                1.0f / Globals.Game.RenderedTexture.Height * (Globals.CameraScale / Globals.ZoomScale),
                uvOffsetX,
                uvOffsetY
            ));


            // Change binding
            _graphics.SetRenderTargets(DeferredBinding);
            // Colour clears to all zeros, depth to 1 (the far plane) and stencil to 0. Pixels that
            // nothing writes therefore stay zero in every bound target.
            _graphics.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, default(Vector4), 1, 0);

            // Runs in both modes. In Mode 1 the Camera·Projection product below is taken right
            // after this call and before GenerateFirstPerson, so OrtoCameraProjection holds the
            // matrices as this call leaves them.
            GenerateSkewedTopDownView(Height);

            // Perspective branch: it uses the _Perspective techniques and a full-map albedo
            // texture, and it has no parallax layers or grass fields.
            if (Mode == 1)
            {
                _deferredShader.CurrentTechnique = _deferredShader.Techniques["Terrain_Perspective"];

                Matrix.Multiply(ref Camera, ref Projection, out _cameraProjection);
                _deferredShader.Parameters["OrtoCameraProjection"].SetValue(_cameraProjection);
                _deferredShader.Parameters["FullAlbedoTexture"].SetValue(OldInteriorWorldHandler.MainWorld.Map.FullTexture);


                GenerateFirstPerson();
                // The three shaders get camera parameters after the camera matrices are rebuilt
                // and before any draw that uses them.
                SetupCameraProjectionParameters(_deferredShader);
                SetupCameraProjectionParameters(_deferredSpriteBatchedShader);
                SetupCameraProjectionParameters(_deferredBatchedEntitiesShader);
                // Lava terrain is drawn before the world terrain, which uses the
                // Terrain_Perspective technique chosen above.
                DrawLavaTerrain(_lavaShader);
                DrawWorld(_deferredShader);

                // Switches to the sprite technique before layers and items, which are drawn after
                // the terrain with the same shader.
                _deferredShader.CurrentTechnique = _deferredShader.Techniques["Sprite_Perspective"];

                DrawWorldLayers(_deferredShader);

                DrawWorldItems(_deferredShader);
                DrawEntitySpacs(_deferredSpriteBatchedShader);

                // Re-draw on top of opaque
                _graphics.BlendState = _entityBlendState;
                DrawEntities(_deferredShader, forSunLight: false, _deferredBatchedEntitiesShader);
                DrawConstructionSites(_deferredSpriteBatchedShader, onlyPegs: false);
                DrawProjectiles(_deferredShader);
                DrawCrops(_deferredSpriteBatchedShader);
                DrawLaserBeams(_deferredShader);


                // Particles and VFX are drawn last, under their own blend state, after every solid
                // object has written to the targets.
                _graphics.BlendState = _particleBlendState;
                DrawParticles(_deferredSpriteBatchedShader);
                DrawVfxSpritesAnimations(_deferredSpriteBatchedShader);
                DrawVfxSpacAnimations(_deferredSpriteBatchedShader);

                // The depth-stencil and rasterizer states stay set on the device after this method
                // returns, so later passes inherit them unless they change them.
                _graphics.DepthStencilState = DepthStencilState.Default;

                _graphics.RasterizerState = RasterizerState.CullCounterClockwise;


                // The hitbox and light-source debug overlays come after the state reset, so they
                // draw with default depth testing and counter-clockwise culling.
                if (Globals.GameProperties.ShowHitBoxes)
                {
                    DrawHitboxes(_deferredShader);
                }

                if (Globals.GameProperties.ShowPointLightSources)
                {
                    DrawPointLightSources(_deferredShader);
                }
            }
            else
            {

                // The tile grid takes priority over the floor-noise setting. A FloorNoise setting
                // of 0 selects Terrain_SampleNoise, and any other value selects plain Terrain.
                if (Globals.GameProperties.DrawTileGrid)
                {
                    _deferredShader.CurrentTechnique = _deferredShader.Techniques["TerrainGrid"];
                }
                else if (GameUserSettings.GraphicsSettings.FloorNoise == 0)
                {
                    _deferredShader.CurrentTechnique = _deferredShader.Techniques["Terrain_SampleNoise"];
                }
                else
                {
                    _deferredShader.CurrentTechnique = _deferredShader.Techniques["Terrain"];
                }

                SetupCameraProjectionParameters(_deferredShader);
                SetupCameraProjectionParameters(_deferredSpriteBatchedShader);
                SetupCameraProjectionParameters(_deferredBatchedEntitiesShader);
                DrawLavaTerrain(_lavaShader);
                DrawWorld(_deferredShader);


                _deferredShader.CurrentTechnique = _deferredShader.Techniques["Sprite"];

                // FloorNoise is enabled only for the parallax layers and turned off right after,
                // so the world layers, items and entities drawn next do not receive it.
                _deferredShader.Parameters["FloorNoise"].SetValue(FloorNoise);
                DrawParallaxLayers(_deferredShader, false);
                _deferredShader.Parameters["FloorNoise"]?.SetValue(false);

                DrawWorldLayers(_deferredShader);
                DrawWorldItems(_deferredShader);
                DrawEntitySpacs(_deferredSpriteBatchedShader);
                // Grass fields and parallax layers are drawn only in this top-down branch.
                DrawGrassFields();

                // Re-draw on top of opaque
                _graphics.BlendState = _entityBlendState;
                DrawEntities(_deferredShader, forSunLight: false, _deferredBatchedEntitiesShader);
                DrawConstructionSites(_deferredSpriteBatchedShader, onlyPegs: false);
                DrawProjectiles(_deferredShader);
                DrawCrops(_deferredSpriteBatchedShader);
                DrawLaserBeams(_deferredShader);

                _graphics.BlendState = _particleBlendState;
                DrawParticles(_deferredSpriteBatchedShader);
                DrawVfxSpritesAnimations(_deferredSpriteBatchedShader);
                DrawVfxSpacAnimations(_deferredSpriteBatchedShader);


                _graphics.DepthStencilState = DepthStencilState.Default;

                _graphics.RasterizerState = RasterizerState.CullCounterClockwise;

                if (Globals.GameProperties.ShowHitBoxes)
                {
                    DrawHitboxes(_deferredShader);
                }

                if (Globals.GameProperties.ShowPointLightSources)
                {
                    DrawPointLightSources(_deferredShader);
                }
            }



        }

        /// <summary>
        /// Returns before touching the shader when there are no directional lights. The technique
        /// and G-buffer samplers are set once and shared by every light pass in the loop. Roughness
        /// is lowered by wetness: a Roughness of 0.8 with a Wetness of 0.3 sends 0.5.
        /// </summary>
        private static void RenderDirectionalLights()
        {

            if (DirectionalLights.Count == 0) return;

            if (FogVolumetricEnabled)
            {
                _lightShader.CurrentTechnique = _lightShader.Techniques["DirectionalFog"];
            }
            else
            {
                _lightShader.CurrentTechnique = _lightShader.Techniques["Directional"];

            }

            // Sampler textures
            _lightShader.Parameters["Normals"].SetValue(_normalMap);
            _lightShader.Parameters["Positions"].SetValue(_positionMap);
            _lightShader.Parameters["AlbedoMap"].SetValue(_albedoMap);
            _lightShader.Parameters["Metallic"].SetValue(_metallicMap);

            _lightShader.Parameters["CameraPosition"].SetValue(GetCameraPos());
            _lightShader.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset());
            _lightShader.Parameters["Metalness"]?.SetValue(Metallness);
            _lightShader.Parameters["Roughness"]?.SetValue(Roughness - GameState.Wetness);

            // Draw each lights
            foreach (var light in DirectionalLights)
            {
                // Each enabled light writes its parameters into both the plain and the batched
                // light shader, but only _lightShader is drawn here.
                if (!light.Enabled) continue;
                // Set parameters
                light.SetupLightRender(_graphics, _lightShader);
                light.SetupLightRender(_graphics, _lightBatchedShader);

                // Draw using lightshader
                DrawScreenLightPass(_lightShader);
            }
        }

        /// <summary>
        /// Shades clouds over the G-buffer for each directional light. Each light's result is
        /// accumulated through a PingPong call with the Sum technique on _pingShader. The counter
        /// is post-incremented, so each call receives a new index.
        /// </summary>
        private static void RenderCloud()
        {
            _cloudShader.Parameters["WorldPositionOffset"].SetValue(GetWorldPositionOffset());

            // The xy scroll grows linearly with game minutes at 129.7 and -102.3 per minute, so
            // after 2 minutes it is (259.4, -204.6). zw is a fixed 0.0003 scale.
            var basicTransform = new Vector4(
                (float)Globals.GameTime.TotalGameTime.TotalMinutes * 129.7f,
                (float)Globals.GameTime.TotalGameTime.TotalMinutes * -102.3f,
                0.0003f,
                0.0003f
            );

            // CloudBaseOffset is added to all four components, so its z and w also change the
            // texture scale.
            basicTransform += CloudBaseOffset;

            _cloudShader.Parameters["TextureTransform"].SetValue(basicTransform);

            _cloudShader.Parameters["Normals"].SetValue(_normalMap);
            _cloudShader.Parameters["Positions"].SetValue(_positionMap);
            _cloudShader.Parameters["AlbedoTexture"].SetValue(_cloudTexture);

            // The three sine phases are 0, 2π/3 and 4π/3, a third of a cycle apart. Dividing
            // seconds by 100 makes one full cycle last about 628 seconds. Three sines spaced this
            // way always sum to zero.
            var divide = Globals.GameTime.TotalGameTime.TotalSeconds / 100d;
            CloudWeights = new Vector3(
                (float)Math.Sin(divide + 0),
                (float)Math.Sin(divide + 2.0943951023931953),
                (float)Math.Sin(divide + 4.1887902047863905)
            );
            _cloudShader.Parameters["Weights"].SetValue(CloudWeights);
            _cloudShader.Parameters["CloudStart"].SetValue(CloudStart);
            // The shader receives an end value rather than the width: CloudStart 10 with
            // CloudWidth 5 sends CloudEnd 15.
            _cloudShader.Parameters["CloudEnd"].SetValue(CloudStart + CloudWidth);
            _cloudShader.Parameters["CloudStrength"].SetValue(CloudStrength);

            _pingShader.CurrentTechnique = _pingShader.Techniques["Sum"];
            _pingShader.Parameters["InputTexture"].SetValue(_tempTexture);

            // Every entry in DirectionalLights is processed here; there is no Enabled check in
            // this loop.
            foreach (var directionalLight in DirectionalLights)
            {
                directionalLight.SetupLightRender(_graphics, _cloudShader);
                PingPong(_cloudShader, _tempTexture, _pingPongCounter++);
            }
        }

        /// <summary>
        /// Draws point lights from four sources in order: the PointLights list, the active entity
        /// system, each exterior world's entity system and complex entities, then VFX light
        /// sources. Each light can render a shadow map first. The technique is chosen after
        /// DoShadowMapRender, which receives the same _lightShader, so the screen pass always runs
        /// with a Point technique whatever the shadow render left set.
        /// </summary>
        private static void RenderPointLights()
        {
            _lightShader.Parameters["Normals"].SetValue(_normalMap);
            _lightShader.Parameters["Positions"].SetValue(_positionMap);
            _lightShader.Parameters["AlbedoMap"].SetValue(_albedoMap);
            _lightShader.Parameters["Metallic"].SetValue(_metallicMap);

            _lightShader.Parameters["CameraPosition"].SetValue(GetCameraPos());
            _lightShader.Parameters["Metalness"]?.SetValue(Metallness);
            _lightShader.Parameters["Roughness"]?.SetValue(Roughness - GameState.Wetness);

            _lightShader.Parameters["LightFallOffTweakDistanceMult"]?.SetValue(TestLightFallOffTweakDistanceMult);
            _lightShader.Parameters["LightBandingMode"]?.SetValue(LightBandingMode);

            // GammaInverse is written only when gamma mixing is on; otherwise the parameter keeps
            // its last value.
            if (GammaLightMixing)
                _lightShader.Parameters["GammaInverse"].SetValue(GammaLightMixingAmount);

            // Render all lights normally
            foreach (var pointLight in PointLights)
            {
                if (!pointLight.Enabled) continue;

                DrawingShadows = true;
                pointLight.DoShadowMapRender(_graphics, _lightShader);
                DrawingShadows = false;

                _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointGamma"] : _lightShader.Techniques["Point"];
                pointLight.SetupLightRender(_graphics, _lightShader);
                pointLight.SetupLightRender(_graphics, _lightBatchedShader);

                DrawScreenLightPass(_lightShader);
            }

            // Render player point light
            var es = WorldHandler.GetEntitySystem();

            // The index runs up to and including HighestActiveMaxPossible. Slots without the
            // LightSource flag, and lights that are not Point type, are skipped.
            for (int i = 0; i <= es.HighestActiveMaxPossible; i++)
            {
                if (!es.Mask[i].HasFlags(Shared.Entity.Components.Component.LightSource)) continue;

                ref var lightComponent = ref es.LightSourceComponent[i];

                if (lightComponent.Type != Shared.Entity.Components.LightSourceComponentType.Point) continue;

                // SharedPointLight is reused for every entity light, so every field a pass reads
                // is overwritten here. The hardness falloff is 1.5 times the radius: a radius of
                // 10 gives 15.
                SharedPointLight.Position = es.General[i].Position.ToXzy() + lightComponent.Offset;
                SharedPointLight.Offset = Vector3.Zero;
                SharedPointLight.Color = lightComponent.Color;
                SharedPointLight.Attenuation = lightComponent.Attenuation;
                SharedPointLight.Hardness = lightComponent.Hardness;
                SharedPointLight.LightFallOffDistance = lightComponent.Radius;
                SharedPointLight.LightHardnessFallOffDistance = lightComponent.Radius * 1.5f;
                // Set before the shadow render so that DoShadowMapRender for this light sees the
                // entity's own choice.
                PointLightEntityShadowsEnabled = lightComponent.DrawEntityShadows;

                // A shadow map is rendered only when the component requests one and QuickRender is
                // off. Otherwise the NoShadows technique is used and no shadow map is rendered.
                if (lightComponent.DrawShadows && !Globals.GameProperties.QuickRender)
                {
                    // SkipEntityId is not cleared between lights; it keeps the last index assigned
                    // until it is reset to -1 after all entity loops.
                    if (!lightComponent.SelfShadow)
                        SkipEntityId = i;

                    DrawingShadows = true;
                    SharedPointLight.DoShadowMapRender(_graphics, _lightShader);
                    DrawingShadows = false;
                    _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointGamma"] : _lightShader.Techniques["Point"];
                }
                else
                {
                    _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointNoShadowsGamma"] : _lightShader.Techniques["PointNoShadows"];
                }

                SharedPointLight.SetupLightRender(_graphics, _lightShader);
                SharedPointLight.SetupLightRender(_graphics, _lightBatchedShader);

                DrawScreenLightPass(_lightShader);

                if (i == Globals.Game.Player.Eid)
                {
                    _ = Globals.Game.Player.Removed;
                }
            }

            // Exterior lights are added only in Exterior mode with a loaded World. The world's
            // top-left corner is added to each position so lights land at their world's place.
            if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior && ExteriorWorldHandler.World != null)
            {
                foreach (var world in ExteriorWorldHandler.ExteriorWorlds.Values)
                {
                    // This will make it so that the light are drawn using the world rectangle offset of the selected world
                    var rectangleWorldOffset = world.Bounds.TopLeft.ToVector3Xz();

                    es = world.WorldData.EntitySystem;

                    // These loops stop before HighestActive. Entities carrying the Player
                    // component are skipped in this entity system.
                    for (int i = 0; i < es.HighestActive; i++)
                    {
                        if (!es.Mask[i].HasFlags(Shared.Entity.Components.Component.LightSource)) continue;
                        if (es.Mask[i].HasFlags(Shared.Entity.Components.Component.Player)) continue;

                        ref var lightComponent = ref es.LightSourceComponent[i];

                        if (lightComponent.Type != Shared.Entity.Components.LightSourceComponentType.Point) continue;

                        SharedPointLight.Position = es.General[i].Position.ToXzy() + lightComponent.Offset + rectangleWorldOffset;
                        SharedPointLight.Offset = Vector3.Zero;
                        SharedPointLight.Color = lightComponent.Color;
                        SharedPointLight.Attenuation = lightComponent.Attenuation;
                        SharedPointLight.Hardness = lightComponent.Hardness;
                        SharedPointLight.LightFallOffDistance = lightComponent.Radius;
                        SharedPointLight.LightHardnessFallOffDistance = lightComponent.Radius * 1.5f;
                        PointLightEntityShadowsEnabled = lightComponent.DrawEntityShadows;

                        if (lightComponent.DrawShadows && !Globals.GameProperties.QuickRender)
                        {
                            if (!lightComponent.SelfShadow)
                                SkipEntityId = i;

                            DrawingShadows = true;
                            SharedPointLight.DoShadowMapRender(_graphics, _lightShader);
                            DrawingShadows = false;
                            _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointGamma"] : _lightShader.Techniques["Point"];
                        }
                        else
                        {
                            _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointNoShadowsGamma"] : _lightShader.Techniques["PointNoShadows"];
                        }

                        SharedPointLight.SetupLightRender(_graphics, _lightShader);
                        SharedPointLight.SetupLightRender(_graphics, _lightBatchedShader);

                        DrawScreenLightPass(_lightShader);
                    }

                    // Complex entities follow the same steps, without the Player skip.
                    es = world.ComplexEntities;

                    for (int i = 0; i < es.HighestActive; i++)
                    {
                        if (!es.Mask[i].HasFlags(Shared.Entity.Components.Component.LightSource)) continue;

                        ref var lightComponent = ref es.LightSourceComponent[i];

                        if (lightComponent.Type != Shared.Entity.Components.LightSourceComponentType.Point) continue;

                        SharedPointLight.Position = es.General[i].Position.ToXzy() + lightComponent.Offset + rectangleWorldOffset;
                        SharedPointLight.Offset = Vector3.Zero;
                        SharedPointLight.Color = lightComponent.Color;
                        SharedPointLight.Attenuation = lightComponent.Attenuation;
                        SharedPointLight.Hardness = lightComponent.Hardness;
                        SharedPointLight.LightFallOffDistance = lightComponent.Radius;
                        SharedPointLight.LightHardnessFallOffDistance = lightComponent.Radius * 1.5f;
                        PointLightEntityShadowsEnabled = lightComponent.DrawEntityShadows;

                        if (lightComponent.DrawShadows && !Globals.GameProperties.QuickRender)
                        {
                            if (!lightComponent.SelfShadow)
                                SkipEntityId = i;

                            DrawingShadows = true;
                            SharedPointLight.DoShadowMapRender(_graphics, _lightShader);
                            DrawingShadows = false;
                            _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointGamma"] : _lightShader.Techniques["Point"];
                        }
                        else
                        {
                            _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointNoShadowsGamma"] : _lightShader.Techniques["PointNoShadows"];
                        }

                        SharedPointLight.SetupLightRender(_graphics, _lightShader);
                        SharedPointLight.SetupLightRender(_graphics, _lightBatchedShader);

                        DrawScreenLightPass(_lightShader);
                    }

                }
            }

            // Reset before the VFX lights, so their shadow renders exclude no entity.
            SkipEntityId = -1;

            foreach (var (lightSource, effect) in VFX.VfxPlayer.LightSources)
            {
                // Lights whose colour has a length at or below 0.001 are skipped, since they would
                // add almost nothing.
                if (lightSource.CurrentColor.Length() <= 0.001f) continue;

                SharedPointLight.Position = (lightSource.Position.ToXzy());
                SharedPointLight.Offset = Vector3.Zero;
                SharedPointLight.Color = lightSource.CurrentColor;
                SharedPointLight.Attenuation = lightSource.Args.Attenuation;
                SharedPointLight.LightFallOffDistance = lightSource.Args.Radius;
                SharedPointLight.LightHardnessFallOffDistance = lightSource.Args.Radius * 1.5f;
                // VFX lights have no hardness argument and always use 0.33.
                SharedPointLight.Hardness = 0.33f;

                // A shadow map is rendered if either flag is set. With only terrain shadows, the
                // map is rendered with PointLightEntityShadowsEnabled false. In the no-shadow
                // branch that flag keeps its previous value.
                if (!lightSource.Args.EntityShadows && !lightSource.Args.TerrainShadows)
                {
                    _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointNoShadowsGamma"] : _lightShader.Techniques["PointNoShadows"];
                }
                else
                {


                    PointLightEntityShadowsEnabled = lightSource.Args.EntityShadows;

                    DrawingShadows = true;
                    SharedPointLight.DoShadowMapRender(_graphics, _lightShader);
                    DrawingShadows = false;
                    _lightShader.CurrentTechnique = GammaLightMixing ? _lightShader.Techniques["PointGamma"] : _lightShader.Techniques["Point"];
                }

                SharedPointLight.SetupLightRender(_graphics, _lightShader);
                SharedPointLight.SetupLightRender(_graphics, _lightBatchedShader);

                DrawScreenLightPass(_lightShader);
            }

            // Under gamma mixing, the accumulated light is copied to the last ping-pong texture
            // and drawn back raised to 1/gamma. With gamma 2 and lights of 0.3 and 0.4: 0.09 +
            // 0.16 = 0.25, and 0.25 to the power 1/2 gives 0.5.
            if (GammaLightMixing)
            {
                /*
                 * Output^(1/gamma) because in the end we want to:
                 * (Light1^gamma + ... + LightN^gamma)^(1/gamma)
                 */
                GPUCopyTexture(_lightPassTexture, LastPingPong(_pingPongCounter));

                var previousBlendState = _graphics.BlendState;
                // An opaque blend makes the corrected result replace the light texture rather than
                // add to it. Depth testing is turned off for the full-screen draw.
                _graphics.BlendState = BlendState.Opaque;
                _graphics.DepthStencilState = DepthStencilState.None;

                _pingShader.CurrentTechnique = _pingShader.Techniques["Inverse"];
                _pingShader.Parameters["GammaInverse"].SetValue(1f / GammaLightMixingAmount);
                _pingShader.Parameters["InputTexture"].SetValue(LastPingPong(_pingPongCounter));
                _graphics.SetRenderTarget(_lightPassTexture);
                DrawScreen(_pingShader);

                // Only the blend state is restored; the depth-stencil state stays None afterwards.
                _graphics.BlendState = previousBlendState;
            }
        }
    }
}
