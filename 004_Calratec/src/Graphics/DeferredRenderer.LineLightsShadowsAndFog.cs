/*
 * Draws deferred-lighting extras into screen-space buffers: line lights, blob drop shadows under
 * entities and world items, a horizon-style ambient occlusion pass that is blurred into the light
 * pass texture, and tiled animated fog sprites. Line lights and occlusion read the normal,
 * position, albedo and metallic maps, so they need those maps already filled. Drop shadows clear
 * _lightPassTexture to black before drawing into it. Shadow and fog quads are gathered by batch
 * renderers that are reset first and submitted once at the end. IsOutsideFoW is also used here to
 * drop shadows of distant entities when zoomed out.
 */
using Calratec.Ambience.WeatherAmbienceHandlers;
using Calratec.Graphics.Batcher;
using Calratec.GameModels;
using Calratec.GameModels.Models.Items;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;
using Shared.Entity.Components;
using System;
using Shared.Models.Items;
using Shared;
using System.Linq;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    /// <summary>
    /// Draws one full-screen pass per line light with the "Line" technique. Map and camera
    /// parameters are set once before the loop and per-light values inside it, so cost grows with
    /// each light drawn.
    /// </summary>
    private static void RenderLineLights()
    {
        // An empty list returns before any shader state is changed.
        if (LineLights.Count == 0)
            return;

        _lightShader.CurrentTechnique = _lightShader.Techniques["Line"];

        _lightShader.Parameters["Normals"].SetValue(_normalMap);
        _lightShader.Parameters["Positions"].SetValue(_positionMap);
        _lightShader.Parameters["AlbedoMap"].SetValue(_albedoMap);
        _lightShader.Parameters["Metallic"].SetValue(_metallicMap);
        _lightShader.Parameters["CameraPosition"].SetValue(GetCameraPos());
        _lightShader.Parameters["Metalness"]?.SetValue(Metallness);
        // Wetness lowers the roughness sent to the shader; for example, Roughness 0.6 and Wetness
        // 0.2 pass 0.4.
        _lightShader.Parameters["Roughness"]?.SetValue(Roughness - GameState.Wetness);
        foreach (var lightData in LineLights)
        {
            // A zero-length light has no pass at all.
            if (lightData.Length == 0)
                continue;
            _lightShader.Parameters["Position"].SetValue(lightData.Position);
            _lightShader.Parameters["Hardness"].SetValue(0.33f);
            // The attenuation input is the same constant for every line light, not taken from the
            // light data.
            _lightShader.Parameters["Attenuation"].SetValue(CalculateAttenuation(new Vector3(0.2f, 0f, 64f)));
            _lightShader.Parameters["Direction"].SetValue(lightData.Direction);
            _lightShader.Parameters["Length"].SetValue(lightData.Length);
            _lightShader.Parameters["Color"].SetValue(lightData.Color);
            _lightShader.Parameters["Time"].SetValue(lightData.Time);
            _lightShader.Parameters["PulseStrength"].SetValue(lightData.PulseStrength);
            _lightShader.Parameters["PulseFrequency"].SetValue(lightData.PulseFrequency);

            DrawScreenLightPass(_lightShader);
        }
    }

    private static void RenderEntityDropShadows()
    {
        // Shadow rendering is done in the Light pass it contributes to.
        _graphics.SetRenderTarget(_lightPassTexture);

        var shader = _dropShadowBatchedShader;

        shader.Parameters["Positions"]?.SetValue(_positionMap);
        shader.CurrentTechnique = shader.Techniques["Distort"];

        // The target starts black and shadow quads are blended over it with non-premultiplied
        // alpha.
        _graphics.Clear(ClearOptions.Target, Color.Black, 1f, 0);
        _graphics.RasterizerState = RasterizerState.CullNone;
        _graphics.BlendState = BlendState.NonPremultiplied;

        var bounds = RawScreenArea;
        // The culling bounds are enlarged beyond the raw screen so objects just outside the edges,
        // whose shadows can reach into view, are still considered.
        bounds.Inflate(16, 80, 16, 0);

        var worldPositionOffset = GetWorldPositionOffset();

        DropShadowBatchRenderer.Reset();
        var enumerator = WorldHandler.GetEntitySystem().GetEntityWrappers();
        foreach (var wrapper in enumerator)
        {
            // Skips hidden, non-3D and shadowless entities, the one entity being skipped by id,
            // immovable ones, entities without a box shape, and moving entities that are being
            // carried.
            if (!wrapper.Visible || !wrapper.Render3D || wrapper.Eid == SkipEntityId)
                continue;

            if (wrapper.HasNoShadow || wrapper.Immovable)
                continue;
            var mask = wrapper.Mask;
            if (!mask.HasFlags(Component.ShapeBox))
                continue;
            if (mask.HasFlags(Component.Movement))
            {
                if (wrapper.CarrierId.HasValue)
                    continue;
            }

            var pos = wrapper.Position;
            if (!bounds.Intersects(wrapper.Shape.GetBoundingBoxRectangle(pos.ToVector2())))
                continue;

            if (wrapper.UsesSpac && IsOutsideFoW(wrapper))
                continue;

            var modPos = pos.ToXzy();
            modPos.Y = wrapper.FloorHeight;
            // The floor height is clamped so shadows never sit below -16.
            if (modPos.Y < -16)
                modPos.Y = -16;

            // Higher entities cast smaller shadows: shrink runs from 1 up to 3. At a height of 80,
            // (80 - 16) / 64 = 1, so shrink is 2; a 32 by 20 box then gets rad = 0.5 * 20 / 2 = 5.
            var shrink = 1f + Math.Clamp((wrapper.HeightFromFloor - 16) / 64, 0, 2);
            var rad = 0.5f * (Math.Min(wrapper.Shape.BoundingBox.Width, wrapper.Shape.BoundingBox.Height) / shrink);
            var cameraScale = Globals.CameraScale;
            var xx = pos.X - Globals.Game.Camera.CurrentX - rad;
            var yy = Globals.Game.Camera.CurrentY - (pos.Y - wrapper.FloorHeight) + rad * 2;
            // Pixel offsets from the camera become clip units by multiplying by the camera scale
            // and 2 / viewport size; for example, 100 pixels at scale 2 on a 1600-wide viewport
            // gives 0.25.
            var x = xx * cameraScale * 2 / _graphics.Viewport.Width;
            var width = (rad * cameraScale * 2) * 2 / _graphics.Viewport.Width;
            var y = yy * cameraScale * 2 / _graphics.Viewport.Height;
            // The quad is anchored at clip -1 and reaches up to y, so it spans from the bottom
            // edge to the shadow's top; its height is capped at 2, the full clip range.
            const int heightA = -1;
            var height = y - heightA;
            // Quads wholly below, left of or right of the clip range are rejected before being
            // pushed.
            if (y < -1)
                continue;
            if (height > 2)
                height = 2;
            if (x + width < -1)
                continue;
            if (x > 1)
                continue;

            DropShadowBatchRenderer.PushQuad(_graphics, shader,
                new DropShadowBatchData
                {
                    QuadScale = new Vector2(width, height),
                    QuadTranslation = new Vector2(x, heightA),
                    Position = modPos - worldPositionOffset,
                    Radius = rad - 0.1f
                });
        }

        // World items use a fixed 8-unit footprint and a simple point-in-bounds test instead of a
        // box intersection; their height above the floor comes from Position.Z.
        foreach (var pair in GameState.WorldItems)
        {
            if (!pair.Value.DropShadow)
                continue;
            var worldItem = pair.Value.WorldItem;
            if (!bounds.Contains(worldItem.Position.ToVector2()))
                continue;
            var floorHeight = worldItem.FloorHeight;
            var modPos = worldItem.Position.ToXzy();
            modPos.Y = floorHeight;

            var shrink = 1f + Math.Clamp((worldItem.Position.Z - floorHeight - 16) / 64, 0, 2);
            var rad = 0.5f * (8f / shrink);
            var cameraScale = Globals.CameraScale;
            var xx = worldItem.Position.X - Globals.Game.Camera.CurrentX - rad;
            var yy = Globals.Game.Camera.CurrentY - (worldItem.Position.Y - floorHeight) + rad * 2;
            var x = xx * cameraScale * 2 / _graphics.Viewport.Width;
            var width = (rad * cameraScale * 2) * 2 / _graphics.Viewport.Width;
            var y = yy * cameraScale * 2 / _graphics.Viewport.Height;
            const int heightA = -1;
            var height = y - heightA;
            if (y < -1)
                continue;
            if (height > 2)
                height = 2;
            if (x + width < -1)
                continue;
            if (x > 1)
                continue;

            DropShadowBatchRenderer.PushQuad(_graphics, shader,
                new DropShadowBatchData
                {
                    QuadScale = new Vector2(width, height),
                    QuadTranslation = new Vector2(x, heightA),
                    Position = modPos - worldPositionOffset,
                    Radius = rad - 0.1f
                });
        }

        // All entity and item shadows are drawn by this one submission.
        DropShadowBatchRenderer.SubmitBatch(_graphics, shader);
    }

    /// <summary>
    /// Returns true only when zoomed out, outside creator mode, and the entity's point nearest the
    /// screen centre lies beyond the fog-of-war radius.
    /// </summary>
    public static bool IsOutsideFoW(EntityWrapper entity)
    {
        if (!Globals.ZoomedOut)
            return false;
        if (Globals.CreatorMode)
            return false;

        // Cant be bothered to get exact unskewed screen position so we take from scaled, which is close enough
        var unSkewedScreenPosition = Vector2.Floor(ScreenArea.Center / 16) * 16;

        Vector2 pos;
        // For boxed entities, clamping the centre into the rectangle gives the box's nearest
        // point. A box at (0,0) of size (32,32) with the centre at (100,10) yields (32,10).
        if (entity.Mask.HasFlags(Component.ShapeBox))
        {
            var unskewed = entity.Shape.GetBoundingBoxRectangle(entity.Position.ToScreenSpace());
            pos = unskewed.TopLeft + Vector2.Clamp(unSkewedScreenPosition - unskewed.TopLeft, Vector2.Zero, unskewed.Size);
        }
        else
        {
            pos = entity.Position.ToScreenSpace();
        }

        var fixedPos = unSkewedScreenPosition - pos;
        // Vertical distance counts 1.41 times, so the visible region is an ellipse about 320 wide
        // by 227 tall in radius; 102400 is 320 squared.
        fixedPos.Y *= 1.41f;
        // Max FoW radius is 320
        if (fixedPos.LengthSquared() > 102400)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Computes occlusion into _ssaoTexture, then runs the blur shader over it. The blur reads a
    /// copy of the current light pass and writes the result back into _lightPassTexture.
    /// </summary>
    private static void RenderSsao2()
    {
        _ssao2Shader.Parameters["Normals"]?.SetValue(_normalMap);
        _ssao2Shader.Parameters["Positions"]?.SetValue(_positionMap);
        _ssao2Shader.Parameters["TopDownPositionMap"]?.SetValue(_topDownPositionMap);
        _ssao2Shader.Parameters["MetalMap"]?.SetValue(_metallicMap);
        // Only in Mode 6 are the random angle and step tables reshuffled on each call; other modes
        // keep their current order.
        if (Mode == 6)
        {
            RandomHelper.Shuffle(RandomAngle, Globals.ParticleRandom);
            RandomHelper.Shuffle(RandomStep, Globals.ParticleRandom);
        }

        _ssao2Shader.Parameters["RandomAngle"]?.SetValue(RandomAngle);
        _ssao2Shader.Parameters["RandomStep"]?.SetValue(RandomStep);

        _ssao2Shader.Parameters["Radius"]?.SetValue(_hbaoWorldSpaceRadius);
        // For example, a radius of 4 passes -1/16 = -0.0625.
        _ssao2Shader.Parameters["NegInvRadiusSquare"]?.SetValue(-1 / (_hbaoWorldSpaceRadius * _hbaoWorldSpaceRadius));
        _ssao2Shader.Parameters["Bias"]?.SetValue(_hbaoBias);
        _ssao2Shader.Parameters["DotScale"]?.SetValue(_hbaoDotScale);
        _ssao2Shader.Parameters["CutOff"]?.SetValue(_hbaoCutOff);
        // The map width divided by the camera scale gives world pixels across the screen; a width
        // of 1920 at scale 2 gives a UV step of 1/960.
        var pixelSize = new Vector2(1f / (_positionMap.Width / Globals.CameraScale), 1f / (_positionMap.Height / Globals.CameraScale));
        _ssao2Shader.Parameters["UvPerWorldPixel"]?.SetValue(pixelSize);

        _ssao2Shader.CurrentTechnique = _ssao2Shader.Techniques["SSAO"];

        _graphics.SetRenderTarget(_ssaoTexture);
        DrawScreen(_ssao2Shader);

        _pingShader.CurrentTechnique = _pingShader.Techniques["Blur"];

        _pingShader.Parameters["NormalTexture"]?.SetValue(_normalMap);

        // The light pass is copied into the last ping-pong texture first, because it becomes the
        // render target that the blur writes to.
        GPUCopyTexture(_lightPassTexture, LastPingPong());
        _pingShader.Parameters["InputTexture"].SetValue(_ssaoTexture);
        _pingShader.Parameters["Pingpong"].SetValue(LastPingPong());

        _graphics.SetRenderTarget(_lightPassTexture);

        DrawScreen(_pingShader);
    }

    /// <summary>
    /// Builds a grid of fog sprites over each visible part of each fog area, then adds that fog's
    /// parallax clouds, all into one batch.
    /// </summary>
    private static void RenderFog()
    {
        var intensity = GameUserSettings.GraphicsSettings.FogIntensity;
        // A negative intensity turns fog off; 0 and 1 thin the sprite grid below, and higher
        // values draw every cell.
        if (intensity < 0) return;

        if (ImmediateFogs.Count == 0) return;

        // Mode 1 uses a first-person perspective camera; every other mode uses the skewed top-down
        // view.
        if (Mode == 1)
        {
            GenerateFirstPerson();
            SetupCameraProjectionParameters(_fogShader);
            _fogShader.CurrentTechnique = _fogShader.Techniques["Sprite_Perspective"];
            _fogShader.Parameters["CameraDirection"]?.SetValue(_fpsCameraDirection);
        }
        else
        {
            GenerateSkewedTopDownView(Height);
            SetupCameraProjectionParameters(_fogShader);
            _fogShader.CurrentTechnique = _fogShader.Techniques["Sprite"];
        }

        var shader = _fogShader;
        shader.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset());

        _graphics.DepthStencilState = DepthStencilState.None;
        _graphics.RasterizerState = RasterizerState.CullNone;
        _graphics.BlendState = _deferredBlendState;
        FogBatchRenderer.Reset();

        var fogBatchData = new FogBatchData();
        fogBatchData.PositionTex = _positionMap;
        // The default tint is 90% ambient plus 10% white, so an ambient of 0.5 becomes 0.55; alpha
        // is replaced by FogTransparency.
        var defaultColor = AmbientColor * 0.9f + Vector4.One * 0.1f;
        defaultColor.W = FogTransparency;

        for (var fogIndex = 0; fogIndex < ImmediateFogs.Count; fogIndex++)
        {
            var fog = ImmediateFogs[fogIndex];

            var fogArea = new RectangleF(fog.Position, Vector2.Zero);
            fogArea.HalfInflate(fog.Area.X, fog.Area.Y);

            // Only the on-screen part of the fog area is tiled; a fog with no overlap is skipped.
            var area = fogArea.Intersection(ScreenArea);
            if (area.Width == 0f || area.Height == 0f) continue;

            var origColor = fog.CustomColor ?? defaultColor;
            origColor.W *= fog.FogTransparency;

            var fogHeightFade = fog.FogFadeDistance ?? FogHeightFade;

            var sheet = fog.Base.FogSpriteSheet;

            fogBatchData.TintColor = origColor;

            // The shader receives the reciprocal, so a fade distance of 50 is passed as 0.02.
            fogBatchData.FogHeightFade = 1f / fogHeightFade;
            fogBatchData.AlbedoTex = sheet.Texture;

            var fogHeight = fog.FogHeight ?? FogHeight;

            var frameCount = sheet.ColumnCount * sheet.RowCount;

            // Fog sprites seem really small to me, so we downscale by this to
            // make then easier to work with
            var scaleFactor = 0.25f;

            var fogSpriteSize = new Vector2(sheet.SpriteWidth * scaleFactor, sheet.SpriteHeight * scaleFactor);

            // Scale and rotation about X by FogAngle are combined into one matrix that is reused
            // for every sprite of this fog.
            var scaleMatrix = Matrix.CreateScale(fogSpriteSize.X, fogSpriteSize.Y, fogSpriteSize.Y);
            var rotation = Matrix.CreateRotationX(FogAngle);
            Matrix.Multiply(ref rotation, ref scaleMatrix, out scaleMatrix);

            var areaCenter = fog.Position;

            // The spacing is scaled a second time, so cells are one sixteenth of the sheet sprite
            // size; a 256-pixel sprite is drawn at 64 but spaced every 16.
            fogSpriteSize *= scaleFactor;

            var topLeft = ((area.Position - areaCenter) / fogSpriteSize - new Vector2(0.5f, 0.5f)).ToPoint();
            topLeft.X--;
            // the -=1 to +=1 range here gives a bit extra padding to the top 
            // and bottom to render sprites just outside the X range
            var bottomRight = ((area.BottomRight - areaCenter) / fogSpriteSize + new Vector2(0.5f, 0.5f)).ToPoint();
            bottomRight.X++;
            // Extra rows are added to cover the fog height; a height of 40 with a spacing of 16
            // gives (int)(2.5 + 0.5) + 1 = 4 more rows.
            bottomRight.Y += (int)(fogHeight / fogSpriteSize.Y + 0.5f) + 1;

            // The base scales are kept so the per-sprite wobble is derived from them and restored
            // after the grid.
            var baseScaleX = scaleMatrix.M11;
            var baseScaleZ = scaleMatrix.M22;

            var seconds = (float)Globals.GameTime.TotalGameTime.TotalSeconds;

            for (var z = topLeft.Y; z <= bottomRight.Y; z++)
            {
                for (var x = topLeft.X; x <= bottomRight.X; x++)
                {
                    switch (intensity)
                    {
                        // Intensity 0 keeps only cells with odd x and even z, about a quarter;
                        // intensity 1 keeps the checkerboard cells where x + z is odd, about half.
                        case 0 when x % 2 == 0 || z % 2 != 0:
                        case 1 when (x + z) % 2 == 0:
                            continue;
                    }

                    // Jitter is derived only from x and z, so each cell lands in the same place
                    // every frame while its rows do not line up.
                    var position = areaCenter.ToVector3Xz()
                                   + new Vector3(x * fogSpriteSize.X + (z * 799).Mod(48), fogHeight + z.Mod(4), x.Mod(16) + z * fogSpriteSize.Y);

                    // The frame comes from a value seeded by the cell coordinates, so a cell keeps
                    // its frame across frames.
                    var randomFrame = (int)(TileRandom.RandomFloat(x * 789634, z * 23902) * frameCount);

                    // Over time the X scale varies by up to ±20% of its base, the Z scale by ±3,
                    // and the shear term M21 by ±10.
                    scaleMatrix.M11 = baseScaleX + MathF.Sin(seconds * 0.691f * 1.5f + x * 5 + z) * baseScaleX * 0.05f * 4;
                    scaleMatrix.M22 = baseScaleZ + MathF.Cos(seconds + x + z) * 3;
                    scaleMatrix.M21 = MathF.Sin(seconds * 0.536f + x + z) * 10;

                    DrawSpriteFog(shader, fogBatchData, position, ref scaleMatrix, randomFrame, sheet);
                }
            }

            // Clouds are drawn with the base scale and no shear.
            scaleMatrix.M11 = baseScaleX;
            scaleMatrix.M22 = baseScaleZ;
            scaleMatrix.M21 = 0;
            // Each cloud shifts by the camera's offset from the fog times its own ParallaxSpeed,
            // so clouds with different speeds separate as the camera moves.
            var parallaxOrigin = fog.Position - Globals.Game.Camera.CurrentPositionCenter;
            for (var i = 0; i < fog.ParallaxClouds.Length; i++)
            {
                var cloud = fog.ParallaxClouds[i];
                var pos = areaCenter + cloud.Pos;
                pos.Y += FogHeight * 1.5f; // Above z=0
                pos += parallaxOrigin * cloud.ParallaxSpeed;

                var pos3 = new Vector3(pos.X, FogHeight * 3, pos.Y);

                var color = origColor;
                // lerp is 0 while Timer is between 1 and 9 and rises toward either end; at Timer
                // 0.5 it is 0.5, and alpha is scaled by QuadOut(0.5).
                var lerp = Math.Max(0, Math.Abs(cloud.Timer - 5) - 4);
                color.W = Math.Max(0f, color.W * InterpolationHelper.QuadOut(1f - lerp));
                fogBatchData.TintColor = color;

                DrawSpriteFog(shader, fogBatchData, pos3, ref scaleMatrix, cloud.Frame, sheet);
            }
        }

        // After the single submission, depth and cull states are reset to their defaults; the
        // blend state is left as set above.
        FogBatchRenderer.SubmitBatch(_graphics, shader);
        _graphics.DepthStencilState = DepthStencilState.Default;
        _graphics.RasterizerState = RasterizerState.CullCounterClockwise;
    }
}
