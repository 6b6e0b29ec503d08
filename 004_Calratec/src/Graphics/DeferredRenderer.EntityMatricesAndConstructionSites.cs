/*
 * Builds world matrices for camera-facing sprite quads and draws construction sites, their corner
 * pegs, and a scrolling cloud layer. The matrix helpers map game coordinates (X, Y on the ground,
 * Z as height) onto render space, where game Y becomes the depth axis and game Z becomes vertical.
 * They write their results through out parameters and reuse the partial class's static scratch
 * matrices. Construction-site drawing queues quads into ConstructionSitesBatchRenderer and submits
 * them in up to two batches, ground textures first and pegs second. The directional shadow pass
 * reuses that path with pegs only.
 */
using Calratec.GameModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Systems;
using Calratec.Graphics.Batcher;
using Calratec.World;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using System;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Vector4 = Microsoft.Xna.Framework.Vector4;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    /// <summary>
    /// Picks the flipped or normal plane mesh, fills the batch entry with the world matrix, the
    /// texture and the UV rectangle of the frame, then queues it on EntitiesBatchRenderer. The
    /// entry is not drawn here.
    /// </summary>
    public static void DrawSimpleEntityBatched(Effect effect, Texture2D texture, Rectangle frame, bool flip, in Matrix world, TriangleMeshBatchData batchData)
    {
        if (flip)
            batchData.mesh = _entityPlaneFlipVMesh;
        else
            batchData.mesh = _entityPlaneVMesh;
        batchData.World = world;
        batchData.AlbedoTex = texture;
        batchData.Transform = TextureRectangleFrameHelper.GetVectorFrame(texture, frame);
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, true);
    }
    public static void GenerateOldSimpleEntityMatrix(Vector3 position, Texture2D texture, Rectangle frame, Vector2 offset, Vector3 meshOffset, float depthOffset, out Matrix world)
    {
        // Each ground coordinate is shifted by half a unit, multiplied by CameraScale and
        // truncated to an int before being divided back, which snaps it to the camera's scaled
        // grid. The frame's half height is added to the depth axis.
        var pos = new Vector3(
            (int)((position.X + .5f) * Globals.CameraScale) / Globals.CameraScale + offset.X,
            position.Z,
            (int)((position.Y + .5f) * Globals.CameraScale) / Globals.CameraScale + frame.Height / 2f + offset.Y);
        pos += meshOffset;
        // The depth offset is added equally to height and depth, moving the quad along the
        // diagonal between them.
        pos += new Vector3(0, depthOffset, depthOffset);

        // The unit plane is scaled to the frame's pixel size, and the translation row is then
        // overwritten directly, so no rotation is involved.
        Matrix.CreateScale(frame.Width, frame.Height, 1f, out world);
        world.Translation = pos;
    }
    /// <summary>
    /// Convenience overload that always uses frame 0 of the sheet and the sheet's own offset.
    /// </summary>
    public static void GenerateOldSimpleEntityMatrix(Vector3 position, SpriteSheet spriteSheet, Vector3 meshOffset, float depthOffset, out Matrix world)
    {
        GenerateOldSimpleEntityMatrix(position, spriteSheet.Texture, spriteSheet.GetFrame(0), spriteSheet.Offset, meshOffset, depthOffset, out world);
    }
    public static void GenerateSimpleEntityMatrix(Vector3 position, Texture2D texture, Rectangle frame, Vector3 meshOffset, float depthOffset, float angle, out Matrix world)
    {
        // Unlike the old variant there is no grid snapping and no half-height shift, so the
        // position is used as given after swapping Y and Z.
        var pos = new Vector3(position.X, position.Z, position.Y);
        pos += meshOffset;
        pos += new Vector3(0, depthOffset, depthOffset);

        Matrix.CreateScale(frame.Width, frame.Height, 1f, out _scale);
        if (angle != 0)
        {
            // The quad is rotated about a pivot half a frame height from its centre. Translating
            // by -h/2, rotating, then translating by +h/2 keeps that point fixed.
            var posBefore = new Vector3(0, -frame.Height / 2f, 0);
            Matrix.CreateTranslation(ref posBefore, out var before);
            posBefore.Y = -posBefore.Y;
            Matrix.CreateTranslation(ref posBefore, out var after);
            // The angle is negated here, while GenerateSimpleEntityMatrixLookAt rotates by the
            // positive angle.
            Matrix.CreateRotationZ(-angle, out var rotZ);

            Matrix.Multiply(ref _scale, ref before, out _scale);
            Matrix.Multiply(ref _scale, ref rotZ, out _scale);
            Matrix.Multiply(ref _scale, ref after, out _scale);
        }

        // _scale and _position are shared static scratch fields that every call overwrites, so
        // only the out world matrix carries the result.
        Matrix.CreateTranslation(ref pos, out _position);
        Matrix.Multiply(ref _scale, ref _position, out world);
    }
    public static void GenerateOldSimpleEntityMatrixLookAt(Vector3 position, Rectangle frame, Vector2 offset, Vector3 meshOffset, out Matrix world, out Matrix normalWorld, ref Vector3 lookAtPos)
    {
        var pos = new Vector3(
            (int)((position.X + .5f) * Globals.CameraScale) / Globals.CameraScale + offset.X,
            position.Z,
            (int)((position.Y + .5f) * Globals.CameraScale) / Globals.CameraScale + frame.Height / 2f + offset.Y);
        pos += meshOffset;

        Matrix.CreateScale(frame.Width, frame.Height, 1f, out _scale);
        // Only the X and Z components of the direction are used, so the quad turns about the
        // vertical axis toward lookAtPos. For example, a target straight along +Z gives atan2 =
        // π/2 and no rotation, while a target along +X gives a quarter turn.
        var dirSprite = lookAtPos - pos;
        Matrix.CreateRotationY(MathF.PI / 2 - (float)Math.Atan2(dirSprite.Z, dirSprite.X), out _rotation);
        Matrix.CreateTranslation(ref pos, out _position);

        // normalWorld holds scale and rotation without translation, for callers that need normals
        // oriented without the position.
        Matrix.Multiply(ref _scale, ref _rotation, out normalWorld);
        Matrix.Multiply(ref normalWorld, ref _position, out world);

    }
    /// <summary>
    /// Uses frame 0 of the sheet and the sheet's offset. The sheet's texture is not needed because
    /// only the matrices are built.
    /// </summary>
    public static void GenerateOldSimpleEntityMatrixLookAt(Vector3 position, SpriteSheet spriteSheet, Vector3 meshOffset, out Matrix world, out Matrix normalWorld, ref Vector3 lookAtPos)
    {
        GenerateOldSimpleEntityMatrixLookAt(position, spriteSheet.GetFrame(0), spriteSheet.Offset, meshOffset, out world, out normalWorld, ref lookAtPos);
    }
    public static void GenerateSimpleEntityMatrixLookAt(Vector3 position, Rectangle frame, Vector3 meshOffset, float angle, out Matrix world, out Matrix normalWorld, ref Vector3 lookAtPos)
    {
        var pos = new Vector3(position.X, position.Z, position.Y);
        pos += meshOffset;

        Matrix.CreateScale(frame.Width, frame.Height, 1f, out _scale);
        // Here the rotation is about the quad's own centre, because no pivot translation is
        // applied before the Z rotation.
        if (angle != 0f)
        {
            Matrix.CreateRotationZ(angle, out var rotZ);
            Matrix.Multiply(ref _scale, ref rotZ, out _scale);
        }
        var dirSprite = lookAtPos - pos;
        Matrix.CreateRotationY(MathF.PI / 2 - (float)Math.Atan2(dirSprite.Z, dirSprite.X), out _rotation);
        Matrix.CreateTranslation(ref pos, out _position);

        Matrix.Multiply(ref _scale, ref _rotation, out normalWorld);
        Matrix.Multiply(ref normalWorld, ref _position, out world);

    }
    public static void DrawBatchedDirectionalShadows(Matrix cameraProjection)
    {
        // The shadow pass draws entities and then construction sites with onlyPegs set, so ground
        // textures are left out of the shadow map.
        _lightBatchedShader.CurrentTechnique = _lightBatchedShader.Techniques["DirectionalShadowMap_SPRITE"];
        _lightBatchedShader.Parameters["CameraProjection"].SetValue(cameraProjection);
        DrawEntitySpacs(_lightBatchedShader);
        DrawConstructionSites(_lightBatchedShader, true);
    }
    public static void DrawConstructionSites(Effect effect, bool onlyPegs)
    {
        // Construction sites are drawn only in the exterior world mode and only when at least one
        // exists.
        if (WorldHandler.Mode != WorldHandler.WorldMode.Exterior)
            return;
        if (GameState.ConstructionSites.Count == 0)
            return;
        float floorTimer = 0;
        // When Mode is 1 the ground quads are lifted by 0.1 in both height and depth.
        if (Mode == 1)
            floorTimer = 0.1f;
        var pegSheet = ConstructionSitesSystem.PegSheet;
        // With XNA row vectors this maps local X to X, local Y to depth and local Z to negative
        // height, laying a quad drawn in the XY plane flat on the ground. It also serves as the
        // normal matrix.
        var defaultWorld = new Matrix(1, 0, 0, 0,
                                      0, 0, 1, 0,
                                      0, -1, 0, 0,
                                      0, 0, 0, 1);
        if (!onlyPegs)
        {
            foreach (var c in GameState.ConstructionSites.Values)
            {
                // Sites whose tile bounds are outside the visible tile area are skipped.
                if (TileScreenArea.Intersects(c.TileBounds))
                {
                    if (c.GroundTexture is null)
                        continue;
                    var texture = c.GroundTexture;
                    var frame = c.GroundTextureFrame;

                    Matrix.CreateScale(frame.Width, frame.Height, frame.Height, out var scale);
                    Matrix.Multiply(ref scale, ref defaultWorld, out var rotated);
                    // The ground quad is centred on the midpoint of the area's X span, and its
                    // depth starts at the area's top edge.
                    Matrix.CreateTranslation(
                        (c.AreaTopLeft.X + c.AreaBottomRight.X) * .5f,
                         floorTimer,
                         c.AreaTopLeft.Y + floorTimer, out var position);
                    Matrix.Multiply(ref rotated, ref position, out var worldMatrix);

                    // Converts the frame from pixels to UVs. For example, on a 256-wide texture a
                    // frame at X 64 with width 32 gives sx 0.25 and w 0.125.
                    float ToUV1 = 1.0f / texture.Width;
                    float ToUV2 = 1.0f / texture.Height;
                    float sx = frame.X * ToUV1;
                    float sy = frame.Y * ToUV2;
                    float w = frame.Width * ToUV1;
                    float h = frame.Height * ToUV2;
                    // V starts at the frame's bottom and runs by -h, which flips the frame
                    // vertically on the quad.
                    var frameVec = new Vector4(sx, sy + h, w, -h);

                    ConstructionSitesBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                        worldMatrix, defaultWorld, texture, Content.DefaultMetalMap, Content.DefaultNormalMap, frameVec, Vector4.One, 0, false, 0, default), 0, -1, true);
                }
            }
            // Ground quads are submitted in their own batch with floor noise enabled, before the
            // pegs reuse the same renderer.
            effect.Parameters["World"]?.SetValue(Matrix.Identity);
            effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
            effect.Parameters["FloorNoise"]?.SetValue(FloorNoise);
            effect.Parameters["FloorNoiseMult"]?.SetValue(FloorNoiseMult * (Globals.CameraScale / 4));
            ConstructionSitesBatchRenderer.SubmitBatch(_graphics, effect);
        }

        // The peg matrix is built once. Each peg only overwrites its translation row (M41 to M43),
        // keeping the sprite-sized scale.
        Matrix.CreateScale(pegSheet.SpriteWidth, pegSheet.SpriteHeight, pegSheet.SpriteHeight, out var pegScale);
        var offset = new Vector3(8, -4, 12);
        foreach (var c in GameState.ConstructionSites.Values)
        {
            // Skip single-tile constructions
            if (c.TileWidth == 1 && c.TileHeight == 1)
                continue;

            if (TileScreenArea.Intersects(c.TileBounds))
            {
                var tileArea = c.AreaTopLeft;
                // A site one tile wide (and taller than one) gets six pegs: two columns at the
                // side edges, inset 2 units each, and three rows at the ends and middle.
                if (c.TileWidth == 1)
                {
                    var realSize = SharedGlobals.TileSize * new Vector2(c.TileWidth, c.TileHeight);
                    var halfSize = realSize / 2;
                    var areaMiddle = tileArea + halfSize;

                    for (int zx = 0; zx < 2; zx++)
                    {
                        for (int zy = 0; zy < 3; zy++)
                        {
                            var x = areaMiddle.X + (zx - .5f) * (realSize.X - 4);
                            var z = areaMiddle.Y + (zy - 1) * (halfSize.Y - 2);

                            // Middle-row pegs (zy = 1) use frame 1 and move left by zx·2. End-row
                            // pegs use frame 0.
                            pegScale.M41 = x - (zy % 2 == 1 ? zx * 2 : 0);
                            pegScale.M42 = -4;
                            pegScale.M43 = z + 3;

                            var frameIndex = zy % 2;
                            ConstructionSitesBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                                pegScale, Matrix.Identity, pegSheet.Texture, Content.DefaultMetalMap, pegSheet.NormalMap, pegSheet.GetVectorFrame(frameIndex), Vector4.One, 0, true, 0, default), 0, -1, true);
                        }
                    }
                }
                else if (c.TileHeight == 1)
                {
                    var realSize = SharedGlobals.TileSize * new Vector2(c.TileWidth, c.TileHeight);
                    var halfSize = realSize / 2;
                    var areaMiddle = tileArea + halfSize;

                    for (int zx = 0; zx < 3; zx++)
                    {
                        for (int zy = 0; zy < 2; zy++)
                        {
                            var x = areaMiddle.X + (zx - 1) * (halfSize.X - 4);
                            var z = areaMiddle.Y + (zy - .5f) * (realSize.Y - 2);

                            pegScale.M41 = x;
                            // The middle column is nudged 1 unit left and the right column 1 unit
                            // right.
                            if (zx == 1)
                                pegScale.M41 -= 1;
                            if (zx == 2)
                                pegScale.M41 += 1;

                            pegScale.M42 = -4;
                            // Middle-column pegs use frame 1 and move in depth by one unit, +1 in
                            // the top row and -1 in the bottom row.
                            pegScale.M43 = z + 3 - ((zx % 2 == 1 ? zy * 2 - 1 : 0));

                            var frameIndex = zx % 2;
                            ConstructionSitesBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                                pegScale, Matrix.Identity, pegSheet.Texture, Content.DefaultMetalMap, pegSheet.NormalMap, pegSheet.GetVectorFrame(frameIndex), Vector4.One, 0, true, 0, default), 0, -1, true);
                        }
                    }
                }
                else if (c.TileWidth == 2 || c.TileHeight == 2)
                {
                    var halfSize = SharedGlobals.TileSize * new Vector2(c.TileWidth, c.TileHeight) / 2;
                    var areaMiddle = tileArea + halfSize;

                    for (int zx = 0; zx < 3; zx++)
                    {
                        for (int zy = 0; zy < 3; zy++)
                        {
                            if (zx == 1 && zy == 1)
                                continue;
                            var x = areaMiddle.X + (zx - 1) * (halfSize.X - 4);
                            var z = areaMiddle.Y + (zy - 1) * (halfSize.Y - 2);

                            // Integer zx/2 is 1 only for zx = 2. Edge-midpoint pegs (odd zx + zy)
                            // move left by it, and corners move right by it.
                            pegScale.M41 = x-((zx + zy) % 2 == 1 ? zx/2 : -zx/2);
                            pegScale.M42 = -4;
                            pegScale.M43 = z + 3 - ((zx + zy) % 2 == 1 ? zy - 1 : 0);

                            // Corners use frame 0 and edge midpoints use frame 1.
                            var frameIndex = (zx + zy) % 2;
                            ConstructionSitesBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                                pegScale, Matrix.Identity, pegSheet.Texture, Content.DefaultMetalMap, pegSheet.NormalMap, pegSheet.GetVectorFrame(frameIndex), Vector4.One, 0, true, 0, default), 0, -1, true);
                        }
                    }
                }
                else
                {
                    // For sites at least three tiles on each side, pegs are placed from the
                    // top-left at fractions 0, ½ and 1 of the span between the first and last
                    // tile, plus the fixed offset (8, -4, 12).
                    var around = SharedGlobals.TileSize * new Vector2(c.TileWidth - 1, c.TileHeight - 1);
                    for (int zx = 0; zx < 3; zx++)
                    {
                        for (int zy = 0; zy < 3; zy++)
                        {
                            if (zx == 1 && zy == 1)
                                continue;
                            var coord = new Vector2(zx / 2f, zy / 2f);
                            // Edge-midpoint pegs move left by zx and in depth by zy - 1. Corners
                            // keep their grid position.
                            pegScale.M41 = tileArea.X + around.X * coord.X + offset.X - ((zx + zy) % 2 == 1 ? zx : 0);
                            pegScale.M42 = offset.Y;
                            pegScale.M43 = tileArea.Y + around.Y * coord.Y + offset.Z - ((zx + zy) % 2 == 1 ? zy - 1 : 0);

                            var frameIndex = (zx + zy) % 2;
                            ConstructionSitesBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(
                                pegScale, Matrix.Identity, pegSheet.Texture, Content.DefaultMetalMap, pegSheet.NormalMap, pegSheet.GetVectorFrame(frameIndex), Vector4.One, 0, true, 0, default), 0, -1, true);
                        }
                    }
                }
            }
        }
        // World and normal matrices are reset and floor noise is switched off so the peg batch is
        // drawn without the ground settings.
        effect.Parameters["World"]?.SetValue(Matrix.Identity);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        effect.Parameters["FloorNoise"]?.SetValue(false);
        ConstructionSitesBatchRenderer.SubmitBatch(_graphics, effect);
    }
    public static void DrawCloud(Effect effect)
    {
        // The cloud layer binds the entity plane vertex buffer directly and draws it without
        // batching.
        _graphics.SetVertexBuffer(_entityPlaneVBuffer);
        var offset = new Vector3(0, Height - 1, 0);
        // The plane is scaled to 8192 units, turned a quarter turn about X so it lies horizontal,
        // and placed one unit below Height.
        Matrix.CreateScale(8192f, 8192f, 1, out _scale);
        Matrix.CreateRotationX(MathF.PI / 2, out _rotation);
        Matrix.CreateTranslation(ref offset, out _position);
        Matrix.Multiply(ref _scale, ref _rotation, out _normalWorld);
        Matrix.Multiply(ref _normalWorld, ref _position, out _world);

        effect.Parameters["World"].SetValue(_world);
        // The inverse transpose of the scale-and-rotation matrix is computed only when the effect
        // has a NormalMatrix parameter.
        if (effect.Parameters["NormalMatrix"] is not null)
        {
            Matrix.Invert(ref _normalWorld, out _normalWorld);
            Matrix.Transpose(ref _normalWorld, out _normalWorld);
            effect.Parameters["NormalMatrix"].SetValue(_normalWorld);
        }

        effect.Parameters["AlbedoTexture"]?.SetValue(_cloudTexture);
        // The UV offset scrolls with game time. U advances 0.003 per second and V 0.005 per
        // minute, with the scale left at 1.
        effect.Parameters["TextureTransform"]?.SetValue(new Vector4((float)Globals.GameTime.TotalGameTime.TotalSeconds * .003f, (float)Globals.GameTime.TotalGameTime.TotalMinutes * .005f, 1, 1));
        foreach (var pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            // Each pass draws four triangles from the start of the bound buffer.
            _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 4);
        }
    }
}
