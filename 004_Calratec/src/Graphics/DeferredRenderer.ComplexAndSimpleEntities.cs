/*
 * Binds per-entity shader parameters and draws one entity, either as a mesh or as a flat textured
 * plane. The complex overloads first build a world matrix. It comes from the entity's mesh
 * transform, from a sprite spin about its centre, or from a yaw toward a look-at point, with
 * position offsets added. They then set the normal matrix, albedo texture and texture frame, apply
 * only the first pass and draw the mesh. The simple path binds a plain or flipped plane vertex
 * buffer and draws through every pass of the current technique. The static scratch matrices
 * _normalWorld and _rotation are overwritten on each call that uses them.
 */
using System;
using Calratec.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Entity;
using Shared.Entity.Components;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    #region Complex

    //  DrawComplex + Offset
    private static void DrawComplexEntity(Effect effect, EntityWrapper entity, IndexedMesh entityMesh, Vector3 offset, bool usePositionBasedUv)
    {
        // The lookup can yield null when the effect has no such parameter, hence the ?. uses
        // below; only World is set without that guard.
        EffectParameter? normalMatrix = effect.Parameters["NormalMatrix"];
        Matrix worldMatrix;
        switch (entity.Mask.HasFlags(Component.Mesh))
        {
            case true:
                worldMatrix = entity.MeshTransformMatrix;
                // An all-zero matrix counts as "no transform" and becomes identity, since
                // inverting a zero matrix for the normal matrix would be meaningless.
                if (worldMatrix == default)
                {
                    worldMatrix = Matrix.Identity;
                    normalMatrix?.SetValue(Matrix.Identity);
                }
                else if (normalMatrix != null)
                {
                    // Normals use the inverse-transpose of the world matrix, so they stay
                    // perpendicular to surfaces under non-uniform scale.
                    Matrix.Invert(ref worldMatrix, out _normalWorld);
                    Matrix.Transpose(ref _normalWorld, out _normalWorld);
                    normalMatrix.SetValue(_normalWorld);
                }
                break;
            // Without a mesh, the sprite plane can still spin about its own centre when its
            // General entry asks for it.
            case false when entity.System.General[entity.Eid].RotateSprite:
            {
                Vector3 spriteCenter = new(entity.SpriteSheet.SpriteWidth * 0.5f, entity.SpriteSheet.SpriteHeight * 0.5f, 0);
                Matrix.CreateTranslation(ref spriteCenter, out Matrix translate);
                Matrix invTranslate = translate;
                invTranslate.Translation = -translate.Translation;
                Matrix.CreateRotationZ(-entity.Direction.DirectionToAngle(), out Matrix rot);
                // Row-vector order: shift the centre to the origin, rotate about Z by the negated
                // direction angle, shift back. For a 32×16 sprite the pivot is (16, 8, 0).
                worldMatrix = invTranslate * rot * translate;
                // This matrix holds only a rotation and translation. Its upper 3×3 is orthonormal,
                // so the rotation serves as its own inverse-transpose.
                normalMatrix?.SetValue(worldMatrix);
                break;
            }
            default:
                worldMatrix = Matrix.Identity;
                normalMatrix?.SetValue(Matrix.Identity);
                break;
        }

        Vector3 pos = entity.Position.ToXzy();
        pos += offset;
        pos += entity.MeshOffset;
        // The depth offset pushes along both Y and Z. A DepthOffset of 0.5 adds (0, 0.5, 0.5).
        pos += new Vector3(0, entity.DepthOffset, entity.DepthOffset);
        Matrix meshStandMat = worldMatrix;
        // Added rather than assigned, so the pivot translation left by the sprite-rotation matrix
        // is kept.
        meshStandMat.Translation += pos;

        effect.Parameters["World"].SetValue(meshStandMat);
        effect.Parameters["AlbedoTexture"]?.SetValue(entity.SpriteSheet.Texture);
        // Z and W of the frame vector are replaced next. They carry the inverse texture size when
        // UVs come from position, else 1. For a 256×128 texture that gives (1/256, 1/128).
        Vector4 textureFrame = entity.SpriteSheet.GetVectorFrame(entity.System.General[entity.Eid].GetRotatedFrame());
        Vector2 invTexSize = new(1f / entity.SpriteSheet.Texture.Width, 1f / entity.SpriteSheet.Texture.Height);
        textureFrame.Z = usePositionBasedUv ? invTexSize.X : 1;
        textureFrame.W = usePositionBasedUv ? invTexSize.Y : 1;
        effect.Parameters["TextureTransform"]?.SetValue(textureFrame);
        effect.Parameters["InvTextureSize"]?.SetValue(invTexSize);
        // Only the first pass is applied here, unlike DrawSimpleEntity.
        effect.CurrentTechnique.Passes[0].Apply();
        entityMesh.Draw(_graphics);
    }

    //  DrawComplex + lookAtPos
    private static void DrawComplexEntity(Effect effect, EntityWrapper entity, IndexedMesh entityMesh, Vector3 lookAtPos, Vector3 offset, bool usePositionBasedUv)
    {
        EffectParameter? normalMatrix = effect.Parameters["NormalMatrix"];
        Matrix worldMatrix;
        // No sprite-rotation case here; the yaw below supplies the orientation.
        switch (entity.Mask.HasFlags(Component.Mesh))
        {
            case true:
                worldMatrix = entity.MeshTransformMatrix;
                if (worldMatrix == default)
                {
                    worldMatrix = Matrix.Identity;
                    normalMatrix?.SetValue(Matrix.Identity);
                }
                else if (normalMatrix != null)
                {
                    Matrix.Invert(ref worldMatrix, out _normalWorld);
                    Matrix.Transpose(ref _normalWorld, out _normalWorld);
                    normalMatrix.SetValue(_normalWorld);
                }
                break;
            default:
                worldMatrix = Matrix.Identity;
                normalMatrix?.SetValue(Matrix.Identity);
                break;
        }

        Matrix meshStandMat = worldMatrix;
        Vector3 pos = entity.Position.ToXzy();
        pos += offset;
        pos += entity.MeshOffset;
        // Assigned, not added, and unlike the offset overload no depth offset is applied.
        meshStandMat.Translation = pos;

        Matrix meshStandMatTranslated = Matrix.CreateTranslation(meshStandMat.Translation);
        Vector3 dirToLup = lookAtPos - entity.Position.ToXzy();
        // The yaw is π/2 − atan2(dz, dx). A target along +X gives π/2, a target along +Z gives 0.
        Matrix.CreateRotationY(MathF.PI / 2 - (float)Math.Atan2(dirToLup.Z, dirToLup.X), out _rotation);
        Vector3 entityMeshOffsetPos = -entity.MeshOffset;
        Vector3.Transform(ref entityMeshOffsetPos, ref _rotation, out Vector3 rotatedOffsetPos);
        // This equals R(−m) + m for mesh offset m. Subtracting it from the translation gives
        // position + offset + R(m), so the mesh offset swings round with the yaw. For m = (1,0,0)
        // and yaw π/2, R(m) is (0,0,−1).
        rotatedOffsetPos -= entityMeshOffsetPos;
        // The mesh transform first, then rotation, then translation (row-vector order), so the
        // transformed mesh spins in place before being moved to pos.
        Matrix.Multiply(ref _rotation, ref meshStandMatTranslated, out meshStandMat);
        meshStandMat.Translation -= rotatedOffsetPos;
        Matrix.Multiply(ref worldMatrix, ref meshStandMat, out meshStandMat);

        effect.Parameters["World"].SetValue(meshStandMat);
        effect.Parameters["AlbedoTexture"]?.SetValue(entity.SpriteSheet.Texture);
        var textureFrame = entity. SpriteSheet.GetVectorFrame(entity.System.General[entity.Eid].GetRotatedFrame());
        Vector2 invTexSize = new(1f / entity.SpriteSheet.Texture.Width, 1f / entity.SpriteSheet.Texture.Height);
        textureFrame.Z = usePositionBasedUv ? invTexSize.X : 1;
        textureFrame.W = usePositionBasedUv ? invTexSize.Y : 1;
        effect.Parameters["TextureTransform"]?.SetValue(textureFrame);
        effect.Parameters["InvTextureSize"]?.SetValue(invTexSize);
        effect.CurrentTechnique.Passes[0].Apply();
        entityMesh.Draw(_graphics);
    }

    /// <summary>
    /// Overload for callers with raw values instead of an entity: identity orientation, so normals
    /// need no transform.
    /// </summary>
    private static void DrawComplexEntity(Effect effect, Vector3 position, Vector3 meshOffset, Texture2D texture, Rectangle frame, EntityMesh entityMesh, float depthOffset, bool usePositionBasedUv)
    {
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        Matrix meshStandMat = Matrix.Identity;
        Vector3 pos = position.ToXzy();
        pos += meshOffset;
        // Same depth push along Y and Z as the entity overload.
        pos += new Vector3(0, depthOffset, depthOffset);
        meshStandMat.Translation += pos;

        effect.Parameters["World"].SetValue(meshStandMat);
        effect.Parameters["AlbedoTexture"]?.SetValue(texture);
        Vector4 textureFrame = texture.GetVectorFrame(frame);
        Vector2 invTexSize = new(1f / texture.Width, 1f / texture.Height);
        textureFrame.Z = usePositionBasedUv ? invTexSize.X : 1;
        textureFrame.W = usePositionBasedUv ? invTexSize.Y : 1;
        effect.Parameters["TextureTransform"]?.SetValue(textureFrame);
        effect.Parameters["InvTextureSize"]?.SetValue(invTexSize);
        effect.CurrentTechnique.Passes[0].Apply();
        entityMesh.Draw(_graphics);
    }

    /// <summary>
    /// The caller supplies the full world matrix, so no offsets or rotations are added here.
    /// </summary>
    private static void DrawComplexEntity(Effect effect, Texture2D texture, Rectangle frame, EntityMesh entityMesh, Matrix worldMatrix, bool usePositionBasedUv)
    {
        EffectParameter? normalMatrix = effect.Parameters["NormalMatrix"];
        // Translation is cleared before inverting because it does not affect normals; `with` works
        // on a copy, so worldMatrix itself keeps its translation for World.
        normalMatrix?.SetValueTranspose(Matrix.Invert(worldMatrix with { Translation = Vector3.Zero }));
        effect.Parameters["World"].SetValue(worldMatrix);
        effect.Parameters["AlbedoTexture"]?.SetValue(texture);
        Vector4 textureFrame = texture.GetVectorFrame(frame);
        Vector2 invTexSize = new(1f / texture.Width, 1f / texture.Height);
        textureFrame.Z = usePositionBasedUv ? invTexSize.X : 1;
        textureFrame.W = usePositionBasedUv ? invTexSize.Y : 1;
        effect.Parameters["TextureTransform"]?.SetValue(textureFrame);
        effect.Parameters["InvTextureSize"]?.SetValue(invTexSize);
        effect.CurrentTechnique.Passes[0].Apply();
        entityMesh.Draw(_graphics);
    }

    /// <summary>
    /// Same look-at yaw and rotated mesh offset as the entity overload, but with no mesh transform,
    /// so the final multiply is not needed.
    /// </summary>
    private static void DrawComplexEntity(Effect effect, Vector3 position, Vector3 meshOffset, Texture2D texture, Rectangle frame, EntityMesh entityMesh, Vector3 lookAtPos, bool usePositionBasedUv)
    {
        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
        Matrix meshStandMat = Matrix.Identity;
        Vector3 pos = position.ToXzy();
        pos += meshOffset;
        meshStandMat.Translation = pos;

        Matrix meshStandMatTranslated = Matrix.CreateTranslation(meshStandMat.Translation);
        Vector3 dirToLup = lookAtPos - position.ToXzy();
        Matrix.CreateRotationY(MathF.PI / 2 - (float)Math.Atan2(dirToLup.Z, dirToLup.X), out _rotation);
        Vector3 EntityMeshOffsetPos = -meshOffset;
        Vector3.Transform(ref EntityMeshOffsetPos, ref _rotation, out Vector3 rotatedOffsetPos);
        rotatedOffsetPos -= EntityMeshOffsetPos;
        Matrix.Multiply(ref _rotation, ref meshStandMatTranslated, out meshStandMat);
        meshStandMat.Translation -= rotatedOffsetPos;

        effect.Parameters["World"].SetValue(meshStandMat);
        effect.Parameters["AlbedoTexture"]?.SetValue(texture);
        Vector4 textureFrame = texture.GetVectorFrame(frame);
        Vector2 invTexSize = new(1f / texture.Width, 1f / texture.Height);
        textureFrame.Z = usePositionBasedUv ? invTexSize.X : 1;
        textureFrame.W = usePositionBasedUv ? invTexSize.Y : 1;
        effect.Parameters["TextureTransform"]?.SetValue(textureFrame);
        effect.Parameters["InvTextureSize"]?.SetValue(invTexSize);
        effect.CurrentTechnique.Passes[0].Apply();
        entityMesh.Draw(_graphics);
    }
    #endregion

    #region Simple

    // Simple entity
    public static void DrawSimpleEntity(Effect effect, Texture2D texture, Rectangle frame, bool flip, in Matrix world)
    {
        // Flipping picks a separate prebuilt plane buffer rather than changing the texture frame.
        if (flip) _graphics.SetVertexBuffer(_entityPlaneFlipVBuffer);
        else _graphics.SetVertexBuffer(_entityPlaneVBuffer);
        effect.Parameters["World"].SetValue(world);
        effect.Parameters["AlbedoTexture"]?.SetValue(texture);
        // The frame vector goes in as GetVectorFrame returns it, without the Z/W overwrite done by
        // the complex path.
        effect.Parameters["TextureTransform"]?.SetValue(texture.GetVectorFrame(frame));
        effect.Parameters["InvTextureSize"]?.SetValue(new Vector2(1f / texture.Width, 1f / texture.Height));
        // Each pass of the current technique is applied and draws the plane once.
        foreach (EffectPass pass in effect.CurrentTechnique.Passes)
        {
            pass.Apply();
            // Four triangles from vertex 0 of a triangle list consume twelve vertices of the bound
            // buffer.
            _graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 4);
        }
    }

    #endregion
}
