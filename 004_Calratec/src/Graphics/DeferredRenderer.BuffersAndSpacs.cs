/*
 * Builds the shared GPU geometry for the deferred renderer: unit planes, a cone-light fan, a
 * circle, a cylinder and a cube. It also creates the batch renderers and bakes a floor-noise
 * texture once. Most Setup methods build their buffers only while the backing field is null. The
 * cone buffer can be rebuilt on request, and the batch renderers are replaced on every call.
 * During a frame, entity, death and player spacs are collected into three collections.
 * DrawEntitySpacs then walks them, culls the ones not on screen, and through DrawSpacFrame and
 * DrawSpacSprite turns every visible sprite and skin layer into quads in SpacsBatchRenderer, which
 * is submitted as one batch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Calratec.Entities.Animations;
using Calratec.Graphics.Batcher;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NLua;
using Shared.Entity;
using Shared.Entity.Components;
using RenderTarget2D = Microsoft.Xna.Framework.Graphics.RenderTarget2D;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    private static void SetupVerticalCenteredPlane()
    {
        // The buffer is built only once; later calls return early and reuse it.
        if (_verticalCenteredPlaneBuffer != null) return;
        // A unit quad in the XY plane centred on the origin, stored twice with opposite winding
        // (the last six vertices repeat the first two triangles in reverse order), so it shows
        // whatever cull mode is set. V is 1 at y = -0.5, so the image stands upright with +Y up.
        var vertices = new[]
        {
            // PLAN LOL
            new VertexPositionNormalTexture(new Vector3(-0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(-0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 0)),
            new VertexPositionNormalTexture(new Vector3(0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 0)),
            
            new VertexPositionNormalTexture(new Vector3(-0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 0)),
            new VertexPositionNormalTexture(new(0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 1)),
            
            new VertexPositionNormalTexture(new Vector3(-0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 0)),
            new VertexPositionNormalTexture(new Vector3(-0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 0)),
            new VertexPositionNormalTexture(new Vector3(-0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new(0.5f, -0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 1)),
            new VertexPositionNormalTexture(new Vector3(0.5f, 0.5f, 0),
                                            new Vector3(0, 0, 1), new Vector2(1, 0))
        };
        // WriteOnly fits here because the vertices are uploaded once and never read back.
        _verticalCenteredPlaneBuffer = new VertexBuffer(_graphics,
                                                      VertexPositionNormalTexture.VertexDeclaration,
                                                      vertices.Length, BufferUsage.WriteOnly);
        _verticalCenteredPlaneBuffer.SetData(vertices);
    }
    
    private static void SetupHorizontalCenteredPlane()
    {
        if (_horizontalCenteredPlaneBuffer != null) return;
        // A unit quad lying flat in the XZ plane at y = 0, facing +Y, centred on the origin.
        // Unlike the vertical plane it has only one winding. V is 1 at z = +0.5.
        var vertices = new[]
        {
            // PLAN LOL
            new VertexPositionNormalTexture(new Vector3(-0.5f, 0, 0.5f), new Vector3(0, 1, 0),
                                            new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(-0.5f, 0, -0.5f), new Vector3(0, 1, 0),
                                            new Vector2(0, 0)),
            new VertexPositionNormalTexture(new Vector3(+0.5f, 0, -0.5f), new Vector3(0, 1, 0),
                                            new Vector2(1, 0)),
            
            new VertexPositionNormalTexture(new Vector3(-0.5f, 0, 0.5f), new Vector3(0, 1, 0),
                                            new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(0.5f, 0, -0.5f), new Vector3(0, 1, 0),
                                            new Vector2(1, 0)),
            new VertexPositionNormalTexture(new Vector3(+0.5f, 0, 0.5f), new Vector3(0, 1, 0),
                                            new Vector2(1, 1))
        };
        _horizontalCenteredPlaneBuffer = new VertexBuffer(_graphics,
                                                      VertexPositionNormalTexture.VertexDeclaration,
                                                      vertices.Length, BufferUsage.WriteOnly);
        _horizontalCenteredPlaneBuffer.SetData(vertices);
    }
    
    private static void SetupIndexedBasePlane()
    {
        // IndexedBasePlane is created only on the first call; the ??= keeps the existing instance
        // after that.
        _indexedBasePlane ??= new IndexedBasePlane(_graphics, 0, 0, 1, 1);
    }
    
    private static void SetupHorizontalLeftCenteredPlane()
    {
        if (_horizontalLeftCenteredPlaneBuffer != null) return;
        // Same flat quad as the horizontal plane, but X runs from 0 to 1, so the origin sits on
        // its left edge and scaling stretches it only to the right.
        var vertices = new[]
                       {
            // PLAN LOL
            new VertexPositionNormalTexture(new Vector3(0, 0, 0.5f), new Vector3(0, 1, 0), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(0, 0, -0.5f), new Vector3(0, 1, 0), new Vector2(0, 0)),
            new VertexPositionNormalTexture(new Vector3(1, 0, -0.5f), new Vector3(0, 1, 0), new Vector2(1, 0)),
            
            new VertexPositionNormalTexture(new Vector3(0, 0, 0.5f), new Vector3(0, 1, 0), new Vector2(0, 1)),
            new VertexPositionNormalTexture(new Vector3(1, 0, -0.5f), new Vector3(0, 1, 0), new Vector2(1, 0)),
            new VertexPositionNormalTexture(new Vector3(1, 0, 0.5f), new Vector3(0, 1, 0), new Vector2(1, 1))
        };
        _horizontalLeftCenteredPlaneBuffer = new VertexBuffer(_graphics,
                                                              VertexPositionNormalTexture.VertexDeclaration,
                                                              vertices.Length, BufferUsage.WriteOnly);
        _horizontalLeftCenteredPlaneBuffer.SetData(vertices);
    }
    
    private static void SetupConeLightVertexBuffer(bool reload)
    {
        // With reload set, an existing buffer is disposed and rebuilt. Without it, the first
        // buffer is kept.
        if (_coneLightVertexBuffer != null)
        {
            if (!reload) return;
            _coneLightVertexBuffer.Dispose();
        }
        
        const float falloffAreaDistance = 1f;
        
        var coneRadius = 0.4f;
        var nullHeight = Vector3.Zero;
        
        // The angles work out as follows: deltaAngle = 90° / 10 = 9°, and rotator = 270° - 9° * 10
        // / 2 = 225°. The outer arc therefore sweeps from 225° to 315°, centred on 270°.
        var maxFovAngle = MathHelper.PiOver2;
        var viewAngle   = MathHelper.ToRadians(270);

        const int triangleCount    = 10;
        var deltaAngle     = maxFovAngle / triangleCount;
        var rotator       = viewAngle - deltaAngle * triangleCount / 2;
        
        var direction = nullHeight + VectorExtension.AngleToVector3(viewAngle) * coneRadius;
        
        // Each of the 10 steps adds two triangles, so the buffer holds 10 * 3 * 2 = 60 vertices.
        var vertices = new VertexPosition[triangleCount * 3 * 2];
        
        for (var i = 0; i < triangleCount; i++)
        {
            // Each step joins two points at radius 0.4 (built from the negated angles) to two
            // points at radius 1 on the arc. For i = 0, the outer points lie at 225° and 234°, and
            // the inner points use -225° and -234°.
            var vertex0 = nullHeight + VectorExtension.AngleToVector3(-rotator - deltaAngle * i)                        * coneRadius;
            var vertex1 = nullHeight + VectorExtension.AngleToVector3(rotator + deltaAngle * i)                         * falloffAreaDistance;
            var vertex2 = nullHeight + VectorExtension.AngleToVector3(rotator + deltaAngle * (i + 1))                   * falloffAreaDistance;
            var vertex3 = nullHeight + VectorExtension.AngleToVector3(-rotator - deltaAngle * (i + 1))                  * coneRadius;
            // j is the first of the six slots for this step.
            var        j       = i                                                                  * 3 * 2;
            vertices[j]     = new VertexPosition(vertex0);
            // vertex1 and vertex2 are written to swapped slots, so the first triangle is wound v0,
            // v2, v1, the same direction as the second triangle v0, v3, v2.
            vertices[j + 2] = new VertexPosition(vertex1);
            vertices[j + 1] = new VertexPosition(vertex2);
            
            vertices[j + 3] = new VertexPosition(vertex0);
            vertices[j + 4] = new VertexPosition(vertex3);
            vertices[j + 5] = new VertexPosition(vertex2);
        }
        
        _coneLightVertexBuffer = new VertexBuffer(_graphics, VertexPosition.VertexDeclaration, vertices.Length, BufferUsage.WriteOnly);
        _coneLightVertexBuffer.SetData(vertices);
    }
    
    private static void SetupCenteredCircle()
    {
        if (_centeredCircleVertexBuffer != null) return;
        const int segments = 16;
        const float radius = 1.0f;
        
        // Slots 0 to 15 hold the rim and the extra slot 16 holds the centre. Putting the centre
        // last keeps the rim indices equal to the segment number.
        var vertices = new VertexPositionNormalTexture[segments + 1];
        
        vertices[segments] = new VertexPositionNormalTexture(
            position: new Vector3(0, 0, 0) * radius,
            normal: new Vector3(0, 1, 0),
            textureCoordinate: new Vector2(0, 0)
        );
        
        // delta is 2π / 16, or 22.5°, per segment. Each rim point lies at radius 1 in the XZ
        // plane. Its texture coordinate copies (x, y) and so ranges over -1 to 1.
        var delta = (2.0 * Math.PI) / segments;
        for (var i = 0; i < segments; i++)
        {
            var x = (float)Math.Cos(delta * i);
            var y = (float)Math.Sin(delta * i);
            vertices[i] = new VertexPositionNormalTexture(
                position: new Vector3(x, 0, y) * radius,
                normal: new Vector3(0, 1, 0),
                textureCoordinate: new Vector2(x, y)
            );
        }
        
        _centeredCircleVertexBuffer = new VertexBuffer(_graphics,
                                                       VertexPositionNormalTexture.VertexDeclaration,
                                                       vertices.Length,
                                                       BufferUsage.WriteOnly);
        _centeredCircleVertexBuffer.SetData(vertices);
        
        
        // There are 16 triangles (48 indices), each going rim i, rim i + 1, centre. The modulo
        // closes the fan: for i = 15 the triangle is 15, 0, 16.
        var indices = new short[segments * 3];
        for (var i = 0; i < segments; i++)
        {
            indices[i * 3]     = (short)i;
            indices[i * 3 + 1] = (short)((i + 1) % segments);
            indices[i * 3 + 2] = segments;
        }
        
        // Sixteen-bit indices are enough, since only 17 vertices exist.
        _centeredCircleIndexBuffer = new IndexBuffer(_graphics, IndexElementSize.SixteenBits, segments * 3, BufferUsage.WriteOnly);
        _centeredCircleIndexBuffer.SetData(indices);
    }
    
    private static void SetupCenteredCylinder()
    {
        // Only the vertex buffer is checked; the index buffer is always set in the same step.
        if (_centeredCylinderVertexBuffer != null) return;
        
        // The mesh is built with 32 segments and converted before its buffers are taken, so the
        // stored buffers are the converted ones. From here on the renderer fields refer to them.
        var cylinder = new IndexedCylinderMesh(_graphics, 32);
        cylinder.ConvertToTbnTexture();
        
        _centeredCylinderVertexBuffer = cylinder.VertexBuffer;
        _centeredCylinderIndexBuffer  = cylinder.IndexBuffer;
    }
    
    private static void SetupAabbCube()
    {
        if (_aabbCubeVertexBuffer != null) return;
        
        // A cube of size one along every axis, converted and taken over the same way as the
        // cylinder.
        var cube = new IndexedCubeMesh(_graphics, Vector3.One);
        cube.ConvertToTbnTexture();
        
        _aabbCubeVertexBuffer = cube.VertexBuffer;
        _aabbCubeIndexBuffer  = cube.IndexBuffer;
    }

    private static void SetupBatchRenderers()
    {
        // Unlike the geometry setups, there is no null guard here, so each call replaces all six
        // renderers. The entity renderer gets 3000 * 4 = 12000 and 3000 * 6 = 18000 as separate
        // arguments, while the others get a single count. The drop-shadow renderer is the only one
        // given 0 in place of 12.
        ParticleBatchRenderer = new RenderBatchedParticles(2000, 12, _graphics);
        ConstructionSitesBatchRenderer = new(4000, 12, _graphics);
        DropShadowBatchRenderer = new(500, 0, _graphics);
        FogBatchRenderer = new(2000, 12, _graphics);
        SpacsBatchRenderer = new(250, 12, _graphics);
        EntitiesBatchRenderer = new(3000 * 4, 3000 * 6, 12, _graphics);
    }
    
    private static void GenerateFloorNoiseTexture()
    {
        // The state is set so the full-screen noise pass writes every pixel: no blending, no face
        // culling and no depth test.
        _graphics.BlendState = BlendState.Opaque;
        _graphics.RasterizerState = RasterizerState.CullNone;
        _graphics.DepthStencilState = DepthStencilState.None;
        
        _graphics.SetRenderTarget(_floorNoiseRenderTarget);
        DrawScreen(_floorNoiseShader);
        // The render target is unbound before copying, so it is no longer in use as an output when
        // it is read.
        _graphics.SetRenderTarget(null);

        // Any earlier noise texture is disposed before being replaced, so only one copy stays in
        // GPU memory.
        _floorNoiseTexture?.Dispose();
        _floorNoiseTexture = new Texture2D(_graphics, _floorNoiseRenderTarget.Width, _floorNoiseRenderTarget.Height);

        GPUCopyTexture(_floorNoiseRenderTarget, _floorNoiseTexture);
        
        // The render target is disposed and nulled after the copy, so _floorNoiseRenderTarget must
        // be created again before this method can run a second time.
        _floorNoiseRenderTarget.Dispose();
        _floorNoiseRenderTarget = null;
    }
    
    public static void RegisterEntitySpac(EntityWrapper entity, EntitySpacAnimationStateMachine entitySpac)
    {
        // Entities outside the fog-of-war test are dropped at registration, unless their args ask
        // to be drawn off screen.
        if (!entitySpac.Args.DrawOffScreen && IsOutsideFoW(entity))
            return;
        
        // With UseEntityColors set, the entity's current colour and flash colour are written into
        // the spac args, overriding whatever was there, before the spac is queued.
        if (entitySpac.Args.UseEntityColors)
        {
            entitySpac.Args.TintColor = entity.Color.ToVector4();
            entitySpac.Args.FlashColor = entity.FlashColor;
        }
        EntitySpacs.Add((entity, entitySpac));
    }
    
    public static void RegisterDeathSpac(CreatureDeathHandler deathHandler, EntitySpacAnimationStateMachine entitySpac)
    {
        // Death spacs skip the fog-of-war check and only take the handler's tint; their flash
        // colour is left unchanged.
        if (entitySpac.Args.UseEntityColors)
            entitySpac.Args.TintColor = deathHandler.TintColor;
        DeathSpacs.Add((deathHandler, entitySpac));
    }
    
    public static void RegisterPlayerSpac(EntityWrapper entity, PlayerSpacState playerSpac, SpacSkins skin, SpacRenderingArgs args)
    {
        // Player spacs carry their own skin and args as separate values, not on a state machine,
        // so they are stored as a four-part entry.
        PlayerSpacs.Add((entity, playerSpac, skin, args));
    }
    
    public static void DrawEntitySpacs(Effect effect)
    {
        // Deaths, entities and players all go into one batch in that order, with the vertical
        // centred plane as the reference quad. The batch is submitted once, at the end.
        SpacsBatchRenderer.Reset();
        SpacsBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedSpacs._verticalCenteredPlaneBuffer);
        foreach (var (death, entitySpac) in DeathSpacs)
        {
            // 2D spacs are skipped here, and so is any spac whose tint alpha is zero or less; the
            // latter also logs a warning.
            if (!entitySpac.Args.Is3D) continue;
        
            if (entitySpac.Args.TintColor.W <= 0) { WarningHelper.Warning("Entity Spac is set to be invisible"); continue; }
            
            // Death spacs use no highlight and no screen culling, and the offset is applied before
            // drawing.
            var highlight = 0;
            
            var position = death.Position;
            
            var angle = 0;
            const float depthOffsetStep = 0.05f;
            
            position += entitySpac.Args.Offset;
            
            SpacFrame spacFrame = entitySpac.GetCurrentSpacFrame();
            DrawSpacFrame(effect, entitySpac.Spac, spacFrame, entitySpac.Args, position, angle, depthOffsetStep, highlight, entitySpac.Skins);
        }
        foreach (var (entity, entitySpac) in EntitySpacs)
        {
            if (!entitySpac.Args.Is3D) continue;
        
            if (entitySpac.Args.TintColor.W <= 0) { WarningHelper.Warning("Entity Spac is set to be invisible"); continue; }
            
            // The entity's highlight is divided by byte.MaxValue before being passed on to the
            // shader data.
            var highlight = entity.Highlight / byte.MaxValue;
            
            var position = entity.Position;
            
            const int angle = 0;
            const float depthOffsetStep = 0.05f;

            // The culling tests use the position before Args.Offset is added. Entities with a
            // complex shape are kept when their screen-space bounding box overlaps ScreenArea. All
            // others must have their position point inside it.
            if (!entitySpac.Args.DrawOffScreen)
            {
                if (entity.Mask.HasFlags(Component.ComplexShape))
                {
                    if (!ScreenArea.Intersects(entity.Shape.GetBoundingBoxRectangle(position.ToScreenSpace())))
                        continue;
                }
                else
                {
                    if (!ScreenArea.Contains(position.ToScreenSpace()))
                        continue;
                }
            }
            
            SpacFrame spacFrame = entitySpac.GetCurrentSpacFrame();
            position += entitySpac.Args.Offset;
            DrawSpacFrame(effect, entitySpac.Spac, spacFrame, entitySpac.Args, position, angle, depthOffsetStep, highlight, entitySpac.Skins);
        }
        // Player spacs always use the point test and ignore DrawOffScreen.
        foreach (var (e, playerSpac, skin, args) in PlayerSpacs)
        {
            if (!args.Is3D) continue;
        
            if (args.TintColor.W <= 0) { WarningHelper.Warning("Entity Spac is set to be invisible"); continue; }
            
            var highlight = e.Highlight / byte.MaxValue;
            
            var position = e.Position;
            
            const int angle = 0;
            const float depthOffsetStep = 0.05f;
            
            if (!ScreenArea.Contains(position.ToScreenSpace()))
                continue;

            // The frame comes from the player's own state rather than from an animation state
            // machine.
            SpacFrame spacFrame = playerSpac.SpacState.GetCurrentFrame();
            position += args.Offset;
            DrawSpacFrame(effect, playerSpac.Spac, spacFrame, args, position, angle, depthOffsetStep, highlight, skin);
        }
        // Shared parameters are reset to neutral values before submitting. The ?. skips any
        // parameter the effect does not define.
        effect.Parameters["World"]?.SetValue(Matrix.Identity);
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        effect.Parameters["FloorNoise"]?.SetValue(false);
        SpacsBatchRenderer.SubmitBatch(_graphics, effect);
    }
    
    public static void DrawSpacFrame(Effect effect,
                                     Spac spac,
                                     SpacFrame frame,
                                     in SpacRenderingArgs args,
                                     Vector3 position,
                                     float baseAngle,
                                     float depthOffsetStep,
                                     float highlight, SpacSkins? skins=null)
    {
        // The same Is3D check as the callers, so calling this method directly with 2D args draws
        // nothing.
        if (!args.Is3D) return;
        
        effect.Parameters["FlashColor"]?.SetValue(args.FlashColor);
        
        Matrix baseRotationMatrix = Matrix.CreateRotationZ(baseAngle);

        // Starting one step below DepthOffset means the first sprite lands exactly on DepthOffset.
        // With a step of 0.05 and a DepthOffset of 0, the sprites get 0, 0.05, 0.10 and so on in
        // frame order.
        var currentDepthOffset = args.DepthOffset - depthOffsetStep;
        foreach (var sprite in frame.Sprites)
        {
            currentDepthOffset += depthOffsetStep;
            // Draw Base Spac
            var hidden = !sprite.Hidden;
            
            // Primitive "maskin" lol
            List<SpacSkin> maskingSkins;
            // If any skin layer for this sprite's tag has HideBase set, the base sprite is
            // suppressed and only the skins are drawn.
            if (hidden && skins != null && skins.Skins.TryGetValue(sprite.Tag, out maskingSkins))
            {
                var maskFound = false;
                foreach (var spacSkin in maskingSkins)
                    if (spacSkin.HideBase)
                    {
                        maskFound = true;
                        break;
                    }
                if (maskFound)
                    hidden = false;
            }
            
            // An empty skins dictionary forces the base sprite to draw even when the sprite is
            // marked hidden. The base is drawn untinted (Vector4.One).
            if (hidden || (skins != null && skins.Skins.Count == 0))
            {
                var spriteSheet = spac.SpriteSheets[sprite.SpriteSheetIndex];
                DrawSpacSprite(effect, args, position, baseAngle, sprite, spriteSheet, baseRotationMatrix, currentDepthOffset, Vector4.One, highlight, args.FlashColor);
            }
            
            // Tag 0 never receives skins. When HideTools is set, tag 8 skips its skin layers,
            // though its base may already have been drawn above.
            if (skins != null && sprite.Tag != 0)
            {
                if (skins.HideTools && sprite.Tag == 8) continue;
                if (skins.Skins.TryGetValue(sprite.Tag, out var layers))
                {
                    foreach (var layer in layers)
                    {
                        // Adding more space in between skins
                        float depthOffset = layer.DepthOffset + depthOffsetStep / (layers.Count + 1);
                        // A layer with no sheet for the sprite's variation name is skipped
                        // silently.
                        if (layer.SpriteSheets.TryGetValue(sprite.VariationName, out var spriteSheet))
                            DrawSpacSprite(effect, args, position, baseAngle, sprite, spriteSheet, baseRotationMatrix,
                                           currentDepthOffset + depthOffset, layer.Color, highlight, args.FlashColor);
                    }
                }
            }
        }
    }

    private static void DrawSpacSprite(Effect effect, 
                                       in SpacRenderingArgs args, 
                                       Vector3 position, 
                                       float baseAngle, 
                                       SpacSprite sprite, 
                                       SpriteSheet spriteSheet, 
                                       in Matrix baseRotationMatrix, 
                                       float depthOffset, 
                                       Vector4 tintColor,
                                       float highlight,
                                       Vector4 flashColor)
    {
        // The colour is the component-wise product of sprite opacity, layer tint and args tint. A
        // result whose alpha is zero or less is dropped before any matrix work.
        var color = new Vector4(1, 1, 1, sprite.Opacity) * tintColor * args.TintColor;
        if (color.W <= 0) return;
            
        var angle = baseAngle + sprite.Angle;
        // The flips cancel: a flipped sprite inside flipped args draws unflipped. Mirroring is a
        // negative X scale on the quad, and the quad is sized in sprite-sheet pixels.
        var flip = sprite.Flip ^ args.Flip;
        var spriteScale = args.Scale * sprite.Scale;
        float scaleX = flip ? -spriteScale : spriteScale;
        var finalScaleMatrix = Matrix.CreateScale(spriteSheet.SpriteWidth * scaleX, spriteSheet.SpriteHeight * spriteScale, 1);
        Matrix planeRotationMatrix;
            
        Vector3 spritePosition = position.ToXzy();
        var translatedOffset = Vector2.Zero;
        // The sprite offset is turned by the base rotation and scaled by args.Scale only, not
        // sprite.Scale. Only args.Flip mirrors the offset and reverses the angle.
        translatedOffset = Vector2.Transform(sprite.Offset, baseRotationMatrix);
        translatedOffset *= args.Scale;
        if (args.Flip)
        {
            translatedOffset.X = -translatedOffset.X;
            angle = -angle;
        }
            
        if (angle != 0)
        {
            // Rotate the image accordingly
            Matrix rotationMatrix = Matrix.CreateRotationZ(-angle);
            // The rotation is multiplied in after the scale, so the quad is turned about its own
            // centre after being sized.
            Matrix.Multiply(ref finalScaleMatrix, ref rotationMatrix, out finalScaleMatrix);
        }

        var doubleSidedSprite = sprite.HorizontalAndVertical || args.HorizontalAndVertical3DPlane;
        spritePosition.X += translatedOffset.X;
        // A sprite lies flat when exactly one of the args or the sprite requests the horizontal
        // plane, and it is not double-sided. Its Y offset then moves along Z, it gets one extra
        // unit of depth offset, and the quad is tipped -90° about X. That same rotation is passed
        // on as the plane rotation.
        if ((args.Horizontal3DPlane ^ sprite.Horizontal3D) && !doubleSidedSprite)
        {
            spritePosition.Z += translatedOffset.Y;
            depthOffset++;
            // Rotate the image accordingly, so it aligns to the horizontal plane of the spac 
            Matrix rotationMatrix = Matrix.CreateRotationX(-MathHelper.PiOver2);
            Matrix.Multiply(ref finalScaleMatrix, ref rotationMatrix, out finalScaleMatrix);
            planeRotationMatrix = rotationMatrix;
        }
        else
        {
            // Upright sprites subtract the Y offset instead, since the offset's Y grows in the
            // opposite direction to world Y.
            spritePosition.Y -= translatedOffset.Y;
            planeRotationMatrix = Matrix.Identity;
        }
        
        // The depth offset is added to both Y and Z, so the quad moves along both axes together.
        spritePosition.Y += sprite.DepthOffset + depthOffset;
        spritePosition.Z += sprite.DepthOffset + depthOffset;
        
        // X is snapped to the camera's pixel grid. With CameraScale = 2 and X = 10.3, Round(20.6)
        // / 2 gives 10.5. The second quad below is not snapped.
        spritePosition.X = MathF.Round(spritePosition.X * Globals.CameraScale) /  Globals.CameraScale;
        // Set translation matrix at the end.
        finalScaleMatrix.Translation = spritePosition;
        
        SpacsBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(finalScaleMatrix,
                                                                       planeRotationMatrix,
                                                                       spriteSheet.Texture,
                                                                       spriteSheet.MetalMap,
                                                                       spriteSheet.NormalMap,
                                                                       spriteSheet.GetVectorFrame(sprite.Frame),
                                                                       color,
                                                                       0,
                                                                       spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map",
                                                                       highlight,
                                                                       flashColor));
        
        // Double-sided sprites get a second, flat copy. It is rebuilt from the original position
        // with the Y offset along Z and one more unit of depth. The -90° X rotation is multiplied
        // onto the matrix already used for the upright quad.
        if (!doubleSidedSprite) return;
        spritePosition = position.ToXzy();
        spritePosition.X += translatedOffset.X;
        spritePosition.Z += translatedOffset.Y;
        depthOffset++;
        // Rotate the image accordingly, so it aligns to the horizontal plane of the spac 
        Matrix rotationMatrix_ = Matrix.CreateRotationX(-MathHelper.PiOver2);
        Matrix.Multiply(ref finalScaleMatrix, ref rotationMatrix_, out finalScaleMatrix);
        planeRotationMatrix = rotationMatrix_;
        
        spritePosition.Y += sprite.DepthOffset + depthOffset;
        spritePosition.Z += sprite.DepthOffset + depthOffset;
        
        // The translation is overwritten here, which discards the position that the extra rotation
        // moved.
        finalScaleMatrix.Translation = spritePosition;

        SpacsBatchRenderer.PushQuad(_graphics, effect, new ParticleBatchData(finalScaleMatrix,
                                                                       planeRotationMatrix,
                                                                       spriteSheet.Texture,
                                                                       spriteSheet.MetalMap,
                                                                       spriteSheet.NormalMap,
                                                                       spriteSheet.GetVectorFrame(sprite.Frame),
                                                                       color,
                                                                       0,
                                                                       spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map",
                                                                       highlight,
                                                                       flashColor));
    }
}
