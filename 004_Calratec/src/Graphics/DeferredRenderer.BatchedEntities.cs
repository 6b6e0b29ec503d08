/*
 * Collects every visible, on-screen entity and immediate sprite into EntitiesBatchRenderer and
 * submits them as one batch through the given effect. DrawEntitiesBatched resets the batcher and
 * walks the entity sources that WorldHandler.Mode selects. Each entity is filtered and its
 * material values are copied into one shared TriangleMeshBatchData. An entity without a mesh goes
 * to DrawSimpleEntityBatched, and one with a mesh goes to a DrawComplexEntityBatched overload that
 * builds its world and normal matrices and calls PushMesh. ImmediateSprites are handled the same
 * way after all entities, and SubmitBatch runs last, so every push must fall between Reset and
 * that call.
 */
using System;
using System.Runtime.CompilerServices;
using Calratec.Database.Doodad;
using Calratec.Graphics.Batcher;
using Calratec.PlayerMode;
using Calratec.PlayerMode.Construction;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Data;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Models.Construction;

namespace Calratec.Graphics;

/// <summary>
/// Class that handles rendering deferred stuff
/// </summary>
public static partial class DeferredRenderer
{
    /// <summary>
    ///     Draw a bunch of entities
    /// </summary>
    public static void DrawEntitiesBatched(Effect effect, bool forSunLight, bool quadsOnly)
    {
        // Copied once so that every screen-space cull in the method tests against the same
        // rectangle.
        RectangleF screenArea = ScreenArea;
        
        // Clears what the batcher holds before anything is pushed for this call; the matching
        // SubmitBatch is the method's final step.
        EntitiesBatchRenderer.Reset();

        // A single instance is reused for every push, so a field that a given path does not assign
        // keeps the value left by the previous entity or sprite.
        var batchData = new TriangleMeshBatchData();
        // Set only here, so every entity and sprite in this call is pushed with zero emissiveness.
        batchData.Emissiveness = 0f;
        
        // The null-conditional leaves effects that have no FloorNoise parameter untouched instead
        // of throwing.
        effect.Parameters["FloorNoise"]?.SetValue(false);

        // Old mode draws only the active interior worlds. Every other mode, Exterior included,
        // takes the else branch and draws the game state's entity system, and Exterior then also
        // draws the exterior worlds further down.
        if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            foreach (WorldData world in OldInteriorWorldHandler.ActiveWorlds)
            {
                // The world's 2D position becomes an X/Z offset at height 0, so a world at (10,
                // 20) shifts its entities by (10, 0, 20).
                Vector3 worldPosition = new Vector3(world.Position.X, 0, world.Position.Y);
                
                foreach (EntityWrapper entityWrapper in world.World.EntitySystem.GetEntityWrappersPreUpdate())
                {
                    // Invisible entities, entities not flagged for 3D, those with UsesSpac, and
                    // the one whose Eid matches SkipEntityId are all dropped before any work is
                    // done.
                    if (!entityWrapper.Visible) continue;
                    if (!entityWrapper.Render3D) continue;
                    if (entityWrapper.UsesSpac) continue;
                    if (entityWrapper.Eid == SkipEntityId) continue;
                    // During the shadow pass, entities marked HasNoShadow are left out so they
                    // cast nothing.
                    if (DrawingShadows)
                    {
                       if (entityWrapper.HasNoShadow) continue;
                    }

                    SpriteSheet sheet = entityWrapper.SpriteSheet;

                    // Everything below reads the sprite sheet, so an entity without one cannot be
                    // drawn.
                    if (sheet == null) continue;
                    
                    // The cull box is built from the sprite sheet's frame size around the entity's
                    // screen position, not from mesh bounds, even for entities that draw a mesh.
                    var rect = new RectangleF(entityWrapper.Position.ToScreenSpace(), Vector2.Zero);
                    rect.HalfInflate(sheet.SpriteWidth, sheet.SpriteHeight);

                    if (!screenArea.Intersects(rect)) continue;
                
                    batchData.TintColor = entityWrapper.Color.ToVector4();
                    batchData.FlashColor = entityWrapper.FlashColor;
                    // Highlight is scaled by 1/255, so 255 becomes 1 and 51 becomes 0.2.
                    batchData.Highlight = entityWrapper.Highlight / 255f;
                    // A sheet whose normal map is the named basic map counts as having none, so
                    // the shader is told to skip normal mapping and NormalTex is cleared; the
                    // match is made on the texture's Name.
                    if (sheet.NormalMap.Name != "media/rendering/basic_normal_map")
                    {
                        batchData.UseNormalMap = true;
                        batchData.NormalTex = sheet.NormalMap;
                    }
                    else
                    {
                        batchData.UseNormalMap = false;
                        batchData.NormalTex = null;
                    }

                    batchData.MetalTex = sheet.MetalMap;

                    // Entities without a mesh are drawn as a flat sprite quad, with the frame
                    // chosen by GetRotatedFrame on the entity's General component.
                    if (entityWrapper.EntityMesh == null)
                    {
                        // The matrix is built relative to the world, so the world's offset is
                        // added to its translation afterwards.
                        GenerateOldSimpleEntityMatrix(entityWrapper.Position, sheet, entityWrapper.MeshOffset, entityWrapper.DepthOffset, out Matrix worldMatrix);
                        worldMatrix.Translation += worldPosition;
                        batchData.NormalMatrix = Matrix.Identity;
                        DrawSimpleEntityBatched(effect, sheet.Texture, sheet.GetFrame(entityWrapper.System.General[entityWrapper.Eid].GetRotatedFrame()), false, worldMatrix, batchData);
                    }
                    else if (quadsOnly && entityWrapper.EntityMesh.Faces.Count > 2)
                    {
                        continue;
                    }
                    else
                    {
                        // For a mesh entity the world offset goes in as the offset argument, and
                        // that overload adds it to the translation itself.
                        DrawComplexEntityBatched(effect, entityWrapper, entityWrapper.EntityMesh, worldPosition, entityWrapper.UsePositionBasedUvs, batchData);
                    }
                }
            }
        }
        else
        {
            // Entities in the game state's own system get no world offset: the matrix is not
            // shifted, and the mesh path passes Vector3.Zero.
            foreach (EntityWrapper entityWrapper in GameModels.GameState.EntitySystem.GetEntityWrappers())
            {
                if (!entityWrapper.Visible) continue;
                if (!entityWrapper.Render3D) continue;
                if (entityWrapper.UsesSpac) continue;
                if (entityWrapper.Eid == SkipEntityId) continue;
                if (DrawingShadows)
                {
                    if (entityWrapper.HasNoShadow) continue;
                }

                SpriteSheet sheet = entityWrapper.SpriteSheet;

                if (sheet == null) continue;
                
                var rect = new RectangleF(entityWrapper.Position.ToScreenSpace(), Vector2.Zero);
                rect.HalfInflate(sheet.SpriteWidth, sheet.SpriteHeight);

                if (!screenArea.Intersects(rect)) continue;
                
                batchData.TintColor = entityWrapper.Color.ToVector4();
                batchData.FlashColor = entityWrapper.FlashColor;
                batchData.Highlight = entityWrapper.Highlight / 255f;
                if (sheet.NormalMap.Name != "media/rendering/basic_normal_map")
                {
                    batchData.UseNormalMap = true;
                    batchData.NormalTex = sheet.NormalMap;
                }
                else
                {
                    batchData.UseNormalMap = false;
                    batchData.NormalTex = null;
                }

                batchData.MetalTex = sheet.MetalMap;

                if (entityWrapper.EntityMesh == null)
                {
                    GenerateOldSimpleEntityMatrix(entityWrapper.Position, sheet, entityWrapper.MeshOffset, entityWrapper.DepthOffset, out Matrix worldMatrix);
                    batchData.NormalMatrix = Matrix.Identity;
                    DrawSimpleEntityBatched(effect, sheet.Texture, sheet.GetFrame(entityWrapper.System.General[entityWrapper.Eid].GetRotatedFrame()), false, worldMatrix, batchData);
                }
                else if (quadsOnly && entityWrapper.EntityMesh.Faces.Count > 2)
                {
                    continue;
                }
                else
                {
                    DrawComplexEntityBatched(effect, entityWrapper, entityWrapper.EntityMesh, Vector3.Zero, entityWrapper.UsePositionBasedUvs, batchData);
                }
            }
            // Clears the last entity's highlight. Every later path assigns Highlight again before
            // pushing.
            batchData.Highlight = 0f;
        }

