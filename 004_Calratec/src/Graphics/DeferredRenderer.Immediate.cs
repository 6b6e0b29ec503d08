/*
 * Builds the renderer's tuning and debug panel with ImGui, and provides the calls that queue
 * sprites for drawing. CreateImGui is an immediate-mode UI that is rebuilt each time it runs. Most
 * widgets bind by ref to the renderer's static settings, so an edit takes effect at once. A few
 * actions rerun Setup with the stored _graphics or change the light lists, and removals wait until
 * the list has been walked. The DrawSprite overloads, DrawSpriteWithMesh and AddImmediateSprite
 * each append one ImmediateSprite to the shared ImmediateSprites collection; nothing in this code
 * draws them. The overloads differ in how the frame is chosen and which sprite fields they fill.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Calratec.Particles;
using Calratec.Toolkit;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Shared;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    /// <summary>
    /// Builds the whole panel in one call. Every TreeNode that returns true is closed by a matching
    /// TreePop at the end of its block, which keeps ImGui's tree stack balanced, so any new section
    /// must follow the same pattern.
    /// </summary>
    internal static void CreateImGui()
    {
        ImGui.Checkbox("Debug", ref DebugMode);
        ImGui.SameLine();
        ImGui.Checkbox("Debug Normals", ref DebugNormals);
        ImGui.SameLine();
        // Reruns Setup with the stored _graphics. The widgets after this one are still drawn in
        // the same call, after the rebuild has finished.
        if (ImGui.Button("Reload Graphics")) Setup(_graphics);

        if (DebugMode)
        {
            // Only 0 and 1 can be chosen; the help tip gives their meaning and the console command
            // that sets the same value.
            ImGui.SliderInt("DebugMode", ref Mode, 0, 1);
            ImGuiAssist.HelpTip("0 is normal, 1 is 3D. Can also be set in console by typing \n '.mode 0'.");

            // No bounds are given, so any integer can be typed into _currentTexture.
            ImGui.InputInt("View", ref _currentTexture);
            ImGuiAssist.HelpTip("Display a texture from the graphical pipeline on the screen.");
            ImGui.Checkbox("White Background", ref _whiteBackground);
            ImGui.Checkbox("Show Debug Texture", ref _showDebugTexture);
            // These four flags pick which channels of the viewed texture are inspected, and each
            // one can be toggled on its own.
            ImGui.Checkbox("R", ref InspectChannelR);
            ImGui.SameLine();
            ImGui.Checkbox("G", ref InspectChannelG);
            ImGui.SameLine();
            ImGui.Checkbox("B", ref InspectChannelB);
            ImGui.SameLine();
            ImGui.Checkbox("A", ref InspectChannelA);
        }

        ImGuiAssist.ColorEdit("Ambient Color", ref AmbientColor);
        ImGuiAssist.ColorEdit("Sun Color", ref SunColor);

        // The value is copied into a local so the slider has something to edit by ref. Comparing
        // it afterwards means Setup runs only on the frame the value actually changes, not every
        // frame the slider is shown.
        var rs = Globals.RenderScale;
        ImGui.SliderInt("RenderScale", ref rs, 1, 8);
        if (rs != Globals.RenderScale)
        {
            Globals.RenderScale = rs;
            Setup(_graphics);
        }

        if (ImGui.TreeNode("Directional Lights"))
        {
            // Appends a light built from Vector3.One and 0.3 on each axis; it shows up as the last
            // node in the list.
            if (ImGui.Button("New Directional Light")) DirectionalLights.Add(new DirectionalLight(Vector3.One, Vector3.One * 0.3f));

            // j counts lights as they are visited, and remove holds the index to delete, with -1
            // meaning none.
            var j = 0;
            var remove = -1;
            foreach (var light in DirectionalLights)
            {
                // ind is the index before the increment, so inside the loop j is always ind + 1.
                var ind = j++;
                // Nodes are labelled by list index, so ImGui ties each node's open state to a
                // position in the list, not to a particular light.
                if (ImGui.TreeNode($"{ind}"))
                {
                    ImGui.SameLine();
                    // Because j > 1 is tested first, index 0 never gets a Remove button, so the
                    // first directional light can't be deleted from here. For the third light, ind
                    // = 2 and j = 3, so remove becomes 2.
                    if (j > 1 && ImGui.Button("Remove")) remove = j - 1;

                    // A ref to a field of a foreach variable compiles only because the light is a
                    // reference type, so these edits go straight into the object stored in the
                    // list.
                    ImGui.Checkbox("Enabled", ref light.Enabled);
                    ImGuiAssist.ColorEdit("Color", ref light.Color);

                    ImGuiAssist.DragFloat("Direction", ref light.Direction, 0.01f);
                    ImGuiAssist.HelpTip(
                        "The direction is the direction from the ground to the light source. The value should be normalised.");

                    // Normalizes the stored direction in place, to match the help tip's rule that
                    // it should have unit length.
                    if (ImGui.Button("Normalize")) light.Direction.Normalize();

                    ImGui.TreePop();
                }
            }

            // The removal waits until after the foreach, because changing the list while it is
            // being enumerated would break the loop. If several Remove buttons were clicked, only
            // the last recorded index is removed this frame.
            if (remove > -1) DirectionalLights.RemoveAt(remove);

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Particles"))
        {
            // Each click spawns 20 leaf particles at once.
            if (ImGui.Button("Mass spawn leaf particles"))
                for (var j = 0; j < 20; j++)
                {
                    // The returned id indexes every component array set below.
                    var id = ParticleSystem.NewParticle();

                    // The mask turns on velocity, animation, fade, collision and friction
                    // handling, matching the components filled in for this id.
                    ParticleSystem.Mask[id] = ParticleMasks.Velocity | ParticleMasks.Animated |
                                              ParticleMasks.Fade | ParticleMasks.Collision | ParticleMasks.Friction;

                    // Gives each particle a maximum life of 300 at normal time scale.
                    ParticleSystem.General[id] = new General
                    {
                        MaxLifeLength = 300,
                        TimeScale = 1
                    };

                    // These are frame indices into the sheet. The animation holds 16 for six
                    // steps, climbs to 20, holds there, then steps back down to 17, so looping it
                    // swings smoothly back and forth.
                    var anim = new[]
                        { 16, 16, 16, 16, 16, 16, 17, 18, 19, 20, 20, 20, 20, 20, 19, 18, 17 };
                    // The sheet is requested on every pass of the loop, once per particle, with
                    // the 8 and 8 arguments.
                    var spriteSheet = Content.SpriteSheet("media/particles/variable_particles/leaves1", 8, 8);

                    // Loops the frame sequence at 0.03 per frame and ties the animation to the
                    // particle's movement.
                    ParticleSystem.Animation[id] = new ParticleAnimation
                    {
                        TimeScale = 0.01f,
                        FrameAnimation = new FrameAnimation(anim, 0.03f, true),
                        AnimateBasedOnMovement = true
                    };

                    // Each 1 - 0 term evaluates to 1, so the color is (1, 1, 1, 1): opaque and
                    // untinted.
                    ParticleSystem.Drawable[id] = new Drawable
                    {
                        Color = new Vector4(1 - 0, 1 - 0, 1 - 0, 1),
                        Frame = 0,
                        Sprite = spriteSheet,
                        Vertical = false
                    };

                    // The particle fades in at the start of its life and out at the end, using 0.5
                    // as the fade time.
                    ParticleSystem.Fade[id] = new Fade
                    {
                        Type = Fade.FadeType.FadeInAndOut,
                        FadeTime = 0.5f
                    };

                    // Zero bounciness with the floor at height 0.
                    ParticleSystem.Collision[id] = new Collision
                    {
                        Bounciness = 0,
                        FloorHeight = 0.0f
                    };

                    // Ground friction of 32.
                    ParticleSystem.Friction[id] = new Friction
                    {
                        GroundFriction = 32
                    };

                    // Picks a random point in the camera hit box as TopLeft + Size * (u, v), with
                    // u and v in [0, 1). For a box at (100, 50) of size (320, 180) with u = 0.5
                    // and v = 0.25, this gives (260, 95).
                    var xy = Globals.Game.Camera.HitBox.TopLeft +
                             Globals.Game.Camera.HitBox.Size * new Vector2(Globals.ParticleRandom.NextSingle(),
                                 Globals.ParticleRandom.NextSingle());
                    // z lands in [8, 72): 8 plus up to 64.
                    var z = 8.0f + Globals.ParticleRandom.NextSingle() * 64.0f;
                    // Y is raised by the same z. With z = 40, the point (260, 95) becomes (260,
                    // 135, 40).
                    var position = new Vector3(xy.X, xy.Y + z, z);
                    ParticleSystem.Position[id] = new Position { Vector = position };

                    // The horizontal speed comes from SharedGlobals.Random, a different generator
                    // from the ParticleRandom used for position, with -5 and 5 as bounds. The z
                    // speed is a fixed -16.
                    var vx = RandomHelper.NextFloat(SharedGlobals.Random, -5, 5);
                    const float vz = -16;
                    ParticleSystem.Velocity[id] = new Velocity
                    {
                        Vector = new Vector3(vx, 0, vz)
                    };
                }

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Point Lights"))
        {
            // The Clone call below passes position, color and attenuation in that order. So this
            // light sits at (160, 160, 160), is white, and has attenuation (1, 0.0001, 0.0001).
            if (ImGui.Button("New Point Light"))
                PointLights.Add(new PointLight(Vector3.One * 160.0f, Vector3.One,
                    new Vector3(1, 0.0001f, 0.0001f)));

            var j = 0;
            var remove = -1;
            // An indexed loop re-reads Count on every pass, so a light appended by Clone during
            // this frame is visited in the same pass without an enumeration error.
            for (var i = 0; i < PointLights.Count; i++)
            {
                var light = PointLights[i];
                var ind = j++;
                if (ImGui.TreeNode($"{ind}"))
                {
                    ImGui.SameLine();
                    // Unlike directional lights, any point light can be removed, including index
                    // 0. Here j - 1 equals i.
                    if (ImGui.Button("Remove")) remove = j - 1;
                    ImGui.SameLine();
                    if (ImGui.Button("Clone"))
                    {
                        // Only position, color and attenuation are copied. Hardness, offset,
                        // AutoOffset, FollowEntity and Enabled are not passed to the constructor.
                        // The new light's render targets are set up with _graphics before it joins
                        // the list.
                        var newLight = new PointLight(light.Position, light.Color, light.Attenuation);
                        newLight.SetupRenderTargets(_graphics);
                        PointLights.Add(newLight);
                    }

                    ImGui.Checkbox("Enabled", ref light.Enabled);
                    ImGuiAssist.ColorEdit("Color", ref light.Color);
                    ImGuiAssist.DragFloat("Position", ref light.Position, 1);
                    // The "%.8f" format shows eight decimals, enough for small attenuation terms
                    // such as 0.0001.
                    ImGuiAssist.DragFloat("Attenuation", ref light.Attenuation, "%.8f", 1);
                    ImGuiAssist.HelpTip(
                        "How fast does the light decrease? Y and Z values should probably be large.");
                    // Dragging keeps hardness between 0 and 1.
                    ImGui.DragFloat("Hardness", ref light.Hardness, 0.005f, 0.0f, 1.0f);
                    ImGuiAssist.HelpTip(
                        "How hard should the light be? As the value moves towards 0 the light will resemble more bounced light.");
                    ImGuiAssist.DragFloat("Offset", ref light.Offset, 1);
                    ImGui.Checkbox("AutoOffset", ref light.AutoOffset);
                    ImGuiAssist.HelpTip(
                        "Will automatically move the offset around smoothly within a small area.");
                    // Stores a raw entity id, with no check here that such an entity exists.
                    ImGui.InputInt("Follow Entity", ref light.FollowEntity);
                    ImGuiAssist.HelpTip(
                        "Set this to an entity id and it will automatically move the light to sit at the same position as the entity.");

                    ImGui.TreePop();
                }
            }

            // Deferred for the same reason as the directional lights; at most one light is removed
            // per frame.
            if (remove > -1) PointLights.RemoveAt(remove);

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Light tweaks"))
        {
            // Each drag is clamped to the range given in its call, for example 0 to 1024 for the
            // fall-off distance.
            ImGui.DragFloat("Light fall off distance", ref TestLightFallOffDistance, 0.1f, 0, 1024);
            ImGui.DragFloat("Light fall off tweak multiplier", ref TestLightFallOffTweakDistanceMult,
                0.05f, 0, 100);
            ImGui.DragFloat("Hardness fall off distance", ref TestLightHardnessFallOffDistance, 0.2f, 0,
                1024);

            // Banding mode runs from 0 to 2.
            ImGui.SliderInt("Banding Mode", ref LightBandingMode, 0, 2);
            ImGui.Checkbox("Point light entity shadows", ref PointLightEntityShadowsEnabled);
            ImGui.Checkbox("Floor noise", ref FloorNoise);
            ImGui.DragFloat("Floor noise mult", ref FloorNoiseMult, 0.1f, 0, 1024);

            // Rebuilds the cone light vertex buffer, passing true.
            if (ImGui.Button("Reload spot mesh")) SetupConeLightVertexBuffer(true);

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Grass Fields"))
        {
            ImGui.Checkbox("Use grass fields noise swaying", ref GrassNoiseEnabled);

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Clouds"))
        {
            // Edits the three blend weights that the help tip says mix the cloud textures.
            ImGuiAssist.DragFloat("Cloud weights", ref CloudWeights);
            ImGuiAssist.HelpTip(
                "These control the blending of 3 cloud textures, allowing the clouds to change shape over time.");
            // The slider allows -0.25 to 0.25; lower values give more cloud, as the help tip
            // states.
            ImGui.SliderFloat("Cloud coverage", ref CloudStart, -0.25f, 0.25f);
            ImGuiAssist.HelpTip("Smaller value means more clouds, higher has less.");
            ImGui.SliderFloat("Cloud sharpness", ref CloudWidth, 0, 0.16f);
            ImGui.SliderFloat("Cloud strength", ref CloudStrength, 0, 1);

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Water"))
        {
            ImGui.Checkbox("Override water settings", ref OverrideWaterColor);

            // Flips the stored user graphics setting straight away instead of binding a checkbox
            // to it.
            if (ImGui.Button("Toggle reflections"))
                UserSettings.GameUserSettings.GraphicsSettings.WaterReflections =
                    !UserSettings.GameUserSettings.GraphicsSettings.WaterReflections;
            ImGui.DragFloat("Height", ref WaterHeight);
            ImGuiAssist.DragFloat("ViewDirection", ref WaterViewDirection, 0.01f);
            ImGuiAssist.HelpTip(
                "The view direction is the direction of the reflected light. The value should be normalised.");
            // Normalizes WaterViewDirection in place, following the help tip.
            if (ImGui.Button("Normalize")) WaterViewDirection.Normalize();
            // The HDR and Float flags let color components go above 1.
            ImGuiAssist.ColorEdit("Color", ref WaterColor,
                ImGuiColorEditFlags.HDR | ImGuiColorEditFlags.Float | ImGuiColorEditFlags.InputRGB);
            ImGuiAssist.DragFloat("ColorAbsorption", ref WaterColorAbsorption);
            ImGuiAssist.ColorEdit("FoamLine", ref WaterFoamLine,
                ImGuiColorEditFlags.HDR | ImGuiColorEditFlags.Float | ImGuiColorEditFlags.InputRGB);
            ImGui.DragInt("ReflectionSamples", ref WaterReflectionSamples);
            // Shows the last measured water render time, padded to five integer digits and two
            // decimals, for example 00123.45.
            ImGui.Text($"Render time: {_waterRenderTime.TotalMicroseconds:00000.00} micro seconds");
            // The water shader mode runs from 0 to 6.
            ImGui.SliderInt("Mode", ref _waterShaderMode, 0, 6);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("HBAO++"))
        {
            ImGui.Checkbox("Enabled", ref EnableAmbientOcclusion);
            // The radius is clamped to 1 to 32 while dragging.
            ImGui.DragFloat("World Space Radius", ref _hbaoWorldSpaceRadius, 0.1f, 1f, 32f);
            ImGui.DragFloat("Bias", ref _hbaoBias, 0.05f, -1, 1);
            ImGui.DragFloat("Dot Scale", ref _hbaoDotScale, 0.05f, 0, 10000);
            ImGui.DragFloat("Cutoff", ref _hbaoCutOff, 0.5f, 0, 100000);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("PBR"))
        {
            ImGui.DragFloat("Roughness", ref Roughness, 0.01f, -1, 1);
            ImGui.DragFloat("Metallness", ref Metallness, 0.01f, -1, 1);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Bloom"))
        {
            ImGui.Checkbox("Enabled", ref BloomEnabled);
            ImGui.DragFloat("Bloom Cutoff", ref BloomCutOff, 0.01f, 0);
            ImGui.DragFloat("Bloom Step size", ref BloomStepSize, 0.5f, 0.5f, 8);
            ImGui.DragFloat("Bloom Render Scale", ref BloomRenderScale, 1, 1, 16);
            ImGui.DragFloat("Bloom Strength", ref BloomStrength, 0.01f, -1, 10);
            ImGui.DragFloat("Bloom Decay Strength", ref BloomDecayStrength, 0.01f, -1, 10);
            ImGui.Checkbox("Pixelated", ref BloomPixelated);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Depth of Field"))
        {
            ImGui.Checkbox("Enabled", ref DofEnabled);
            ImGui.DragFloat("Cutoff Low", ref DofCutOffLow, 0.01f);
            ImGui.DragFloat("Low Blur Ramp", ref DofCutOffLowRamp, 0.01f, 0f, 1f);
            ImGui.DragFloat("Cutoff High", ref DofCutOffHigh, 0.01f);
            ImGui.DragFloat("High Blur Ramp", ref DofCutOffHighRamp, 0.01f, 0f, 1f);
            ImGui.DragFloat("Step size", ref DofStepSize, 0.5f, 0.5f, 8);
            ImGui.DragFloat("Render Scale", ref DofRenderScale, 1, 1, 16);
            ImGui.DragFloat("Strength", ref DofStrength, 1, -1, 1000);
            ImGui.DragFloat("Blur Speed", ref DofSpeed, 1, -1000, 1000);
            // The blur type runs from -1 to 2.
            ImGui.SliderInt("Blur Type", ref DofBlurType, -1, 2);
            ImGui.DragFloat("Bokeh Gamma", ref DofGamma, 0.05f, -32, 32);
            ImGui.DragFloat("Bokeh Sample Count", ref DofSampleCount, 1, 1, 2048);
            ImGui.Checkbox("Pixelated", ref DofPixelated);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Fog"))
        {
            ImGui.Checkbox("Enabled", ref FogEnabled);
            ImGui.DragFloat("Height", ref FogHeight, 0.05f, -48, 128);
            ImGui.DragFloat("Height Fade", ref FogHeightFade, 0.01f, 0, 256);
            ImGui.DragFloat("Angle", ref FogAngle, 0.01f, -MathF.PI * 2, MathF.PI * 2);
            ImGui.DragFloat("Transparency", ref FogTransparency, 0.01f, 0, 1);
            ImGuiAssist.ColorEdit("NightColor", ref FogNightColor);
            ImGui.Checkbox("Use Fog Night Color", ref FogForceNightColor);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Chromatic Aberration"))
        {
            ImGui.Checkbox("Enabled", ref ChromaticAberrationEnabled);
            ImGui.DragFloat("Strength", ref ChromaticAberrationStrength, 0.05f, 0, 128);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Film Grain"))
        {
            ImGui.Checkbox("Enabled", ref FilmGrainEnabled);
            ImGui.DragFloat("Strength", ref FilmGrainStrength, 0.05f, 0, 128);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Lens Distortion"))
        {
            ImGui.Checkbox("Enabled", ref LensDistortionEnabled);
            ImGui.DragFloat("K", ref LensDistortionK, 0.05f, -128, 128);
            ImGui.DragFloat("KCube", ref LensDistortionKCube, 0.05f, -128, 128);
            ImGui.DragFloat("S", ref LensDistortionS, 0.05f, -128, 128);

            // Preset that writes all three distortion values at once; the drags above can still
            // fine-tune them afterwards.
            if (ImGui.Button("Inward"))
            {
                LensDistortionK = 0.1f;
                LensDistortionKCube = -0.2f;
                LensDistortionS = 0.95f;
            }

            // A second preset that overwrites the same three values.
            if (ImGui.Button("Outward"))
            {
                LensDistortionK = 0.8f;
                LensDistortionKCube = -0.15f;
                LensDistortionS = 0.5f;
            }

            ImGui.TreePop();
        }

        if (ImGui.TreeNode("HDR"))
        {
            // These three buttons are presets over the NormalizeLight and HdrToneMapping flags:
            // neither flag, tone mapping only, or normalization only. The checkboxes below still
            // allow both flags on at once.
            if (ImGui.Button("None"))
            {
                NormalizeLight = false;
                HdrToneMapping = false;
            }

            ImGui.SameLine();
            if (ImGui.Button("Exposure"))
            {
                NormalizeLight = false;
                HdrToneMapping = true;
            }

            ImGui.SameLine();
            if (ImGui.Button("Clamp"))
            {
                NormalizeLight = true;
                HdrToneMapping = false;
            }

            ImGui.Checkbox("Normalize Light", ref NormalizeLight);
            ImGui.SameLine();
            // The normalize mode runs from -1 to 7.
            ImGui.SliderInt("Normalize Mode", ref NormalizeMode, -1, 7);

            ImGui.Checkbox("HDR Tone mapping", ref HdrToneMapping);
            ImGui.SameLine();
            ImGui.DragFloat("Exposure Amount", ref Exposure, 0.01f);

            ImGui.Checkbox("Gamma light mixing", ref GammaLightMixing);
            ImGui.SameLine();
            ImGui.DragFloat("Light mix amount", ref GammaLightMixingAmount, 0.01f, 0.01f);

            ImGui.Checkbox("Gamma correction", ref GammaCorrection);

            ImGui.Checkbox("Subtract Tone mapping", ref SubtractToneMapping);
            ImGui.SameLine();
            ImGui.DragFloat("Subtract amount", ref SubtractAmount, 0.01f);

            ImGui.Checkbox("Multiply Tone mapping", ref MultiplyToneMapping);
            ImGui.SameLine();
            ImGui.DragFloat("Multiply amount", ref MultiplyAmount, 0.01f);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Black and white"))
        {
            ImGui.Checkbox("Black and white", ref BlackAndWhite);
            ImGui.SliderInt("Black and white mode", ref BlackAndWhiteMode, 0, 3);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Interpolation"))
        {
            // These buttons start an interpolation. The widgets below expose its internal state,
            // so progress, speed and direction can be changed by hand mid-run.
            if (ImGui.Button("Go to first person"))
                StartInterpolationToFirstPerson();
            if (ImGui.Button("Go to orthogonal"))
                StartInterpolationToOrtho();
            ImGui.Checkbox("Enabled interpolation hotkeys (F7 and F8)", ref _interpolationHotKeysEnabled);
            ImGui.Checkbox("Interpolating", ref _interpolating);
            ImGui.DragFloat("Progress", ref _interpolationProgress, 0.01f, 0, 1);
            ImGui.DragFloat("Speed", ref _interpolationSpeed, 0.01f, 0.00001f, 1000);
            ImGui.DragFloat("Direction", ref _interpolationDirection);
            ImGui.TreePop();
        }

        if (ImGui.TreeNode("Outlines"))
        {
            ImGui.Checkbox("Outlines Enabled", ref OutlinesEnabled);
            ImGuiAssist.ColorEdit("Outline Color", ref OutlineColor);
            ImGui.TreePop();
        }
    }

    /// <param name="position">The position of the bottom of the sprite on the ground, for example the players feet.</param>
    /// <param name="spriteSheet">The Candide sprite sheet to be drawn.</param>
    /// <param name="frame">The frame which should be drawn. Starts at 0 in the top left corner and moves right and then down.</param>
    /// <param name="direction">
    /// The angle which the object should be facing. If the object is never rotated then you can leave
    /// this at 0.
    /// </param>
    /// <param name="depthOffset">The distance to push the sprite towards the camera in world space units.</param>
    public static void DrawSprite(Vector3 position, SpriteSheet spriteSheet, int frame, float direction,
        float depthOffset, Vector3 meshOffset = default)
    {
        // The frame is first adjusted for the facing direction with GetRotatedFrame and then
        // resolved with GetFrame. This overload marks the sprite Old and leaves flip, color and
        // angle at their defaults.
        var sprite = new ImmediateSprite
        {
            Position = position,
            Texture = spriteSheet.Texture,
            SpriteSheetOffset = spriteSheet.Offset,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            Frame = spriteSheet.GetFrame(spriteSheet.GetRotatedFrame(frame, direction)),
            Depth = depthOffset,
            MeshOffset = meshOffset,
            Old = true
        };

        // Queues the sprite; no drawing happens here.
        ImmediateSprites.Add(sprite);
    }

    /// <param name="position">The position of the bottom of the sprite on the ground, for example the players feet.</param>
    /// <param name="spriteSheet">The Candide sprite sheet to be drawn.</param>
    /// <param name="frame">The frame which should be drawn. Starts at 0 in the top left corner and moves right and then down.</param>
    /// <param name="depthOffset">The distance to push the sprite towards the camera in world space units.</param>
    /// <param name="angle">The angle to rotate by.</param>
    /// <param name="color">The color that will be multiplier the texture color with.</param>
    /// <param name="flashColor">In add blend with the base color.</param>
    public static void DrawSprite(Vector3 position, SpriteSheet spriteSheet, int frame, bool flip,
        float depthOffset, float angle, Vector3 meshOffset = default, Vector4 color = default,
        Vector4 flashColor = default)
    {
        // The frame index is used directly, with no rotation lookup, and facing comes from flip
        // and angle instead. Old is false, and color and flash color default to all-zero vectors
        // when not given.
        var sprite = new ImmediateSprite
        {
            Position = position,
            Texture = spriteSheet.Texture,
            SpriteSheetOffset = spriteSheet.Offset,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            Frame = spriteSheet.GetFrame(frame),
            Depth = depthOffset,
            MeshOffset = meshOffset,
            Old = false,
            Flip = flip,
            Color = color,
            FlashColor = flashColor,
            Angle = angle,
            UsePositionBasedUv = false
        };

        // Queues the sprite alongside all others submitted this frame.
        ImmediateSprites.Add(sprite);
    }


    /// <param name="position">The position of the bottom of the sprite on the ground, for example the players feet.</param>
    /// <param name="spriteSheet">The Candide sprite sheet to be drawn.</param>
    /// <param name="frame">The frame which should be drawn. Starts at 0 in the top left corner and moves right and then down.</param>
    /// <param name="direction">
    /// The angle which the object should be facing. If the object is never rotated then you can leave
    /// this at 0.
    /// </param>
    /// <param name="depthOffset">The distance to push the sprite towards the camera in world space units.</param>
    /// <param name="mesh">The mesh the object will be drawn to.</param>
    public static void DrawSprite(Vector3 position, SpriteSheet spriteSheet, int frame, float direction,
        float depthOffset, EntityMesh mesh, Vector3 meshOffset, bool usePositionBasedUv)
    {
        // Uses the same rotated frame lookup as the first overload, but also attaches a mesh and
        // the position-based UV choice. Old is left unset.
        var sprite = new ImmediateSprite
        {
            Position = position,
            Texture = spriteSheet.Texture,
            SpriteSheetOffset = spriteSheet.Offset,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            Frame = spriteSheet.GetFrame(spriteSheet.GetRotatedFrame(frame, direction)),
            Depth = depthOffset,
            Mesh = mesh,
            MeshOffset = meshOffset,
            UsePositionBasedUv = usePositionBasedUv
        };

        // Queues the sprite.
        ImmediateSprites.Add(sprite);
    }

    /// <param name="position">The origin for where the sprite will be drawn on.</param>
    /// <param name="spriteSheet">The Candide sprite sheet to be drawn.</param>
    /// <param name="frame">The frame which should be drawn. Starts at 0 in the top left corner and moves right and then down.</param>
    /// <param name="direction">
    /// The angle which the object should be facing. If the object is never rotated then you can leave
    /// this at 0.
    /// </param>
    /// <param name="depthOffset">The distance to push the sprite towards the camera in world space units.</param>
    /// <param name="mesh">The mesh the object will be drawn to when entering the 3D pipeline.</param>
    public static void DrawSpriteWithMesh(Vector3 position, SpriteSheet spriteSheet, int frame, float direction,
        float depthOffset, EntityMesh mesh, Vector3 meshOffset, bool usePositionBasedUv)
    {
        // Builds exactly the same fields from the same arguments as the mesh overload of
        // DrawSprite above.
        var sprite = new ImmediateSprite
        {
            Position = position,
            Texture = spriteSheet.Texture,
            SpriteSheetOffset = spriteSheet.Offset,
            MetalMap = spriteSheet.MetalMap,
            NormalMap = spriteSheet.NormalMap,
            Frame = spriteSheet.GetFrame(spriteSheet.GetRotatedFrame(frame, direction)),
            Depth = depthOffset,
            Mesh = mesh,
            MeshOffset = meshOffset,
            UsePositionBasedUv = usePositionBasedUv
        };

        // Queues the sprite.
        ImmediateSprites.Add(sprite);
    }

    /// <summary>
    /// Lets a caller queue a sprite it has filled in itself, for fields that none of the overloads
    /// set.
    /// </summary>
    public static void AddImmediateSprite(ImmediateSprite sprite)
    {
        ImmediateSprites.Add(sprite);
    }
}
