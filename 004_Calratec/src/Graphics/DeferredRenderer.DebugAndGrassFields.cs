/*
 * Draws collision volumes for entities, projectiles and particles, point-light markers, grass
 * fields and a full-screen debug texture view for the static deferred renderer. The hitbox and
 * light routines take an effect from the caller and reuse two shared meshes: a centered cylinder
 * for circles and lights, and an axis-aligned cube for rectangles and polygon bounds. Each shape
 * is drawn by scaling and moving that mesh through the "World" parameter, with "FlashColor" giving
 * its colour. Grass uses the same cube with the renderer's grass shader, fed per-field area,
 * height map and wind values. The hitbox, light and grass methods bind their own vertex and index
 * buffers before drawing, so they don't rely on what was bound earlier.
 */
using System;
using Calratec.GameModels;
using Calratec.UserSettings;
using Calratec.Entities.Controllers.Legacy;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DorleZa.Shared;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.World;
using Shared.Combat.Projectiles;
using Shared.Entity.Components;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    /// <summary>
    /// Runs two mesh passes with whatever technique the caller set on the effect. The cylinder pass
    /// covers entity circles (plus chunk entities in exterior mode), projectile circles and
    /// particles. The cube pass covers entity rectangles and polygon bounds, then projectile
    /// rectangles. Every pass of the current technique is applied before each draw call.
    /// </summary>
    public static void DrawHitboxes(Effect effect)
    {
        _graphics.SetVertexBuffer(_centeredCylinderVertexBuffer);
        _graphics.Indices = _centeredCylinderIndexBuffer;

        // The ?. calls let an effect lack these parameters. In MonoGame a missing name returns
        // null, so the plain calls on NormalMatrix, TextureTransform and World throw unless the
        // effect declares them.
        effect.Parameters["TintColor"]?.SetValue(new Vector4(0, 0, 0, 0.5f));
        effect.Parameters["UseNormalMap"]?.SetValue(false);
        effect.Parameters["NormalMap"]?.SetValue(Content.DefaultNormalMap);
        effect.Parameters["MetalMap"]?.SetValue(Content.DefaultMetalMap);
        effect.Parameters["AlbedoTexture"]?.SetValue(Globals.BlankTexture);
        effect.Parameters["Normal"]?.SetValue(Matrix.Identity);

        effect.Parameters["NormalMatrix"].SetValue(Matrix.Identity);
        effect.Parameters["TextureTransform"].SetValue(new Vector4(0, 0, 1, 1));

        // The Old world mode reads entities from the old interior main world, and every other mode
        // reads them from GameState.
        var entitySystem = WorldHandler.Mode == WorldHandler.WorldMode.Old ?
            OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers() :
            GameState.EntitySystem.GetEntityWrappers();

        foreach (var entityWrapper in entitySystem)
        {
            // Entities without the Collision flag are skipped. Only circle shapes are drawn here;
            // rectangles and polygons are left for the cube pass below.
            if (!entityWrapper.Mask.HasFlags(Shared.Entity.Components.Component.Collision)) continue;
            if (entityWrapper.Shape is CollisionCircle circle)
            {
                // White marks entities with NoEntityCollision set, and reddish (1, 0.3, 0.3) marks
                // the rest.
                if (entityWrapper.NoEntityCollision)
                    effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 1, 1, 1));
                else
                    effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 0.3f, 0.3f, 1));

                // Radius scales x and z and Height3D scales y. For example, radius 3 and Height3D
                // 2 give scale (3, 2, 3).
                var m = Matrix.CreateScale(circle.Radius, circle.Height3D, circle.Radius);
                // Setting Translation after CreateScale keeps the scale and adds the move. The
                // circle's own offset is applied on the ground plane.
                m.Translation = entityWrapper.Position.ToXzy() + circle.Offset.ToVector3Xz();
                effect.Parameters["World"].SetValue(m);
                // IndexCount / 3 is the triangle count of a triangle list.
                foreach (var pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                }

                // The component is reached by reference in the entity's own system, indexed by its
                // Eid.
                ref var cc = ref entityWrapper.System.CollisionComponent[entityWrapper.Eid];
                if (cc.AdditionalCollisionShape is CollisionCircle c)
                {
                    m = Matrix.CreateScale(c.Radius, c.Height3D, c.Radius);
                    // The extra shape sits at the entity position plus
                    // AdditionalCollisionShapeOffset, summed in 2D before the conversion to 3D.
                    m.Translation = (entityWrapper.Position + cc.AdditionalCollisionShapeOffset).ToXzy();
                    effect.Parameters["World"].SetValue(m);
                    foreach (var pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                    }
                }
            }
        }

        // Exterior mode also draws entities of each world the tree query returns for ScreenArea.
        // Their positions are local to that world.
        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            // render current world
            if (ExteriorWorldHandler.World != null)
            {
                foreach (var entityWrapper in ExteriorWorldHandler.ExteriorWorldsTree.QueryFast(ScreenArea))
                {
                    // The world's top-left corner shifts local positions into place. A world
                    // starting at (512, 256) moves an entity at local (10, 20) to 522 and 276 on
                    // the ground axes.
                    var worldPosOffset = entityWrapper.Bounds.TopLeft.ToVector3Xz();
                    foreach (var ew in entityWrapper.WorldData.EntitySystem.GetEntityWrappers())
                    {
                        if (!ew.Mask.HasFlags(Shared.Entity.Components.Component.Collision)) continue;
                        if (ew.Shape is CollisionCircle circle)
                        {
                            if (ew.NoEntityCollision)
                                effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 1, 1, 1));
                            else
                                effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 0.3f, 0.3f, 1));

                            var m = Matrix.CreateScale(circle.Radius, circle.Height3D, circle.Radius);
                            m.Translation = ew.Position.ToXzy() + worldPosOffset;
                            effect.Parameters["World"].SetValue(m);
                            foreach (var pass in effect.CurrentTechnique.Passes)
                            {
                                pass.Apply();
                                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                            }

                            ref var cc = ref ew.System.CollisionComponent[ew.Eid];
                            if (cc.AdditionalCollisionShape is CollisionCircle c)
                            {
                                m = Matrix.CreateScale(c.Radius, c.Height3D, c.Radius);
                                m.Translation = (ew.Position + cc.AdditionalCollisionShapeOffset).ToXzy() + worldPosOffset;
                                effect.Parameters["World"].SetValue(m);
                                foreach (var pass in effect.CurrentTechnique.Passes)
                                {
                                    pass.Apply();
                                    _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Projectile slots are scanned up to MaxProjectileCount, and the mask selects the ones
        // with collision. All projectile shapes share the yellow colour set here.
        var projectileSystem = GameState.ProjectileSystem;
        effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 1, 0.3f, 1));
        for (var i = 0; i < projectileSystem.MaxProjectileCount; i++)
        {
            if (!projectileSystem.Mask[i].HasFlags(ProjectileMask.Collision)) continue;

            ref var pc = ref projectileSystem.Collision[i];
            // Rectangle shapes are ignored in this pass and drawn later with the cube.
            if (pc.Shape is CollisionCircle circle)
            {
                var m = Matrix.CreateScale(circle.Radius, circle.Height3D, circle.Radius);
                m.Translation = projectileSystem.Position[i].Vector.ToXzy();
                effect.Parameters["World"].SetValue(m);
                foreach (var pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                }
            }

            // ExtraCollisions may be null. Each entry pairs an offset with a shape, and only
            // circle entries are drawn here.
            if (pc.ExtraCollisions != null)
            {
                foreach (var (conOffset, con) in pc.ExtraCollisions)
                {
                    if (con is CollisionCircle cir)
                    {
                        var m = Matrix.CreateScale(cir.Radius, cir.Height3D, cir.Radius);
                        // The full offset, including any Z part, is added to the projectile
                        // position before the conversion to 3D.
                        m.Translation = (projectileSystem.Position[i].Vector + conOffset).ToXzy();
                        effect.Parameters["World"].SetValue(m);
                        foreach (var pass in effect.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
                        }
                    }
                }
            }
        }

        // Particles use a blue-green colour and all share the single ParticleCollision circle, so
        // only position differs between them.
        effect.Parameters["FlashColor"]?.SetValue(new Vector4(0.3f, 1f, 0.7f, 1f));
        for (var i = 0; i < ParticleSystem.MaxParticleCount; i++)
        {
            if (!ParticleSystem.Mask[i].HasFlags(ParticleMasks.Collision)) continue;
            var circle = ParticleSystem.ParticleCollision;
            var m = Matrix.CreateScale(circle.Radius, circle.Height3D, circle.Radius);
            m.Translation = ParticleSystem.Position[i].Vector.ToXzy();
            effect.Parameters["World"].SetValue(m);
            foreach (var pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
            }
        }

        // The second pass switches to the cube mesh, and every draw below uses its index count.
        _graphics.SetVertexBuffer(_aabbCubeVertexBuffer);
        _graphics.Indices = _aabbCubeIndexBuffer;

        // The entity list is fetched again with the same mode test for the cube pass.
        entitySystem = WorldHandler.Mode == WorldHandler.WorldMode.Old ?
            OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers() :
            GameState.EntitySystem.GetEntityWrappers();
        foreach (var entityWrapper in entitySystem)
        {
            if (!entityWrapper.Mask.HasFlags(Shared.Entity.Components.Component.Collision)) continue;

            float width, height;
            var offset = Vector2.Zero;
            var shape = entityWrapper.Shape;
            var color = Vector4.One;
            // Rectangles use their size directly. Polygons are drawn as their bounding box, with
            // its offset, in a green-shifted colour. Any other shape, such as a circle, is skipped
            // because the first pass already drew it.
            if (shape is CollisionRectangle collisionRectangle)
            {
                width = collisionRectangle.Width;
                height = collisionRectangle.Height;
            }
            else if (shape is CollisionPolygon polygon)
            {
                var boundingBox = polygon.BoundingBox;
                width = boundingBox.Width;
                height = boundingBox.Height;
                offset = boundingBox.Offset;
                color *= new Vector4(0.7f, 1.6f, 0.8f, 1);
            }
            else
            {
                continue;
            }

            // Entities that do collide get the red multiplier on top of any polygon tint. A
            // colliding polygon ends up (0.7, 1.6, 0.8) × (1, 0.3, 0.3) = (0.7, 0.48, 0.24, 1).
            if (!entityWrapper.NoEntityCollision)
                color *= new Vector4(1, 0.3f, 0.3f, 1);
            effect.Parameters["FlashColor"]?.SetValue(color);

            // Width runs along x, Height3D along y, and the shape's 2D height along z. The
            // bounding-box offset is zero for rectangles.
            var m = Matrix.CreateScale(width, shape.Height3D, height);
            m.Translation = entityWrapper.Position.ToXzy() + new Vector3(shape.Offset.X + offset.X, 0,
                shape.Offset.Y + offset.Y);
            effect.Parameters["World"].SetValue(m);
            foreach (var pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _aabbCubeIndexBuffer.IndexCount / 3);
            }
        }

        // FlashColor is reset to yellow because the entity loop above left it at the last entity's
        // colour.
        effect.Parameters["FlashColor"]?.SetValue(new Vector4(1, 1, 0.3f, 1));
        for (var i = 0; i < projectileSystem.MaxProjectileCount; i++)
        {
            if (!projectileSystem.Mask[i].HasFlags(ProjectileMask.Collision)) continue;

            ref var pc = ref projectileSystem.Collision[i];
            if (pc.Shape is CollisionRectangle collisionRectangle)
            {
                var m = Matrix.CreateScale(collisionRectangle.Width, collisionRectangle.Height3D, collisionRectangle.Height);
                m.Translation = projectileSystem.Position[i].Vector.ToXzy() +
                                new Vector3(collisionRectangle.Offset.X, 0, collisionRectangle.Offset.Y);
                effect.Parameters["World"].SetValue(m);
                foreach (var pass in effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _aabbCubeIndexBuffer.IndexCount / 3);
                }
            }

            if (pc.ExtraCollisions != null)
            {
                foreach (var (conOffset, con) in pc.ExtraCollisions)
                {
                    if (con is CollisionRectangle cr)
                    {
                        var m = Matrix.CreateScale(cr.Width, cr.Height3D, cr.Height);
                        // For rectangle extras, the offset's X and Y are added on the ground plane
                        // and Z raises the box vertically.
                        m.Translation = projectileSystem.Position[i].Vector.ToXzy() +
                                        new Vector3(cr.Offset.X + conOffset.X, conOffset.Z,
                                        cr.Offset.Y + conOffset.Y);
                        effect.Parameters["World"].SetValue(m);
                        foreach (var pass in effect.CurrentTechnique.Passes)
                        {
                            pass.Apply();
                            _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _aabbCubeIndexBuffer.IndexCount / 3);
                        }
                    }
                }
            }
            
        }
    }
    /// <summary>
    /// Marks each light-source entity across all worlds with an unscaled cylinder. FlashColor is
    /// set to the negated light colour with alpha 1, and TintColor uses alpha 1 here instead of the
    /// 0.5 used for hitboxes.
    /// </summary>
    public static void DrawPointLightSources(Effect effect)
    {
        _graphics.SetVertexBuffer(_centeredCylinderVertexBuffer);
        _graphics.Indices = _centeredCylinderIndexBuffer;
        
        effect.Parameters["TintColor"]?.SetValue(new Vector4(0, 0, 0, 1));
        effect.Parameters["UseNormalMap"]?.SetValue(false);
        effect.Parameters["NormalMap"]?.SetValue(Content.DefaultNormalMap);
        effect.Parameters["MetalMap"]?.SetValue(Content.DefaultMetalMap);
        effect.Parameters["AlbedoTexture"]?.SetValue(Globals.BlankTexture);
        effect.Parameters["Normal"]?.SetValue(Matrix.Identity);
        effect.Parameters["NormalMatrix"].SetValue(Matrix.Identity);
        effect.Parameters["TextureTransform"].SetValue(new Vector4(0, 0, 1, 1));

        // GetAllEntityWrappers is used instead of the mode test in DrawHitboxes, and the
        // LightSource flag selects the entities.
        foreach (var entityWrapper in WorldHandler.GetAllEntityWrappers())
        {
            if (!entityWrapper.Mask.HasFlags(Shared.Entity.Components.Component.LightSource)) continue;
            
            effect.Parameters["FlashColor"]?.SetValue(new Vector4(-entityWrapper.LightSourceColor, 1));

            // A unit scale draws the marker at the cylinder mesh's own size, centred at the entity
            // position plus LightSourceOffset.
            var m = Matrix.CreateScale(1, 1, 1);
            m.Translation = entityWrapper.Position.ToXzy() + entityWrapper.LightSourceOffset;
            effect.Parameters["World"].SetValue(m);
            foreach (var pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, _centeredCylinderIndexBuffer.IndexCount / 3);
            }
        }
    }

    /// <summary>
    /// Returns at once when there are no fields. A GrassField setting of 0 selects the static
    /// technique and any other value selects the animated one. Camera and world offset are set
    /// once, and the remaining parameters are set per field before its box is drawn.
    /// </summary>
    public static void DrawGrassFields()
    {
        if (GrassFields.Count == 0) return;

        _graphics.SetVertexBuffer(_aabbCubeVertexBuffer);
        _graphics.Indices = _aabbCubeIndexBuffer;

        var shader = _grassFieldShader;

        if (GameUserSettings.GraphicsSettings.GrassField == 0)
        {
            shader.CurrentTechnique = shader.Techniques["GrassFieldStatic"];
        }
        else
        {
            shader.CurrentTechnique = shader.Techniques["GrassField"];
        }
        shader.Parameters["CameraProjection"].SetValue(_cameraProjection);
        
        Vector3 worldPosOffset = GetWorldPositionOffset();
        shader.Parameters["WorldPositionOffset"].SetValue(worldPosOffset);

        foreach (var grassField in GrassFields)
        {
            // Fields whose area doesn't intersect RawScreenArea are skipped before any parameters
            // are set.
            if (!RawScreenArea.Intersects(grassField.FieldArea.ToRectangleF())) continue;

            // Time comes from each field's own WindSway timer, so fields can be at different
            // points of their sway. Sway strength grows linearly with wind: a wind of 2 gives
            // SwayScale 0.8 and SwayBase 1.0.
            shader.Parameters["Time"]?.SetValue(grassField.WindSway.Timer);
            shader.Parameters["SwayScale"]?.SetValue(0.4f * GameState.Wind);
            shader.Parameters["SwayBase"]?.SetValue(0.5f * GameState.Wind);

            // The cube is stretched over the field's ground rectangle and FieldHeight tall, with
            // its translation at the field's location.
            var m = Matrix.CreateScale(grassField.FieldArea.Width, grassField.FieldHeight,
                grassField.FieldArea.Height);
            m.Translation = grassField.FieldArea.Location.ToVector3Xz();
            shader.Parameters["World"].SetValue(m);

            shader.Parameters["Field"].SetValue(new Vector4(grassField.FieldArea.X, 
                grassField.FieldArea.Y, grassField.FieldArea.Width, grassField.FieldArea.Height));
            shader.Parameters["FieldHeight"].SetValue(grassField.FieldHeight);

            var tex = grassField.GrassSprite.Texture;
            shader.Parameters["AlbedoTexture"].SetValue(tex);
            // Only frame 0 of the grass sprite is passed, along with the reciprocal texture size.
            shader.Parameters["TextureFrameInfo"].SetValue(grassField.GrassSprite.GetVectorFrame(0));
            shader.Parameters["AlbedoInvTextureSize"].SetValue(new Vector2(
                1f / tex.Width, 1f / tex.Height));

            // The field's own Texture is bound as the height map, along with its reciprocal size.
            shader.Parameters["HeightMap"]?.SetValue(grassField.Texture);
            shader.Parameters["HeightMapInvTextureSize"]?.SetValue(new Vector2(
                1f / grassField.Texture.Width, 1f / grassField.Texture.Height));
            foreach (var pass in shader.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Twelve triangles are drawn, which matches six faces of two triangles each.
                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 12);
            }
        }
    }

    /// <summary>
    /// Draws every field with the GrassFieldTopDownPos technique and no screen-area test.
    /// WorldPositionOffset isn't set here, so the shared shader keeps whatever value
    /// DrawGrassFields last gave it.
    /// </summary>
    public static void DrawGrassFieldsTopDown()
    {
        if (GrassFields.Count == 0) return;

        _graphics.SetVertexBuffer(_aabbCubeVertexBuffer);
        _graphics.Indices = _aabbCubeIndexBuffer;

        var shader = _grassFieldShader;
        shader.CurrentTechnique = shader.Techniques["GrassFieldTopDownPos"];
        shader.Parameters["CameraProjection"].SetValue(_cameraProjection);
        // Seconds since the zero DateTime are reduced modulo 8388608 before the float cast.
        // Without this the value would be very large, and float spacing widens as magnitude grows.
        // The shader's time therefore wraps back to zero every 8388608 seconds.
        shader.Parameters["Time"]?.SetValue(
            (float)((GameState.Time - default(DateTime)).TotalSeconds % 8388608));

        foreach (var grassField in GrassFields)
        {
            // The box placement and field parameters match DrawGrassFields, but no albedo texture
            // or wind values are set.
            var m = Matrix.CreateScale(grassField.FieldArea.Width, grassField.FieldHeight,
                grassField.FieldArea.Height);
            m.Translation = grassField.FieldArea.Location.ToVector3Xz();
            shader.Parameters["World"].SetValue(m);

            shader.Parameters["Field"].SetValue(new Vector4(grassField.FieldArea.X, 
                grassField.FieldArea.Y, grassField.FieldArea.Width, grassField.FieldArea.Height));
            shader.Parameters["FieldHeight"].SetValue(grassField.FieldHeight);

            shader.Parameters["HeightMap"]?.SetValue(grassField.Texture);
            shader.Parameters["HeightMapInvTextureSize"]?.SetValue(new Vector2(
                1f / grassField.Texture.Width, 1f / grassField.Texture.Height));
            foreach (var pass in shader.CurrentTechnique.Passes)
            {
                pass.Apply();
                _graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, 12);
            }
        }
    }

    /// <summary>
    /// Does nothing unless DebugMode is on. It shows the selected debug texture through the
    /// channel-inspect shader, optionally over a white backdrop, then writes that texture's name
    /// near the bottom left.
    /// </summary>
    public static void DebugDraw()
    {
        if (!DebugMode) return;
        
        // The selected index is wrapped into the list's range and stored back. DebugTextureNames
        // is read with the same index, so the two lists must stay in step.
        _currentTexture = _currentTexture.Mod(DebugTextures.Count);
        var tex = DebugTextures[_currentTexture % DebugTextures.Count];
        // A null entry ends the call before any batch is begun.
        if (tex == null) return;
        try
        {
            _inspectShader.Parameters["ChannelR"]?.SetValue(InspectChannelR);
            _inspectShader.Parameters["ChannelG"]?.SetValue(InspectChannelG);
            _inspectShader.Parameters["ChannelB"]?.SetValue(InspectChannelB);
            _inspectShader.Parameters["ChannelA"]?.SetValue(InspectChannelA);

            // Immediate mode draws each call as it is issued, with _inspectShader and the channel
            // selections above applied.
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied,
                SamplerState.LinearWrap, DepthStencilState.None, RasterizerState.CullNone, _inspectShader);

            if (_whiteBackground)
            {
                // The white rectangle covers the whole viewport, giving a fixed backdrop behind
                // transparent texels.
                PrimitiveRenderer.DrawRect(_spriteBatch,
                    Vector2.Zero, _graphics.Viewport.Width, _graphics.Viewport.Height, Color.White);
            }

            if (_showDebugTexture)
            {
                _spriteBatch.Draw(tex, Vector2.Zero, Color.White);
            }

            _spriteBatch.End();

            // The second batch has no custom effect, so the name text isn't filtered through the
            // channel shader. The text sits 10 pixels from the left edge and 50 above the bottom.
            _spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, SamplerState.LinearWrap,
                DepthStencilState.None, RasterizerState.CullNone);
            FontManager.Arial.RenderFont.DrawText(_spriteBatch, DebugTextureNames[_currentTexture],
                new Vector2(10, _graphics.Viewport.Height - 50), Color.Blue);
            _spriteBatch.End();
        }
        catch
        {
            // Ending the batch on failure keeps it from staying begun, since MonoGame throws when
            // Begin is called on a batch that is already begun.
            _spriteBatch.End();
        }
    }
}