        // Runs after the game state entities above, so in Exterior mode both sets end up in one
        // batch.
        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior)
        {
            if (ExteriorWorldHandler.World != null)
            {
                // Use the shadow area if we are drawing shadows
                Rectangle tileArea = forSunLight ? TileShadowScreenArea : TileScreenArea;

                // The tile rectangle is multiplied by TileSize to get world units for the spatial
                // query. The shadow pass uses the larger shadow tile area, so casters just off
                // screen can still throw shadows onto it.
                RectangleF worldArea = tileArea.ToRectangleF() * SharedGlobals.TileSize;
                
                // The tree query returns candidate worlds, and each one's TileBounds is tested
                // again against the tile area before its entities are walked.
                foreach (ExteriorWorld exteriorWorld in ExteriorWorldHandler.ExteriorWorldsTree.QueryFast(worldArea))
                {
                    if (!tileArea.Intersects(exteriorWorld.TileBounds)) continue;

                    // The top-left corner of the world's bounds becomes an X/Z offset that every
                    // entity in that world is shifted by.
                    Vector3 worldPosition = exteriorWorld.Bounds.TopLeft.ToVector3Xz();

                    // Unlike the earlier loops, this one has no UsesSpac check and no per-entity
                    // screen cull; only the world-level tile-area test limits what is drawn.
                    foreach (EntityWrapper entityWrapper in exteriorWorld.WorldData.EntitySystem.GetEntityWrappersPreUpdate())
                    {
                        if (!entityWrapper.Visible) continue;
                        if (!entityWrapper.Render3D) continue;
                        if (entityWrapper.Eid == SkipEntityId) continue;
                        if (DrawingShadows)
                        {
                            if (entityWrapper.HasNoShadow) continue;
                        }

                        SpriteSheet sheet = entityWrapper.SpriteSheet;

                        // Entities whose mask carries Component.RandomOct are also skipped in this
                        // loop.
                        if (sheet == null || entityWrapper.Mask.HasFlags(Component.RandomOct)) continue;

                        batchData.TintColor = entityWrapper.Color.ToVector4();
                        batchData.FlashColor = entityWrapper.FlashColor;
                        batchData.Highlight = entityWrapper.Highlight / 255f;
                        if (sheet.NormalMap.Name != "media/rendering/basic_normal_map")
                        {
                            batchData.UseNormalMap = true;
                            batchData.NormalTex = sheet.NormalMap;
                        }
                        else
                        {
                            batchData.UseNormalMap = false;
                            batchData.NormalTex = null;
                        }

                        batchData.MetalTex = sheet.MetalMap;
                        

                        if (entityWrapper.EntityMesh == null)
                        {
                            GenerateOldSimpleEntityMatrix(entityWrapper.Position, sheet, entityWrapper.MeshOffset, entityWrapper.DepthOffset, out Matrix worldMatrix);
                            worldMatrix.Translation += worldPosition;
                            batchData.NormalMatrix = Matrix.Identity;
                            DrawSimpleEntityBatched(effect, sheet.Texture, sheet.GetFrame(entityWrapper.System.General[entityWrapper.Eid].GetRotatedFrame()), false, worldMatrix, batchData);
                        }
                        else if (quadsOnly && entityWrapper.EntityMesh.Faces.Count > 2)
                        {
                            continue;
                        }
                        else
                        {
                            DrawComplexEntityBatched(effect, entityWrapper, entityWrapper.EntityMesh, worldPosition, entityWrapper.UsePositionBasedUvs, batchData);
                        }
                    }
                    
                    // A second pass over the world's ComplexEntities system handles entities the
                    // same way, except that there is no RandomOct check.
                    foreach (EntityWrapper entityWrapper in exteriorWorld.ComplexEntities.GetEntityWrappersPreUpdate())
                    {
                        if (!entityWrapper.Visible) continue;
                        if (!entityWrapper.Render3D) continue;
                        if (entityWrapper.Eid == SkipEntityId) continue;
                        if (DrawingShadows)
                        {
                            if (entityWrapper.HasNoShadow) continue;
                        }

                        SpriteSheet sheet = entityWrapper.SpriteSheet;

                        if (sheet == null) continue;

                        batchData.TintColor = entityWrapper.Color.ToVector4();
                        batchData.FlashColor = entityWrapper.FlashColor;
                        batchData.Highlight = entityWrapper.Highlight / 255f;
                        if (sheet.NormalMap.Name != "media/rendering/basic_normal_map")
                        {
                            batchData.UseNormalMap = true;
                            batchData.NormalTex = sheet.NormalMap;
                        }
                        else
                        {
                            batchData.UseNormalMap = false;
                            batchData.NormalTex = null;
                        }

                        batchData.MetalTex = sheet.MetalMap;

                        if (entityWrapper.EntityMesh == null)
                        {
                            GenerateOldSimpleEntityMatrix(entityWrapper.Position, sheet, entityWrapper.MeshOffset, entityWrapper.DepthOffset, out Matrix worldMatrix);
                            worldMatrix.Translation += worldPosition;
                            batchData.NormalMatrix = Matrix.Identity;
                            DrawSimpleEntityBatched(effect, sheet.Texture, sheet.GetFrame(entityWrapper.System.General[entityWrapper.Eid].GetRotatedFrame()), false, worldMatrix, batchData);
                        }
                        else if (quadsOnly && entityWrapper.EntityMesh.Faces.Count > 2)
                        {
                            continue;
                        }
                        else
                        {
                            DrawComplexEntityBatched(effect, entityWrapper, entityWrapper.EntityMesh, worldPosition, entityWrapper.UsePositionBasedUvs, batchData);
                        }
                    }
                    
                }
                
                // A construction preview is drawn only while the big mode manager is in its
                // Construction sub-mode.
                if (Globals.Game.ModeManager is BigModeManager { SubMode: SubMode.Construction }) {
                    // If we are constructing

                    PlacingConstruction? placingConstruction = ConstructionModeManager.Instance.ConstructingHandler.PlacingConstruction;
                    // The preview needs something being placed and a top-left tile with X and Y
                    // both above zero, so a placement at column 0 or row 0 draws nothing.
                    if (placingConstruction != null && ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile.X > 0 && ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile.Y > 0)
                    {
                        // Check if we are constructing a building rather than an entity
                        if (placingConstruction.PlacingConstructionData.ConstructionType == ConstructionType.Building)
                        {
                            // Both lookups return null for unknown ids, and either null ends the
                            // preview quietly.
                            ConstructionModel? model = ConstructionDataBase.GetConstructionOrNull(placingConstruction.ConstructionId);

                            if (model != null)
                            {
                                var building = BuildingDataBase.GetBuildingOrNull(model.SpawnedId);
                        
                                // Draw the building internals

                                if (building != null)
                                {
                                    // The building's exterior map data is loaded again on every
                                    // call that reaches this point.
                                    var exteriorWorldData = ExteriorWorldData.LoadExteriorWorldData(building.ExteriorMap);
                                    // Converts the placement tile to world units so that the
                                    // doodads of the building's map are positioned relative to the
                                    // tile under the cursor.
                                    var worldPosition = (ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile.ToVector3Xz() * SharedGlobals.TileSize);

                                    foreach (WorldDoodad doodad in exteriorWorldData.SharedWorld.Doodads)
                                    {
                                        // Only doodads whose base Guid has an entity system
                                        // registered in DoodadDatabaseManager are drawn; the rest
                                        // are skipped.
                                        if (DoodadDatabaseManager.EntitySystems.TryGetValue(doodad.Base.Guid, out EntitySystem system))
                                        {
                                            // Entity 0 of the doodad's registered system serves as
                                            // the template, so its wrapper is shared by every
                                            // doodad with the same base.
                                            EntityWrapper entityWrapper = system.General[0].Wrapper;

                                            // The position is written into the shared wrapper
                                            // before the visibility checks and is left there after
                                            // drawing, so it holds the last doodad's position.
                                            entityWrapper.Position = doodad.Position.ToXzy();
                                            
                                            if (!entityWrapper.Visible) continue;
                                            if (!entityWrapper.Render3D) continue;
                                            if (entityWrapper.Eid == SkipEntityId) continue;
                                            if (DrawingShadows)
                                            {
                                                if (entityWrapper.HasNoShadow) continue;
                                            }

                                            SpriteSheet sheet = entityWrapper.SpriteSheet;

                                            // Entities whose mask matches Component.Position |
                                            // Component.RandomOct under HasFlags are skipped here.
                                            if (sheet == null || entityWrapper.Mask.HasFlags(Component.Position | Component.RandomOct)) continue;

                                            batchData.TintColor = entityWrapper.Color.ToVector4();
                                            batchData.FlashColor = entityWrapper.FlashColor;
                                            batchData.Highlight = entityWrapper.Highlight / 255f;
                                            if (sheet.NormalMap.Name != "media/rendering/basic_normal_map")
                                            {
                                                batchData.UseNormalMap = true;
                                                batchData.NormalTex = sheet.NormalMap;
                                            }
                                            else
                                            {
                                                batchData.UseNormalMap = false;
                                                batchData.NormalTex = null;
                                            }

                                            batchData.MetalTex = sheet.MetalMap;

                                            if (entityWrapper.EntityMesh == null)
                                            {
                                                GenerateOldSimpleEntityMatrix(entityWrapper.Position, sheet, entityWrapper.MeshOffset, entityWrapper.DepthOffset, out Matrix worldMatrix);
                                                worldMatrix.Translation += worldPosition;
                                                batchData.NormalMatrix = Matrix.Identity;
                                                DrawSimpleEntityBatched(effect, sheet.Texture, sheet.GetFrame(entityWrapper.System.General[entityWrapper.Eid].GetRotatedFrame()), false, worldMatrix, batchData);
                                            }
                                            else if (quadsOnly && entityWrapper.EntityMesh.Faces.Count > 2)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                DrawComplexEntityBatched(effect, entityWrapper, entityWrapper.EntityMesh, worldPosition, entityWrapper.UsePositionBasedUvs, batchData);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        // Resets the tint once before the sprites; each sprite then assigns its own tint further
        // down.
        if (ImmediateSprites.Count > 0)
        {
            batchData.TintColor = Vector4.One;
        }

        // Immediate sprites come after all entities, so they share the same batch and the same
        // SubmitBatch call.
        foreach (ImmediateSprite sprite in ImmediateSprites)
        {
            ImmediateSprite currentSprite = sprite;
            // A sprite is drawn in only one kind of pass when flagged: NoShadows keeps it out of
            // the shadow pass, and OnlyShadows keeps it out of every other pass.
            if (DrawingShadows)
            {
                if (currentSprite.NoShadows) continue;
            }
            else
            {
                if (currentSprite.OnlyShadows) continue;
            }

            // With no matrix, the box is built from the frame size and then moved toward smaller Y
            // by half the frame height; a 32-pixel-tall frame moves it by 16.
            if (!currentSprite.HasMatrix)
            {
                var rect = new RectangleF(currentSprite.Position.ToScreenSpace(), Vector2.Zero);
                rect.HalfInflate(currentSprite.Frame.Width, currentSprite.Frame.Height);
                rect.Y -= currentSprite.Frame.Height / 2f;
                if (!screenArea.Intersects(rect)) continue;
            }
            else
            {
                // With a matrix, the four corners of the unit quad (x from -0.5 to 0.5, y from 0
                // to 1, z 0) are transformed, and the screen box is built from their projections.
                Matrix matrix = currentSprite.Matrix;
                var corn1 = new Vector3(-0.5f, 1, 0);
                Vector3.Transform(ref corn1, ref matrix, out Vector3 trans1);
                var corn2 = new Vector3(0.5f, 0, 0);
                Vector3.Transform(ref corn2, ref matrix, out Vector3 trans2);
                var corn3 = new Vector3(0.5f, 1, 0);
                Vector3.Transform(ref corn3, ref matrix, out Vector3 trans3);
                var corn4 = new Vector3(-0.5f, 0, 0);
                Vector3.Transform(ref corn4, ref matrix, out Vector3 trans4);
                
                var rect = new RectangleF(trans1.ToScreenSpaceXz(), trans2.ToScreenSpaceXz(), trans3.ToScreenSpaceXz(), trans4.ToScreenSpaceXz());
                if (!screenArea.Intersects(rect)) continue;
            }
            
            // Unlike entity highlights, a sprite's Highlight is used without the 1/255 scaling.
            batchData.Highlight = currentSprite.Highlight;
            
            // A missing normal map or the basic one turns normal mapping off. NormalTex is not
            // cleared here, so it may still hold an earlier texture while UseNormalMap is false.
            if (currentSprite.NormalMap != null)
            {
                if (currentSprite.NormalMap.Name != "media/rendering/basic_normal_map")
                {
                    batchData.UseNormalMap = true;
                    batchData.NormalTex = currentSprite.NormalMap;
                }
                else
                {
                    batchData.UseNormalMap = false;
                }
            }
            else
            {
                batchData.UseNormalMap = false;
            }
            
            batchData.MetalTex = currentSprite.MetalMap;
            
            // An all-zero Color is treated as unset, and the sprite gets a white tint instead of
            // being drawn fully black and transparent.
            if (currentSprite.Color != Vector4.Zero) {
                batchData.TintColor = currentSprite.Color;
            } else {
                batchData.TintColor = Vector4.One;
            }
            
            batchData.FlashColor = currentSprite.FlashColor;

            // Sprites without a mesh take the flat-quad path, with the world matrix coming either
            // from the sprite itself or from one of the matrix builders.
            if (!currentSprite.Mesh.HasValue)
            {
                Matrix worldMatrix;
                if (currentSprite.HasMatrix)
                {
                    worldMatrix = currentSprite.Matrix;

                    // The normal matrix is the inverse transpose of the sprite matrix with its
                    // translation removed, so normals stay perpendicular under non-uniform scale;
                    // without CalculateNormalMatrix it is identity.
                    if (currentSprite.CalculateNormalMatrix)
                    {
                        Matrix normalWorld = currentSprite.Matrix;
                        normalWorld.Translation = Vector3.Zero;
                        Matrix.Invert(ref normalWorld,  out Matrix inverse);
                        batchData.NormalMatrix = Matrix.Transpose(inverse);
                    }
                    else
                    {
                        batchData.NormalMatrix = Matrix.Identity;
                    }
                }
                else
                {

                    // Old sprites are placed by the builder that also takes SpriteSheetOffset; the
                    // other builder takes the sprite's Angle instead.
                    if (currentSprite.Old)
                    {
                        GenerateOldSimpleEntityMatrix(currentSprite.Position, currentSprite.Texture, currentSprite.Frame, currentSprite.SpriteSheetOffset, currentSprite.MeshOffset, currentSprite.Depth, out worldMatrix);
                    }
                    else
                    {
                        GenerateSimpleEntityMatrix(currentSprite.Position, currentSprite.Texture, currentSprite.Frame, currentSprite.MeshOffset, currentSprite.Depth, currentSprite.Angle, out worldMatrix);
                    }
                    
                    batchData.NormalMatrix = Matrix.Identity;
                }

                DrawSimpleEntityBatched(effect, currentSprite.Texture, currentSprite.Frame, currentSprite.Flip, worldMatrix, batchData);
            }
            else if (currentSprite.HasMatrix)
            {
                // With quadsOnly set, mesh sprites with more than two faces are skipped, the same
                // rule as for entities.
                if (quadsOnly && currentSprite.Mesh.Value.ReferenceMesh.Faces.Count > 2)
                {
                    continue;
                }

                // A sprite that has its own matrix uses it directly as the world transform.
                DrawComplexEntityBatched(effect, currentSprite.Texture, currentSprite.Frame, currentSprite.Mesh.Value, currentSprite.Matrix, currentSprite.UsePositionBasedUv, batchData);
            }
            else
            {
                if (quadsOnly && currentSprite.Mesh.Value.ReferenceMesh.Faces.Count > 2)
                {
                    continue;
                }

                // Otherwise the mesh is placed from position, mesh offset and depth, with no
                // rotation.
                DrawComplexEntityBatched(effect, currentSprite.Position, currentSprite.MeshOffset, currentSprite.Texture, currentSprite.Frame, currentSprite.Mesh.Value, currentSprite.Depth, currentSprite.UsePositionBasedUv, batchData);
            }
        }
        
        // Submits everything pushed since Reset, using this effect.
        EntitiesBatchRenderer.SubmitBatch(_graphics, effect);
    }
    
    /// <summary>
    /// Pushes an entity's indexed mesh. It picks a local transform and normal matrix first, then
    /// adds the entity position, the caller's offset, MeshOffset and the depth offset to the
    /// translation, and finally sets the frame UV transform.
    /// </summary>
    private static void DrawComplexEntityBatched(Effect effect, EntityWrapper entity, IndexedMesh entityMesh, Vector3 offset, bool usePositionBasedUv, TriangleMeshBatchData batchData)
    {
        Matrix worldMatrix;

        // Entities with a Position component use their MeshTransformMatrix. An all-zero default
        // matrix is treated as unset and becomes identity, which avoids inverting a singular
        // matrix.
        if (entity.Mask.HasFlags(Component.Position))
        {
            worldMatrix = entity.MeshTransformMatrix;

            if (worldMatrix == default)
            {
                worldMatrix = Matrix.Identity;
                batchData.NormalMatrix = Matrix.Identity;
            }
            else
            {
                // The inverse transpose is written into the static _normalWorld and then copied
                // into batchData.
                Matrix.Invert(ref worldMatrix, out _normalWorld);
                Matrix.Transpose(ref _normalWorld, out _normalWorld);
                batchData.NormalMatrix = _normalWorld;
            }
        }
        else if (entity.System.General[entity.Eid].RotateSprite)
        {
            // RotateSprite turns the mesh about the sprite's centre. It moves the centre to the
            // origin, rotates about Z by the negated direction angle, then moves it back; a 32x16
            // sprite pivots on (16, 8, 0). The same matrix is used as the normal matrix.
            var translation = new Vector3(entity.SpriteSheet.SpriteWidth * 0.5f, entity.SpriteSheet.SpriteHeight * 0.5f, 0);
            Matrix.CreateTranslation(ref translation, out Matrix translate);
            Matrix invTranslate = translate;
            invTranslate.Translation = -translate.Translation;
            Matrix.CreateRotationZ(-VectorExtension.DirectionToAngle(entity.Direction), out Matrix rot);
            worldMatrix = invTranslate * rot * translate;
            batchData.NormalMatrix = worldMatrix;
        }
        else
        {
            worldMatrix = Matrix.Identity;
            batchData.NormalMatrix = Matrix.Identity;
        }

        // The entity position is converted with ToXzy before the offsets are added.
        Vector3 actualPosition = entity.Position.ToXzy();
        actualPosition += offset;

        actualPosition += entity.MeshOffset;
        // DepthOffset is added to both Y and Z, so 0.5 shifts the mesh by (0, 0.5, 0.5).
        actualPosition += new Vector3(0, entity.DepthOffset, entity.DepthOffset);

        Matrix finalMatrix = worldMatrix;
        // The offsets are added to any translation already in the local matrix, such as the pivot
        // terms of the rotated-sprite case, instead of replacing it.
        finalMatrix.Translation += actualPosition;
        
        // The frame rectangle gives the UV transform. Its Z and W are replaced by the texel size
        // when UVs are position-based and by 1 otherwise; a 256x128 texture gives Z = 0.00390625
        // and W = 0.0078125.
        var rectangle = entity.SpriteSheet.GetVectorFrame(entity.System.General[entity.Eid].GetRotatedFrame());
        var textelSize = new Vector2(1f / entity.SpriteSheet.Texture.Width, 1f / entity.SpriteSheet.Texture.Height);
        
        rectangle.Z = usePositionBasedUv ? textelSize.X : 1f;
        rectangle.W = usePositionBasedUv ? textelSize.Y : 1f;
    
        batchData.World = finalMatrix;
        batchData.AlbedoTex = entity.SpriteSheet.Texture;
        batchData.Transform = rectangle;
        batchData.mesh = entityMesh;
        // Every push marks the batch dirty.
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, markDirty: true);
    }

    /// <summary>
    /// Variant that yaws the mesh about Y to face lookAtPos. MeshTransformMatrix affects only the
    /// normal matrix here, because the final world matrix is rebuilt from the yaw and the
    /// translation, and no depth offset is applied.
    /// </summary>
    private static void DrawComplexEntityBatched(Effect effect, EntityWrapper entity, IndexedMesh entityMesh, Vector3 lookAtPos, Vector3 offset, bool usePositionBasedUv, TriangleMeshBatchData batchData)
    {
        Matrix worldMatrix;

        if (entity.Mask.HasFlags(Component.Position))
        {
            worldMatrix = entity.MeshTransformMatrix;
            
            if (worldMatrix == default)
            {
                worldMatrix = Matrix.Identity;
                batchData.NormalMatrix = Matrix.Identity;
            }
            else
            {
                Matrix.Invert(ref worldMatrix, out _normalWorld);
                Matrix.Transpose(ref _normalWorld, out _normalWorld);
                batchData.NormalMatrix = _normalWorld;
            }
        }
        else
        {
            worldMatrix = Matrix.Identity;
            batchData.NormalMatrix = Matrix.Identity;
        }
        
        Matrix mat = worldMatrix;
        Vector3 actualPosition = entity.Position.ToXzy();
        actualPosition += offset;
        actualPosition += entity.MeshOffset;
        mat.Translation = actualPosition;

        Matrix trans = Matrix.CreateTranslation(mat.Translation);

        Vector3 diff = lookAtPos - entity.Position.ToXzy();
        // The yaw angle is -(atan2(dz, dx) - π/2). A target straight along +X gives π/2, and one
        // along +Z gives 0. The rotation is stored in the static _rotation.
        Matrix.CreateRotationY((float)-(Math.Atan2(diff.Z, diff.X) - Math.PI / 2f), out _rotation);

        Vector3 negativeMeshOffset = -entity.MeshOffset;

        Vector3.Transform(ref negativeMeshOffset, ref _rotation, out Vector3 rotatedOff);

        // This computes R(-m) + m for mesh offset m. Subtracting it from the translation turns P +
        // offset + m into P + offset + R(m), so the mesh offset swings round with the rotation.
        rotatedOff -= negativeMeshOffset;
        
        Matrix.Multiply(ref _rotation, ref trans, out mat);

        mat.Translation -= rotatedOff;
        
        var rectangle = entity.SpriteSheet.GetVectorFrame(entity.System.General[entity.Eid].GetRotatedFrame());
        var textelSize = new Vector2(1f / entity.SpriteSheet.Texture.Width, 1f / entity.SpriteSheet.Texture.Height);
        
        rectangle.Z = usePositionBasedUv ? textelSize.X : 1f;
        rectangle.W = usePositionBasedUv ? textelSize.Y : 1f;

        batchData.World = mat;
        batchData.AlbedoTex = entity.SpriteSheet.Texture;
        batchData.Transform = rectangle;
        batchData.mesh = entityMesh;
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, markDirty: true);
    }

    /// <summary>
    /// Places an immediate sprite's mesh with no rotation. The translation is the ToXzy of the
    /// position plus meshOffset plus (0, depthOffset, depthOffset), and the normal matrix is
    /// identity.
    /// </summary>
    private static void DrawComplexEntityBatched(Effect effect, Vector3 position, Vector3 meshOffset, Texture2D texture, Rectangle frame, EntityMesh entityMesh, float depthOffset, bool usePositionBasedUv, TriangleMeshBatchData batchData)
    {
        batchData.NormalMatrix = Matrix.Identity;
        
        Matrix finalMatrix = Matrix.Identity;
        
        Vector3 actualPosition = position.ToXzy();
        actualPosition += meshOffset;
        
        actualPosition += new Vector3(0, depthOffset, depthOffset);

        finalMatrix.Translation += actualPosition;

        // UVs come from the texture and the given frame, not from a sprite sheet. Z and W follow
        // the same texel-size rule as the entity overloads.
        var rectangle = TextureRectangleFrameHelper.GetVectorFrame(texture, frame);
        var textelSize = new Vector2(1f / texture.Width, 1f / texture.Height);
        
        rectangle.Z = usePositionBasedUv ? textelSize.X : 1f;
        rectangle.W = usePositionBasedUv ? textelSize.Y : 1f;
        batchData.World = finalMatrix;
        batchData.AlbedoTex = texture;
        batchData.Transform = rectangle;
        batchData.mesh = entityMesh.ReferenceMesh;
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, markDirty: true);
    }
    
    /// <summary>
    /// Uses the caller's matrix unchanged as the world transform. The normal matrix is always its
    /// inverse transpose with translation removed, with no flag deciding, unlike the flat-sprite
    /// path.
    /// </summary>
    private static void DrawComplexEntityBatched(Effect effect, Texture2D texture, Rectangle frame, EntityMesh entityMesh, Matrix worldMatrix, bool usePositionBasedUv, TriangleMeshBatchData batchData)
    {
        Matrix normalWorld = worldMatrix;
        normalWorld.Translation = Vector3.Zero;
        Matrix.Invert(ref normalWorld,  out Matrix inverse);
        batchData.NormalMatrix = Matrix.Transpose(inverse);
        
        var rectangle = TextureRectangleFrameHelper.GetVectorFrame(texture, frame);
        var textelSize = new Vector2(1f / texture.Width, 1f / texture.Height);
        
        rectangle.Z = usePositionBasedUv ? textelSize.X : 1f;
        rectangle.W = usePositionBasedUv ? textelSize.Y : 1f;
        batchData.World = worldMatrix;
        batchData.AlbedoTex = texture;
        batchData.Transform = rectangle;
        batchData.mesh = entityMesh.ReferenceMesh;
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, markDirty: true);
    }
    
    /// <summary>
    /// Loose-parameter version of the look-at placement. It uses the same yaw formula and
    /// mesh-offset correction, so the final translation is position plus R(meshOffset), and the
    /// normal matrix stays identity.
    /// </summary>
    private static void DrawComplexEntityBatched(Effect effect, Vector3 position, Vector3 meshOffset, Texture2D texture, Rectangle frame, EntityMesh entityMesh, Vector3 lookAtPos, bool usePositionBasedUv, TriangleMeshBatchData batchData)
    {
        batchData.NormalMatrix = Matrix.Identity;
        
        Matrix mat = Matrix.Identity;
        Vector3 actualPosition = position.ToXzy();
        actualPosition += meshOffset;
        mat.Translation = actualPosition;

        Matrix trans = Matrix.CreateTranslation(mat.Translation);

        Vector3 diff = lookAtPos - position.ToXzy();
        Matrix.CreateRotationY((float)-(Math.Atan2(diff.Z, diff.X) - Math.PI / 2f), out _rotation);

        var negativeMeshOffset = -meshOffset;

        Vector3.Transform(ref negativeMeshOffset, ref _rotation, out Vector3 rotatedOff);

        rotatedOff -= negativeMeshOffset;
        
        Matrix.Multiply(ref _rotation, ref trans, out mat);

        mat.Translation -= rotatedOff;
        
        var rectangle = TextureRectangleFrameHelper.GetVectorFrame(texture, frame);
        var textelSize = new Vector2(1f / texture.Width, 1f / texture.Height);
        
        rectangle.Z = usePositionBasedUv ? textelSize.X : 1f;
        rectangle.W = usePositionBasedUv ? textelSize.Y : 1f;

        batchData.World = mat;
        batchData.AlbedoTex = texture;
        batchData.Transform = rectangle;
        batchData.mesh = entityMesh.ReferenceMesh;
        EntitiesBatchRenderer.PushMesh(_graphics, effect, batchData, markDirty: true);
    }
}
