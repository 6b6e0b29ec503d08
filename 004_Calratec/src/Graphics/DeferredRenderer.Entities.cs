/*
 * Draws the scene's entities and one-off sprites through a shared Effect for the deferred
 * renderer, both for point-light shadow maps and for the main and sun-light passes. The
 * WorldHandler mode decides where entities come from: the old main world or the old active worlds,
 * the game state's entity system, and in exterior mode each exterior world near the view plus the
 * doodads of a building being placed. Every entity goes through the same filter: it must be
 * visible and 3D, must not be the skipped id, and must cast shadows while DrawingShadows is set.
 * It is then drawn either as a flat sprite quad placed by a generated matrix or as a mesh through
 * DrawComplexEntity. Effect parameters are written per entity just before its draw, and the
 * ImmediateSprites list is drawn after the entities in both drawing methods. DrawEntities chooses
 * between one immediate pass and an immediate pass followed by a batched pass, each with its own
 * culling state.
 */
using Shared;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Calratec;
using Calratec.World;
using Calratec.GameModels;
using Shared.Entity.Components;
using System.Runtime.InteropServices;
using Shared.Data;
using Calratec.PlayerMode.Construction;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using DorleZa.Shared.Graphics;
using Shared.Models;
using Calratec.PlayerMode;
using Calratec.Database;
using Calratec.Database.Doodad;
using DorleZa.Shared.Helpers;
using Shared.Models.Buildings;
using Shared.Models.Construction;
using Shared.Helpers;
using Microsoft.Xna.Framework.Input;
using Shared.Models.Quests;
using System.Linq.Expressions;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
    /// <summary>
    /// Renders shadow-casting geometry for a point light. Unlike DrawEntitiesImmediate it does no
    /// screen culling and sets no material parameters, only NormalMatrix. lookAtPos goes to the
    /// LookAt matrix variants, so flat quads are built facing that point. Nothing is drawn while
    /// PointLightEntityShadowsEnabled is false.
    /// </summary>
    public static void DrawEntitiesForPointLight(Effect effect, Vector3 lookAtPos)
    {
        if (!PointLightEntityShadowsEnabled)
        {
            return;
        }

        // In Old mode only the MainWorld entity system is used here, with no per-world position
        // offset, whereas DrawEntitiesImmediate walks the old active worlds.
        var entities = WorldHandler.Mode == WorldHandler.WorldMode.Old ? OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers() : GameState.EntitySystem.GetEntityWrappers();

        foreach (var entity in entities)
        {
            // Base filter shared with the other entity loops: hidden entities, non-3D entities,
            // UsesSpac entities and the entity whose Eid equals SkipEntityId are not drawn.
            if (!entity.Visible || !entity.Render3D || entity.UsesSpac || entity.Eid == SkipEntityId)
            {
                continue;
            }

            // The HasNoShadow opt-out applies only while DrawingShadows is set; in other passes
            // those entities are still drawn.
            if (DrawingShadows)
            {
                if (entity.HasNoShadow)
                {
                    continue;
                }
            }

            if (entity.SpriteSheet == null)
            {
                continue;
            }

            // A null EntityMesh means the entity is a flat sprite. Its frame rectangle comes from
            // the rotated frame of its General component, and a look-at matrix places the quad.
            if (entity.EntityMesh == null)
            {
                var destination = entity.SpriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                GenerateOldSimpleEntityMatrixLookAt(entity.Position, entity.SpriteSheet, entity.MeshOffset, out var matrix, out var normalMatrix, ref lookAtPos);
                // The effect may not declare NormalMatrix, so the lookup can return null, and the
                // inverse-transpose work is then skipped.
                var normalParam = effect.Parameters["NormalMatrix"];

                if (normalParam != null)
                {
                    // Inverting and then transposing keeps normals perpendicular to the surface
                    // under non-uniform scale. For example, scaling X by 2 scales the normal's X
                    // by 1/2.
                    Matrix.Invert(ref normalMatrix, out normalMatrix);
                    Matrix.Transpose(ref normalMatrix, out normalMatrix);
                    normalParam.SetValue(normalMatrix);
                }

                DrawSimpleEntity(effect, entity.SpriteSheet.Texture, destination, false, matrix);
            }
            else
            {
                // Full 3D meshes use the overload without lookAtPos and keep their own
                // orientation; other meshes receive the look-at position.
                if (entity.HasFull3DMesh)
                {
                    DrawComplexEntity(effect, entity, entity.EntityMesh, Vector3.Zero, entity.UsePositionBasedUvs);
                }
                else
                {
                    DrawComplexEntity(effect, entity, entity.EntityMesh, lookAtPos, Vector3.Zero, entity.UsePositionBasedUvs);
                }
            }
        }

        // ImmediateSprites are drawn for the light pass too, and no NoShadows or OnlyShadows check
        // is made here.
        foreach (var sprite in ImmediateSprites)
        {
            if (!sprite.Mesh.HasValue)
            {
                Matrix matrix, normalMatrix;

                // A sprite that carries its own matrix uses it directly. The identity normal
                // matrix is still identity after the invert and transpose below.
                if (sprite.HasMatrix)
                {
                    matrix = sprite.Matrix;
                    normalMatrix = Matrix.Identity;
                }
                else
                {
                    // Old sprites use the overload that takes SpriteSheetOffset; the other path
                    // takes the sprite's Angle instead.
                    if (sprite.Old)
                    {
                        GenerateOldSimpleEntityMatrixLookAt(sprite.Position, sprite.Frame, sprite.SpriteSheetOffset, sprite.MeshOffset, out matrix, out normalMatrix, ref lookAtPos);
                    }
                    else
                    {
                        GenerateSimpleEntityMatrixLookAt(sprite.Position, sprite.Frame, sprite.MeshOffset, sprite.Angle, out matrix, out normalMatrix, ref lookAtPos);
                    }
                }
                
                var normalParam = effect.Parameters["NormalMatrix"];

                if (normalParam != null)
                {
                    Matrix.Invert(ref normalMatrix, out normalMatrix);
                    Matrix.Transpose(ref normalMatrix, out normalMatrix);
                    normalParam.SetValue(normalMatrix);
                }

                DrawSimpleEntity(effect, sprite.Texture, sprite.Frame, sprite.Flip, matrix);
            }
            else
            {
                if (sprite.HasMatrix)
                {
                    DrawComplexEntity(effect, sprite.Texture, sprite.Frame, sprite.Mesh.Value, sprite.Matrix, sprite.UsePositionBasedUv);
                }
                else
                {
                    DrawComplexEntity(effect, sprite.Position, sprite.MeshOffset, sprite.Texture, sprite.Frame, sprite.Mesh.Value, lookAtPos, sprite.UsePositionBasedUv);
                }
            }
        }
    }

    /// <summary>
    /// Sun-light passes, and calls without a batched effect, draw everything through
    /// DrawEntitiesImmediate with complexOnly false. Otherwise the immediate pass draws only meshes
    /// with more than two faces under counter-clockwise culling. DrawEntitiesBatched then runs with
    /// culling off, and counter-clockwise culling is set again afterwards.
    /// </summary>
    public static void DrawEntities(Effect effect, bool forSunLight = false, Effect batchedEffect = null)
    {
        if (forSunLight || batchedEffect == null)
        {
            DrawEntitiesImmediate(effect, forSunLight, false);
            return;
        }

        _graphics.RasterizerState = RasterizerState.CullCounterClockwise;
        DrawEntitiesImmediate(effect, forSunLight, true);
        _graphics.RasterizerState = RasterizerState.CullNone;
        DrawEntitiesBatched(batchedEffect, forSunLight, true);
        _graphics.RasterizerState = RasterizerState.CullCounterClockwise;
    }

    /// <summary>
    /// Draws every visible entity of the current world mode, then the ImmediateSprites. With
    /// complexOnly set, flat quads and meshes of two or fewer faces are skipped, so only meshes
    /// with three or more faces are drawn. A two-triangle mesh with Faces.Count 2 is therefore left
    /// out.
    /// </summary>
    public static void DrawEntitiesImmediate(Effect effect, bool forSunLight, bool complexOnly)
    {
        var screenArea = ScreenArea;
        // The full pass culls against an enlarged screen area: Height first grows by 48, then
        // Inflate widens both axes by 64, so sprites partly off screen still pass the intersection
        // tests below. In complexOnly mode the unmodified ScreenArea is used.
        if (!complexOnly)
        {
            screenArea.Height += 48;
            screenArea.Inflate(64, 64);
        }

        // Emissiveness is forced to 0 once for the whole call; no entity below sets it.
        effect.Parameters["Emissiveness"]?.SetValue(0);

        if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
        {
            foreach (var worldData in OldInteriorWorldHandler.ActiveWorlds)
            {
                // Each old active world sits at a 2D position, which becomes an X/Z translation
                // with Y set to 0. A world at (320, 160) gives (320, 0, 160). That offset is added
                // to each flat matrix and passed to DrawComplexEntity.
                var offset = new Vector3(worldData.Position.X, 0, worldData.Position.Y);

                foreach (var entity in worldData.World.EntitySystem.GetEntityWrappersPreUpdate())
                {
                    if (!entity.Visible || !entity.Render3D || entity.UsesSpac || entity.Eid == SkipEntityId)
                    {
                        continue;
                    }

                    if (DrawingShadows)
                    {
                        if (entity.HasNoShadow)
                        {
                            continue;
                        }
                    }

                    var spriteSheet = entity.SpriteSheet;
                    if (spriteSheet == null)
                    {
                        continue;
                    }

                    // Screen culling starts from a zero-size rectangle at the entity's screen
                    // position and grows it by the sheet's sprite width and height through
                    // HalfInflate. Entities whose rectangle misses screenArea are skipped.
                    var spriteRect = new RectangleF(entity.Position.ToScreenSpace(), Vector2.Zero);
                    spriteRect.HalfInflate(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight);

                    if (!screenArea.Intersects(spriteRect))
                    {
                        continue;
                    }

                    // Every material parameter is written per entity, so no value set for an
                    // earlier entity carries over. The null-conditional calls skip parameters the
                    // effect lacks. Highlight is divided by 255, so 255 becomes 1 and 51 becomes
                    // 0.2.
                    effect.Parameters["TintColor"]?.SetValue(entity.Color.ToVector4());
                    effect.Parameters["FlashColor"]?.SetValue(entity.FlashColor);
                    effect.Parameters["Highlight"]?.SetValue(entity.Highlight / 255f);
                    effect.Parameters["FloorNoise"]?.SetValue(entity.DrawWithNoise);

                    // If the sheet's normal map is the basic_normal_map asset, UseNormalMap is
                    // turned off instead of binding that texture. Any other normal map is bound
                    // and enabled.
                    if (spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map")
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(true);
                        effect.Parameters["NormalMap"]?.SetValue(spriteSheet.NormalMap);
                    }
                    else
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(false);
                    }

                    effect.Parameters["MetallicMap"]?.SetValue(spriteSheet.MetalMap);

                    // The texture effect needs both the Render3DTextureEffects flag and a
                    // transform sheet. Otherwise TextureEffectValue is reset to 0, so an earlier
                    // entity's value does not carry over.
                    if (entity.Mask.HasFlags(Component.Render3DTextureEffects) && entity.TextureTransformSheet != null)
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(entity.TextureTransformValue);
                        effect.Parameters["AlbedoTexture2"]?.SetValue(entity.TextureTransformSheet.Texture);
                    }
                    else
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(0);
                    }

                    if (entity.EntityMesh == null)
                    {
                        // The quad matrix is built from position, sheet, mesh offset and depth
                        // offset, and then the world offset is added to its translation. Flat
                        // entities get an identity normal matrix.
                        GenerateOldSimpleEntityMatrix(entity.Position, spriteSheet, entity.MeshOffset, entity.DepthOffset, out var matrix);
                        matrix.Translation += offset;

                        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

                        // The matrix and NormalMatrix are still computed and set in complexOnly
                        // mode, but the flat quad itself is drawn only in the full pass.
                        if (!complexOnly)
                        {
                            var destination = spriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                            DrawSimpleEntity(effect, spriteSheet.Texture, destination, false, matrix);
                        }
                    }
                    else if (!complexOnly || entity.EntityMesh.Faces.Count > 2)
                    {
                        // Reached in the full pass, or when the mesh has more than two faces. The
                        // world offset is handed to DrawComplexEntity rather than folded into a
                        // matrix.
                        DrawComplexEntity(effect, entity, entity.EntityMesh, offset, entity.UsePositionBasedUvs);
                    }
                }
            }
        }
        else
        {
            // Every mode other than Old draws the game state's entity system with no world offset,
            // so complex entities receive Vector3.Zero.
            foreach (var entity in GameState.EntitySystem.GetEntityWrappers())
            {
                if (!entity.Visible || !entity.Render3D || entity.UsesSpac || entity.Eid == SkipEntityId)
                {
                    continue;
                }

                if (DrawingShadows)
                {
                    if (entity.HasNoShadow)
                    {
                        continue;
                    }
                }

                var spriteSheet = entity.SpriteSheet;
                if (spriteSheet == null)
                {
                    continue;
                }

                var spriteRect = new RectangleF(entity.Position.ToScreenSpace(), Vector2.Zero);
                spriteRect.HalfInflate(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight);

                if (!screenArea.Intersects(spriteRect))
                {
                    continue;
                }

                effect.Parameters["TintColor"]?.SetValue(entity.Color.ToVector4());
                effect.Parameters["FlashColor"]?.SetValue(entity.FlashColor);
                effect.Parameters["Highlight"]?.SetValue(entity.Highlight / 255f);
                effect.Parameters["FloorNoise"]?.SetValue(entity.DrawWithNoise);

                if (spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map")
                {
                    effect.Parameters["UseNormalMap"]?.SetValue(true);
                    effect.Parameters["NormalMap"]?.SetValue(spriteSheet.NormalMap);
                }
                else
                {
                    effect.Parameters["UseNormalMap"]?.SetValue(false);
                }

                effect.Parameters["MetallicMap"]?.SetValue(spriteSheet.MetalMap);

                if (entity.Mask.HasFlags(Component.Render3DTextureEffects) && entity.TextureTransformSheet != null)
                {
                    effect.Parameters["TextureEffectValue"]?.SetValue(entity.TextureTransformValue);
                    effect.Parameters["AlbedoTexture2"]?.SetValue(entity.TextureTransformSheet.Texture);
                }
                else
                {
                    effect.Parameters["TextureEffectValue"]?.SetValue(0);
                }

                if (entity.EntityMesh == null)
                {
                    GenerateOldSimpleEntityMatrix(entity.Position, spriteSheet, entity.MeshOffset, entity.DepthOffset, out var matrix);

                    effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

                    if (!complexOnly)
                    {
                        var destination = spriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                        DrawSimpleEntity(effect, spriteSheet.Texture, destination, false, matrix);
                    }
                }
                else if (!complexOnly || entity.EntityMesh.Faces.Count > 2)
                {
                    DrawComplexEntity(effect, entity, entity.EntityMesh, Vector3.Zero, entity.UsePositionBasedUvs);
                }
            }
            // Highlight is reset to 0 only after this loop; the Old branch has no such reset.
            effect.Parameters["Highlight"]?.SetValue(0f);
        }

        // In exterior mode, the entities of exterior worlds near the view are drawn in addition to
        // the game state's entities drawn above.
        if (WorldHandler.Mode == WorldHandler.WorldMode.Exterior && ExteriorWorldHandler.World != null)
        {
            // Sun-light passes use the tile shadow area and other passes use the visible tile
            // area. The tile rectangle is scaled by TileSize into world units for the tree query,
            // so tiles 10 to 20 become 10·TileSize to 20·TileSize.
            var area = forSunLight ? TileShadowScreenArea : TileScreenArea;
            var bounds = area.ToRectangleF() * SharedGlobals.TileSize;

            foreach (var exteriorWorld in ExteriorWorldHandler.ExteriorWorldsTree.QueryFast(bounds))
            {
                // The tree query is a coarse filter, so each returned world is tested again
                // against the tile area using its TileBounds.
                if (!area.Intersects(exteriorWorld.TileBounds))
                {
                    continue;
                }

                // The world's top-left corner, placed on the X/Z plane, offsets every entity of
                // that world, in the same way as the old-world offset.
                var normalOffset = exteriorWorld.Bounds.TopLeft.ToVector3Xz();

                // Exterior entities are not culled one by one against the screen, and this loop
                // has no UsesSpac check.
                foreach (var entity in exteriorWorld.WorldData.EntitySystem.GetEntityWrappersPreUpdate())
                {
                    if (!entity.Visible || !entity.Render3D || entity.Eid == SkipEntityId)
                    {
                        continue;
                    }

                    if (DrawingShadows)
                    {
                        if (entity.HasNoShadow)
                        {
                            continue;
                        }
                    }

                    var spriteSheet = entity.SpriteSheet;
                    // Entities with the Widgets component are excluded from this collection; the
                    // ComplexEntities loop below has no such check.
                    if (spriteSheet == null || entity.Mask.HasFlags(Component.Widgets))
                    {
                        continue;
                    }

                    effect.Parameters["TintColor"]?.SetValue(entity.Color.ToVector4());
                    effect.Parameters["FlashColor"]?.SetValue(entity.FlashColor);
                    effect.Parameters["Highlight"]?.SetValue(entity.Highlight / 255f);
                    effect.Parameters["FloorNoise"]?.SetValue(entity.DrawWithNoise);

                    if (spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map")
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(true);
                        effect.Parameters["NormalMap"]?.SetValue(spriteSheet.NormalMap);
                    }
                    else
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(false);
                    }

                    effect.Parameters["MetallicMap"]?.SetValue(spriteSheet.MetalMap);

                    if (entity.Mask.HasFlags(Component.Render3DTextureEffects) && entity.TextureTransformSheet != null)
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(entity.TextureTransformValue);
                        effect.Parameters["AlbedoTexture2"]?.SetValue(entity.TextureTransformSheet.Texture);
                    }
                    else
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(0);
                    }

                    if (entity.EntityMesh == null)
                    {
                        GenerateOldSimpleEntityMatrix(entity.Position, spriteSheet, entity.MeshOffset, entity.DepthOffset, out var matrix);
                        matrix.Translation += normalOffset;

                        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

                        if (!complexOnly)
                        {
                            var destination = spriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                            DrawSimpleEntity(effect, spriteSheet.Texture, destination, false, matrix);
                        }
                    }
                    else if (!complexOnly || entity.EntityMesh.Faces.Count > 2)
                    {
                        DrawComplexEntity(effect, entity, entity.EntityMesh, normalOffset, entity.UsePositionBasedUvs);
                    }
                }

                // Each exterior world also has a ComplexEntities collection, drawn with the same
                // material setup and the same world offset.
                foreach (var entity in exteriorWorld.ComplexEntities.GetEntityWrappersPreUpdate())
                {
                    if (!entity.Visible || !entity.Render3D || entity.Eid == SkipEntityId)
                    {
                        continue;
                    }

                    if (DrawingShadows)
                    {
                        if (entity.HasNoShadow)
                        {
                            continue;
                        }
                    }

                    var spriteSheet = entity.SpriteSheet;
                    if (spriteSheet == null)
                    {
                        continue;
                    }

                    effect.Parameters["TintColor"]?.SetValue(entity.Color.ToVector4());
                    effect.Parameters["FlashColor"]?.SetValue(entity.FlashColor);
                    effect.Parameters["Highlight"]?.SetValue(entity.Highlight / 255f);
                    effect.Parameters["FloorNoise"]?.SetValue(entity.DrawWithNoise);

                    if (spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map")
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(true);
                        effect.Parameters["NormalMap"]?.SetValue(spriteSheet.NormalMap);
                    }
                    else
                    {
                        effect.Parameters["UseNormalMap"]?.SetValue(false);
                    }

                    effect.Parameters["MetallicMap"]?.SetValue(spriteSheet.MetalMap);

                    if (entity.Mask.HasFlags(Component.Render3DTextureEffects) && entity.TextureTransformSheet != null)
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(entity.TextureTransformValue);
                        effect.Parameters["AlbedoTexture2"]?.SetValue(entity.TextureTransformSheet.Texture);
                    }
                    else
                    {
                        effect.Parameters["TextureEffectValue"]?.SetValue(0);
                    }

                    if (entity.EntityMesh == null)
                    {
                        GenerateOldSimpleEntityMatrix(entity.Position, spriteSheet, entity.MeshOffset, entity.DepthOffset, out var matrix);
                        matrix.Translation += normalOffset;

                        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

                        if (!complexOnly)
                        {
                            var destination = spriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                            DrawSimpleEntity(effect, spriteSheet.Texture, destination, false, matrix);
                        }
                    }
                    else if (!complexOnly || entity.EntityMesh.Faces.Count > 2)
                    {
                        DrawComplexEntity(effect, entity, entity.EntityMesh, normalOffset, entity.UsePositionBasedUvs);
                    }
                }
            }

            // While the construction submode is active, the building being placed is previewed by
            // drawing the doodads of its exterior map at the placing tile.
            if (Globals.Game.ModeManager is BigModeManager { SubMode: SubMode.Construction })
            {
                // draw doodad from construction placing

                var construction = ConstructionModeManager.Instance.ConstructingHandler.PlacingConstruction;
                // The preview needs a placing construction of type Building and a top-left tile
                // whose X and Y are both above 0. A tile with X or Y equal to 0 skips the preview.
                if (construction != null && ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile is { X: > 0, Y: > 0 } && construction.PlacingConstructionData.ConstructionType == ConstructionType.Building)
                {
                    // The construction id leads to construction data, and its SpawnedId leads to
                    // the building. If either lookup returns null, the preview is skipped.
                    var constructionData = ConstructionDataBase.GetConstructionOrNull(construction.ConstructionId);

                    if (constructionData != null)
                    {
                        var building = BuildingDataBase.GetBuildingOrNull(constructionData.SpawnedId);

                        if (building != null)
                        {
                            // The building's exterior map data is loaded on every call to this
                            // method while the preview is shown.
                            var data = ExteriorWorldData.LoadExteriorWorldData(building.ExteriorMap);

                            // The placing tile is converted to world units on the X/Z plane, so
                            // tile (10, 4) gives (10·TileSize, 0, 4·TileSize).
                            var normalOffset = ConstructionModeManager.Instance.ConstructingHandler.PlacingTopLeftTile.ToVector3Xz() * SharedGlobals.TileSize;

                            foreach (var doodad in data.SharedWorld.Doodads)
                            {
                                // Doodads with no entity system registered under their base Guid
                                // are skipped.
                                if (!DoodadDatabaseManager.EntitySystems.TryGetValue(doodad.Base.Guid, out var ies))
                                {
                                    continue;
                                }

                                // The first General entry's wrapper represents the doodad. Its
                                // Position is overwritten with the doodad's position before
                                // drawing, so doodads that share a Guid reuse one wrapper, moved
                                // for each of them.
                                var entity = ies.General[0].Wrapper;
                                entity.Position = doodad.Position.ToXzy();

                                if (!entity.Visible || !entity.Render3D || entity.Eid == SkipEntityId)
                                {
                                    continue;
                                }

                                if (DrawingShadows)
                                {
                                    if (entity.HasNoShadow)
                                    {
                                        continue;
                                    }
                                }

                                var spriteSheet = entity.SpriteSheet;
                                // Skipped when there is no sheet, or when HasFlags matches the
                                // mask against the combined Occlusion and Widgets flags.
                                if (spriteSheet == null || entity.Mask.HasFlags(Component.Occlusion | Component.Widgets))
                                {
                                    continue;
                                }

                                effect.Parameters["TintColor"]?.SetValue(entity.Color.ToVector4());
                                effect.Parameters["FlashColor"]?.SetValue(entity.FlashColor);
                                effect.Parameters["Highlight"]?.SetValue(entity.Highlight / 255f);
                                effect.Parameters["FloorNoise"]?.SetValue(entity.DrawWithNoise);

                                if (spriteSheet.NormalMap.Name != "media/rendering/basic_normal_map")
                                {
                                    effect.Parameters["UseNormalMap"]?.SetValue(true);
                                    effect.Parameters["NormalMap"]?.SetValue(spriteSheet.NormalMap);
                                }
                                else
                                {
                                    effect.Parameters["UseNormalMap"]?.SetValue(false);
                                }

                                effect.Parameters["MetallicMap"]?.SetValue(spriteSheet.MetalMap);

                                if (entity.Mask.HasFlags(Component.Render3DTextureEffects) && entity.TextureTransformSheet != null)
                                {
                                    effect.Parameters["TextureEffectValue"]?.SetValue(entity.TextureTransformValue);
                                    effect.Parameters["AlbedoTexture2"]?.SetValue(entity.TextureTransformSheet.Texture);
                                }
                                else
                                {
                                    effect.Parameters["TextureEffectValue"]?.SetValue(0);
                                }

                                if (entity.EntityMesh == null)
                                {
                                    GenerateOldSimpleEntityMatrix(entity.Position, spriteSheet, entity.MeshOffset, entity.DepthOffset, out var matrix);
                                    matrix.Translation += normalOffset;

                                    effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);

                                    if (!complexOnly)
                                    {
                                        var destination = spriteSheet.GetFrame(entity.System.General[entity.Eid].GetRotatedFrame());

                                        DrawSimpleEntity(effect, spriteSheet.Texture, destination, false, matrix);
                                    }
                                }
                                else if (!complexOnly || entity.EntityMesh.Faces.Count > 2)
                                {
                                    DrawComplexEntity(effect, entity, entity.EntityMesh, normalOffset, entity.UsePositionBasedUvs);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Reset before the sprite loop, because sprites never set TextureEffectValue.
        effect.Parameters["TextureEffectValue"]?.SetValue(0);

        // When any sprite exists, tint defaults to white and BendStrength is set to 0 once; each
        // sprite then sets its own tint below.
        if (ImmediateSprites.Count > 0)
        {
            effect.Parameters["TintColor"]?.SetValue(Vector4.One);

            effect.Parameters["BendStrength"]?.SetValue(0f);
        }

        foreach (var sprite in ImmediateSprites)
        {
            // Shadow passes drop sprites marked NoShadows and other passes drop sprites marked
            // OnlyShadows. A sprite can therefore appear in one kind of pass or in both.
            if (DrawingShadows)
            {
                if (sprite.NoShadows)
                {
                    continue;
                }
            }
            else
            {
                if (sprite.OnlyShadows)
                {
                    continue;
                }
            }

            // Sprites without a matrix are culled by a rectangle sized by the frame and moved up
            // by half the frame height, so a 32x48 frame is shifted up by 24.
            if (!sprite.HasMatrix)
            {
                var rectangle = new RectangleF(sprite.Position.ToScreenSpace(), Vector2.Zero);
                rectangle.HalfInflate(sprite.Frame.Width, sprite.Frame.Height);
                rectangle.Y -= sprite.Frame.Height / 2f;

                if (!screenArea.Intersects(rectangle))
                {
                    continue;
                }
            }
            else
            {
                // Sprites with a matrix are culled by transforming the corners of the unit quad,
                // spanning x from -0.5 to 0.5 and y from 0 to 1. A screen rectangle is then built
                // from their X/Z screen positions.
                var matrix = sprite.Matrix;

                var topLeft = Vector3.Transform(new(-0.5f, 1f, 0f), matrix);
                var topRight = Vector3.Transform(new(0.5f, 0, 0f), matrix);
                var bottomRight = Vector3.Transform(new(0.5f, 1, 0f), matrix);
                var bottomLeft = Vector3.Transform(new(-0.5f, 0f, 0f), matrix);

                var rectangle = new RectangleF(topLeft.ToScreenSpaceXz(), topRight.ToScreenSpaceXz(), bottomRight.ToScreenSpaceXz(), bottomLeft.ToScreenSpaceXz());

                if (!screenArea.Intersects(rectangle))
                {
                    continue;
                }
            }

            // Unlike entity highlights, the sprite's Highlight is passed without dividing by 255.
            effect.Parameters["Highlight"]?.SetValue(sprite.Highlight);

            // A null normal map is handled like the basic one and turns normal mapping off.
            if (sprite.NormalMap != null && sprite.NormalMap.Name != "media/rendering/basic_normal_map")
            {
                effect.Parameters["UseNormalMap"]?.SetValue(true);
                effect.Parameters["NormalMap"]?.SetValue(sprite.NormalMap);
            }
            else
            {
                effect.Parameters["UseNormalMap"]?.SetValue(false);
            }

            effect.Parameters["MetallicMap"]?.SetValue(sprite.MetalMap);

            // An all-zero Color counts as no tint given, so Vector4.One is used instead.
            if (sprite.Color != Vector4.Zero)
            {
                effect.Parameters["TintColor"]?.SetValue(sprite.Color);
            }
            else
            {
                effect.Parameters["TintColor"]?.SetValue(Vector4.One);
            }

            effect.Parameters["FlashColor"]?.SetValue(sprite.FlashColor);

            if (!sprite.Mesh.HasValue)
            {
                Matrix matrix;

                if (sprite.HasMatrix)
                {
                    matrix = sprite.Matrix;

                    // Matrix sprites get a computed normal matrix only when CalculateNormalMatrix
                    // is set. Translation is cleared first because it does not affect normals. The
                    // inverse is then uploaded transposed, which gives the inverse-transpose.
                    if (!sprite.CalculateNormalMatrix)
                    {
                        effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
                    }
                    else
                    {
                        var normalParam = effect.Parameters["NormalMatrix"];

                        if (normalParam != null)
                        {
                            var normalMatrix = sprite.Matrix;
                            normalMatrix.Translation = Vector3.Zero;

                            Matrix.Invert(ref normalMatrix, out normalMatrix);

                            normalParam.SetValueTranspose(normalMatrix);
                        }
                    }
                }
                else if (sprite.Old)
                {
                    // Generated matrices for old and new sprites pair with an identity normal
                    // matrix. Old sprites also take SpriteSheetOffset, and new ones take Angle.
                    GenerateOldSimpleEntityMatrix(sprite.Position, sprite.Texture, sprite.Frame, sprite.SpriteSheetOffset, sprite.MeshOffset, sprite.Depth, out matrix);
                    effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
                }
                else
                {
                    GenerateSimpleEntityMatrix(sprite.Position, sprite.Texture, sprite.Frame, sprite.MeshOffset, sprite.Depth, sprite.Angle, out matrix);
                    effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
                }

                // As with entities, flat sprite quads are drawn only in the full pass.
                if (!complexOnly)
                {
                    DrawSimpleEntity(effect, sprite.Texture, sprite.Frame, sprite.Flip, matrix);
                }
            }
            else
            {
                if (sprite.HasMatrix)
                {
                    // Mesh sprites follow the same more-than-two-faces rule as entities, counting
                    // the faces of the mesh's ReferenceMesh.
                    if (!complexOnly || sprite.Mesh.Value.ReferenceMesh.Faces.Count > 2)
                    {
                        DrawComplexEntity(effect, sprite.Texture, sprite.Frame, sprite.Mesh.Value, sprite.Matrix, sprite.UsePositionBasedUv);
                    }
                }
                else
                {
                    if (!complexOnly || sprite.Mesh.Value.ReferenceMesh.Faces.Count > 2)
                    {
                        // Without a matrix, the mesh is placed from Position, MeshOffset and
                        // Depth.
                        DrawComplexEntity(effect, sprite.Position, sprite.MeshOffset, sprite.Texture, sprite.Frame, sprite.Mesh.Value, sprite.Depth, sprite.UsePositionBasedUv);
                    }
                }
            }
        }

        // FloorNoise and BendStrength are reset at the end, so later draws with this effect do not
        // inherit the last entity's or sprite's values.
        effect.Parameters["FloorNoise"]?.SetValue(false);
        effect.Parameters["BendStrength"]?.SetValue(0f);
    }
}
