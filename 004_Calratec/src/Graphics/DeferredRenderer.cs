/*
 * Draws projectiles, laser beams, parallax overlay layers, ground and looted items, and crops for
 * the deferred renderer. Each object becomes a two-triangle quad from one of the class's prebuilt
 * plane vertex buffers, and its material, texture frame and World matrix are written into the
 * caller's Effect before the draw. Effect parameters keep their values between draws, so most
 * methods first clear FlashColor, Highlight or Emissiveness left by earlier passes. The methods
 * share the static _graphics device, the scratch matrices _world and _normalWorld, and ScreenArea
 * for culling. Crops are pushed into ParticleBatchRenderer and submitted together instead of being
 * drawn one at a time.
 */
using System;
using System.Collections.Generic;
using Calratec.Combat;
using Calratec.Data;
using Calratec.GameModels;
using Calratec.GameModels.Models;
using Calratec.GameModels.Models.Items;
using Calratec.Graphics.Batcher;
using Calratec.UserSettings;
using Calratec.World;
using DorleZa.Shared.Graphics;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Tiled;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared;
using Shared.Combat.Projectiles;
using Shared.Models.Items;

namespace Calratec.Graphics;

public static partial class DeferredRenderer
{
	/// <summary>
	/// Visits indices 0 to HighestActive-1, keeps those flagged Drawable whose screen point lies in
	/// ScreenArea, sorts them, and draws one quad each; nothing is drawn or set when HighestActive
	/// is 0.
	/// </summary>
	public static void DrawProjectiles(Effect effect)
	{
		ClientProjectileSystem projectileSystem = GameState.ProjectileSystem;
		if (projectileSystem.HighestActive != 0)
		{
			_graphics.SetVertexBuffer(_horizontalCenteredPlaneBuffer);
			// The `?.` calls let effects without these parameters pass; AlbedoTexture,
			// TextureTransform and World are indexed without it, so the effect must define them.
			effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
			effect.Parameters["Highlight"]?.SetValue(0f);
			effect.Parameters["Emissiveness"]?.SetValue(0);
			// ProjectilesSortList is shared static storage reused every call, so indices from the
			// previous frame are dropped here.
			ProjectilesSortList.Clear();
			for (int i = 0; i < projectileSystem.HighestActive; i++)
			{
				if (projectileSystem.Mask[i].HasFlags(ProjectileMask.Drawable))
				{
					Vector3 position = projectileSystem.Position[i].Vector;
					// Only on-screen projectiles go to ProjectilesSortList and are drawn; screen Y
					// is world Y minus height Z.
					if (ScreenArea.Contains(new Vector2(position.X, position.Y - position.Z)))
					{
						ProjectilesSortList.Add(i);
					}
				}
			}
			// The sort works on the list in place, and the draw loop below follows its resulting
			// order.
			projectileSystem.SortDrawableOrderList(ProjectilesSortList);
			foreach (int projectileIndex in ProjectilesSortList)
			{
				ref Shared.Combat.Projectiles.Drawable drawable = ref projectileSystem.Drawable[projectileIndex];
				Vector4 color = drawable.Color;
				effect.Parameters["TintColor"]?.SetValue(color);
				Texture2D texture = drawable.Sprite.Texture;
				effect.Parameters["AlbedoTexture"].SetValue(texture);
				effect.Parameters["MetallicMap"]?.SetValue(drawable.Sprite.MetalMap);
				// Animated projectiles take the current frame from their animation; the rest use
				// the fixed Frame stored on the drawable.
				if (projectileSystem.Mask[projectileIndex].HasFlags(ProjectileMask.Animated))
				{
					effect.Parameters["TextureTransform"].SetValue(drawable.Sprite.GetVectorFrame(projectileSystem.Animation[projectileIndex].FrameAnimation.GetFrame()));
				}
				else
				{
					effect.Parameters["TextureTransform"].SetValue(drawable.Sprite.GetVectorFrame(drawable.Frame));
				}
				effect.Parameters["InvTextureSize"]?.SetValue(new Vector2(1f / drawable.Sprite.Texture.Width, 1f / drawable.Sprite.Texture.Height));
				// A sprite whose normal map is the named basic map counts as having none:
				// UseNormalMap goes false and NormalMap keeps whatever the previous draw set.
				bool useNormalMap = drawable.Sprite.NormalMap.Name != "media/rendering/basic_normal_map";
				effect.Parameters["UseNormalMap"]?.SetValue(useNormalMap);
				if (useNormalMap)
				{
					effect.Parameters["NormalMap"]?.SetValue(drawable.Sprite.NormalMap);
				}
				// NormalMatrix is written only when a normal map is in use; otherwise the
				// parameter stays as it was.
				EffectParameter normalMatrixParameter = (useNormalMap ? effect.Parameters["NormalMatrix"] : null);
				Matrix world;
				if (projectileSystem.Mask[projectileIndex].HasFlags(ProjectileMask.MeshTransform))
				{
					world = projectileSystem.MeshTransform[projectileIndex].Matrix;
					// A zero MeshTransform would collapse the quad to a point, so it falls back to
					// identity with an identity normal matrix.
					if (world == default(Matrix))
					{
						world = Matrix.Identity;
						normalMatrixParameter?.SetValue(Matrix.Identity);
					}
					else if (normalMatrixParameter != null)
					{
						// Normals follow the inverse transpose of the world matrix; _normalWorld
						// is shared scratch storage, overwritten per projectile.
						Matrix.Invert(ref world, out _normalWorld);
						Matrix.Transpose(ref _normalWorld, out _normalWorld);
						normalMatrixParameter.SetValue(_normalWorld);
					}
				}
				else
				{
					// This writes Angle 0 back into the projectile system's own position data, not
					// just into a local copy.
					if (drawable.DoNotRotateSprite)
					{
						projectileSystem.Position[projectileIndex].Angle = 0f;
					}
					// ToXzy below moves game height into render Y, so turning about render Y spins
					// the sprite within the ground plane.
					Matrix.CreateRotationY(0f - projectileSystem.Position[projectileIndex].Angle, out var rotation);
					if (drawable.Vertical)
					{
						HorizontalToVertical(ref rotation);
					}
					// Scale is applied before rotation, so width and height act in the sprite's
					// own axes before it is turned or stood upright.
					world = Matrix.CreateScale(drawable.Sprite.SpriteWidth, drawable.Sprite.SpriteHeight, drawable.Sprite.SpriteHeight);
					Matrix.Multiply(ref world, ref rotation, out world);
					// The rotation alone serves as normal matrix here, as it has no scale or
					// translation in it.
					normalMatrixParameter?.SetValue(rotation);
				}
				Matrix dest = world;
				// ToXzy maps game (x, y, z) to render (x, z, y); Offset is then added in render
				// axes.
				Vector3 position = projectileSystem.Position[projectileIndex].Vector.ToXzy();
				position += drawable.Offset;
				// Adding the position after scale and rotation places the quad without the
				// position itself being scaled or turned.
				dest.Translation += position;
				effect.Parameters["World"].SetValue(dest);
				// Every pass of the current technique draws the same two triangles.
				foreach (EffectPass pass in effect.CurrentTechnique.Passes)
				{
					pass.Apply();
					_graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
				}
			}
		}
	}

	/// <summary>
	/// Draws every LineLight as a scrolling textured quad stretched along its Direction; with no
	/// line lights it returns before touching any effect state.
	/// </summary>
	public static void DrawLaserBeams(Effect effect)
	{
		if (LineLights.Count == 0)
		{
			return;
		}
		effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
		effect.Parameters["Highlight"]?.SetValue(0);
		_graphics.SetVertexBuffer(_horizontalLeftCenteredPlaneBuffer);
		foreach (LineLight lineLight in LineLights)
		{
			effect.Parameters["TintColor"]?.SetValue(new Vector4(lineLight.BeamColor, 1f));
			effect.Parameters["Emissiveness"]?.SetValue(0.43921572f);
			effect.Parameters["AlbedoTexture"].SetValue(_laserTexture);
			// U shifts by -2 × Time, so the texture runs along the beam; Time 0.5 moves it by one
			// full texture width.
			effect.Parameters["TextureTransform"].SetValue(new Vector4((0f - lineLight.Time) * 2f, 0f, 1f, 1f));
			Matrix scale = Matrix.CreateScale(lineLight.Length, 1f, 2f);
			// The quad is stretched to Length along X and twice as wide along Z, then turned by
			// CreateLookAt towards Direction with an up vector halfway between render Y and Z.
			Matrix world = scale * MatrixHelper.CreateLookAt(lineLight.Direction, new Vector3(0f, 0.707f, 0.707f));
			world.Translation += lineLight.Position;
			effect.Parameters["World"].SetValue(world);
			effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Apply();
				_graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
			}
		}
		// Resetting Emissiveness keeps later draws from inheriting the beam glow.
		effect.Parameters["Emissiveness"]?.SetValue(0);
	}

	/// <summary>
	/// Draws the main map's overlay layers that have an entry in ParallaxLayers, each as copies
	/// StartIndex through EndIndex. Layers with no entry or in Background mode are skipped;
	/// Free-mode layers are drawn only when disableParallax is true.
	/// </summary>
	public static void DrawParallaxLayers(Effect effect, bool disableParallax = false)
	{
		if (OldInteriorWorldHandler.MainWorld.Map.Overlayers.Count == 0)
		{
			return;
		}
		effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
		effect.Parameters["TintColor"]?.SetValue(new Vector4(1f, 1f, 1f, 1f));
		effect.Parameters["Emissiveness"]?.SetValue(0);
		_graphics.SetVertexBuffer(_horizontalTopLeftPlaneVBuffer);
		foreach (TiledLayer overlayer in OldInteriorWorldHandler.MainWorld.Map.Overlayers)
		{
			if (!OldInteriorWorldHandler.MainWorld.SharedWorld.ParallaxLayers.TryGetValue(overlayer.Name, out var parallax) || parallax.RenderingMode == ParallaxScrolling.ParallaxMode.Background)
			{
				continue;
			}
			if (parallax.RenderingMode == ParallaxScrolling.ParallaxMode.Free && !disableParallax)
			{
				continue;
			}
			Texture2D texture;
			// Tile layers use their baked texture, image layers their image; any other layer kind
			// is skipped.
			if (overlayer is TileLayer tileLayer)
			{
				texture = tileLayer.Texture[TileEffectEnum.Texture];
			}
			else
			{
				if (!(overlayer is ImageLayer imageLayer))
				{
					continue;
				}
				texture = imageLayer.Image.Texture;
			}
			// The pivot starts at the viewport centre and moves by the camera-to-player offset in
			// screen pixels times PlayerFocus; PlayerFocus 0 keeps it at the centre.
			Vector3 pivot = new Vector3(Globals.GraphicsDevice.Viewport.Width / 2f, 0f, Globals.GraphicsDevice.Viewport.Height / 2f);
			pivot -= new Vector3(Globals.Game.Camera.CurrentX - Globals.Game.Player.Position.X, 0f, Globals.Game.Camera.CurrentY - Globals.Game.Player.Position.Y) * Globals.Game.Camera.XScale * parallax.PlayerFocus;
			Vector3 scale = new Vector3(texture.Width, 1f, texture.Height);
			effect.Parameters["AlbedoTexture"].SetValue(texture);
			effect.Parameters["TextureTransform"].SetValue(new Vector4(0f, 0f, 1f, 1f));
			if (parallax.RenderingMode == ParallaxScrolling.ParallaxMode.Foreground)
			{
				// Foreground layers get an extra -1024 in render Y on WorldPositionOffset,
				// restored after their copies are drawn.
				effect.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset() + new Vector3(0f, -1024f, 0f));
			}
			Matrix cameraMatrix = Globals.Game.Camera.GetMatrix();
			// Copy n is scaled by Scale^n and has its translation multiplied by ScrollX^n and
			// ScrollY^n; with Scale 0.9, copy 2 is drawn at 0.81 size.
			for (int index = parallax.StartIndex; index <= parallax.EndIndex; index++)
			{
				Matrix matrix = Matrix.CreateScale(scale);
				if (!disableParallax)
				{
					// The camera translation is scaled about the pivot by subtracting it, scaling,
					// then adding it back.
					matrix.Translation = cameraMatrix.Translation.ToXzy();
					matrix.Translation -= pivot;
					float copyScale = MathF.Pow(parallax.Scale, index);
					matrix *= Matrix.CreateScale(copyScale, 1f, copyScale);
					matrix.Translation += pivot;
					matrix.Translation *= new Vector3((float)Math.Pow(parallax.ScrollX, index), 0f, (float)Math.Pow(parallax.ScrollY, index));
					Vector3 screenPoint = matrix.Translation;
					screenPoint = screenPoint.ToXzy();
					screenPoint.Z = 0f;
					// The result is treated as a screen point at depth 0 and unprojected with
					// identity view and world; its Y is folded into Z so the copy lies at render Y
					// 0.
					Vector3 unprojected = _graphics.Viewport.Unproject(screenPoint, _cameraProjection, Matrix.Identity, Matrix.Identity);
					matrix.Translation = new Vector3(unprojected.X, 0f, unprojected.Z - unprojected.Y);
				}
				// These offsets apply with or without parallax; Height raises the layer in render
				// Y and shifts it by the same amount along Z.
				matrix.Translation += new Vector3(overlayer.Offset.X + parallax.OffsetX, parallax.Height, overlayer.Offset.Y + parallax.OffsetY + parallax.Height);
				effect.Parameters["World"].SetValue(matrix);
				effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
				foreach (EffectPass pass in effect.CurrentTechnique.Passes)
				{
					pass.Apply();
					_graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
				}
			}
			if (parallax.RenderingMode == ParallaxScrolling.ParallaxMode.Foreground)
			{
				effect.Parameters["WorldPositionOffset"]?.SetValue(GetWorldPositionOffset());
			}
		}
	}

	/// <summary>
	/// Draws ground items, then looted items, as sprite quads on _entityPlaneVBuffer, applying only
	/// the first effect pass; returns early when both collections are empty.
	/// </summary>
	public static void DrawWorldItems(Effect effect)
	{
		if (GameState.WorldItems.Count == 0 && GameState.LootedWorldItems.Count == 0)
		{
			return;
		}
		effect.Parameters["TintColor"]?.SetValue(Vector4.One);
		effect.Parameters["NormalMatrix"]?.SetValue(Matrix.Identity);
		effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
		effect.Parameters["Emissiveness"]?.SetValue(0);
		// Highlight is set only for ground items and only when the setting is on; it is cleared
		// before the looted loop.
		if (GameUserSettings.GameplaySettings.HighlightItems)
		{
			effect.Parameters["Highlight"]?.SetValue(1);
		}
		EffectPass pass = effect.CurrentTechnique.Passes[0];
		RectangleF screenArea = ScreenArea;
		_graphics.SetVertexBuffer(_entityPlaneVBuffer);
		foreach (ClientWorldItemModel groundItem in GameState.WorldItems.Values)
		{
			WorldItemModel worldItem = groundItem.WorldItem;
			if (!screenArea.Contains(worldItem.Position.ToScreenSpace()))
			{
				continue;
			}
			Icon icon = groundItem.Icon.GetIconOrDefault();
			SpriteSheet spriteSheet = icon.SpriteSheet;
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
			effect.Parameters["AlbedoTexture"]?.SetValue(spriteSheet.Texture);
			effect.Parameters["TextureTransform"]?.SetValue(spriteSheet.GetVectorFrame(icon.Frame));
			effect.Parameters["InvTextureSize"]?.SetValue(new Vector2(1f / spriteSheet.Texture.Width, 1f / spriteSheet.Texture.Height));
			Vector3 position = worldItem.Position.ToXzy();
			// Items sit 6 units forward in render Z before bob and depth jitter are added.
			Vector3 translation = new Vector3(0f, 0f, 6f);
			int idHash = worldItem.Id.GetHashCode();
			if (groundItem.DropShadow)
			{
				// The bob is 1 + sin(5t + phase), so it ranges from 0 to 2, and the id hash gives
				// each item its own phase. Rounding snaps it to whole screen pixels: with
				// CameraScale 3, 1.4 becomes round(4.2) / 3 ≈ 1.333.
				translation.Y += 1f + (float)Math.Sin(Globals.GameTime.TotalGameTime.TotalSeconds * 5.0 + idHash % 3141.592653589793);
				translation.Y = MathF.Round(translation.Y * Globals.CameraScale) / Globals.CameraScale;
			}
			// The hash divided by about 2^32 lies in 0..1, so the offset falls between -1 and 1
			// and stays fixed for an item, giving overlapping items a steady draw depth.
			float depthOffset = 2f * (TileRandom.Hash((uint)(idHash ^ 1)) / 4.2949673E+09f - 0.5f);
			translation.Z += depthOffset;
			position += translation;
			// _world is shared scratch storage; DrawAt only replaces its translation, so this
			// scale holds for every copy of the item.
			Matrix.CreateScale(spriteSheet.SpriteWidth, spriteSheet.SpriteHeight, 1f, out _world);
			_world.Translation = position;
			// Sugar25 items get an extra draw slightly back and down; when DownEdge draws its edge
			// effect, the normal stack is skipped.
			if (worldItem.Type == WorldItemModel.WorldItemType.Sugar25)
			{
				DrawAt(position + new Vector3(0f, -0.1f, -0.1f));
				if (DownEdge(ref position, worldItem, spriteSheet))
				{
					continue;
				}
			}
			// StackCount 1 gives one quad, 2 gives two offset quads, and any other count, 0
			// included, gives three.
			if (worldItem.StackCount == 1)
			{
				DrawAt(position);
				continue;
			}
			if (worldItem.StackCount == 2)
			{
				DrawAt(position + new Vector3(1f, 0f, 0f));
				DrawAt(position + new Vector3(-2f, 1f, -1f));
				continue;
			}
			DrawAt(position);
			DrawAt(position + new Vector3(-2f, 1f, -1f));
			DrawAt(position + new Vector3(1f, 1f, -2f));
		}
		effect.Parameters["Highlight"]?.SetValue(0f);
		foreach (LootedWorldItemModel lootedItem in GameState.LootedWorldItems.Values)
		{
			WorldItemModel worldItem = lootedItem.WorldItem;
			if (!screenArea.Contains(worldItem.Position.ToScreenSpace()))
			{
				continue;
			}
			Icon icon = lootedItem.Icon.GetIconOrDefault();
			SpriteSheet spriteSheet = icon.SpriteSheet;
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
			effect.Parameters["AlbedoTexture"]?.SetValue(spriteSheet.Texture);
			effect.Parameters["TextureTransform"]?.SetValue(spriteSheet.GetVectorFrame(icon.Frame));
			effect.Parameters["InvTextureSize"]?.SetValue(new Vector2(1f / spriteSheet.Texture.Width, 1f / spriteSheet.Texture.Height));
			// Progress is LootingTimer over 0.3 seconds, so a timer of 0.15 gives 0.5 before
			// BackIn easing; scale = 1 - progress then shrinks the item.
			float progress = lootedItem.LootingTimer / 0.3f;
			progress = InterpolationHelper.BackIn(progress);
			float scale = 1f - progress;
			Vector3 position = worldItem.Position.ToXzy();
			Vector3 translation = new Vector3(0f, 0f, 6f);
			int idHash = worldItem.Id.GetHashCode();
			translation.Y += 1f + (float)Math.Sin(Globals.GameTime.TotalGameTime.TotalSeconds * 5.0 + idHash % 3141.592653589793);
			translation.Y = MathF.Round(translation.Y * Globals.CameraScale) / Globals.CameraScale;
			float depthOffset = 2f * (TileRandom.Hash((uint)(idHash ^ 1)) / 4.2949673E+09f - 0.5f);
			translation.Z += depthOffset;
			// Bob, lift and depth offsets shrink with the sprite, so the item also pulls in
			// towards its base position.
			translation *= scale;
			position += translation;
			Matrix.CreateScale(spriteSheet.SpriteWidth * scale, spriteSheet.SpriteHeight * scale, 1f, out _world);
			_world.Translation = position;
			if (worldItem.Type == WorldItemModel.WorldItemType.Sugar25)
			{
				DrawAt(position + new Vector3(0f, -0.1f, -0.1f));
				if (DownEdge(ref position, worldItem, spriteSheet, scale))
				{
					continue;
				}
			}
			if (worldItem.StackCount == 1)
			{
				DrawAt(position);
				continue;
			}
			if (worldItem.StackCount == 2)
			{
				DrawAt(position + new Vector3(1f, 0f, 0f));
				DrawAt(position + new Vector3(-2f, 1f, -1f));
				continue;
			}
			DrawAt(position);
			DrawAt(position + new Vector3(-2f, 1f, -1f));
			DrawAt(position + new Vector3(1f, 1f, -2f));
		}
		// Replaces only the translation of the shared _world and draws with the first pass
		// captured above.
		void DrawAt(Vector3 offset)
		{
			_world.Translation = offset;
			effect.Parameters["World"].SetValue(_world);
			pass.Apply();
			_graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
		}
		// Returns true once it has drawn the edge effect, so the caller skips its normal stack.
		// Returns false while a save slot loads, when the edge kind is outside 0..1, or when the
		// item is more than 9 units from the tile edge.
		bool DownEdge(ref Vector3 offset, WorldItemModel item, SpriteSheet sheet, float scale = 1f)
		{
			if (SaveSlotIsLoading)
			{
				return false;
			}
			int edgeKind = World.World.DownEdge2D(item.Position.X, item.Position.Y);
			if (edgeKind > 1 || edgeKind < 0)
			{
				return false;
			}
			float distanceToEdge = World.World.DistToTileEdge2D(item.Position.X, item.Position.Y);
			if (distanceToEdge > 9f)
			{
				return false;
			}
			// Distances 0 to 9 give heights 11 to 20 after truncation; fade smooths that height
			// mapped across 0..20.
			int height = (int)(distanceToEdge + 11f);
			float fade = CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(height, 0f, 20f));
			float rowStart = 0f;
			// Rows step from 3 down by 1/CameraScale, so CameraScale 2 gives 3, 2.5, … 0.5 (six
			// rows); rowStart adds up the steps and height drops by one per row.
			for (float step = 3f; step > 0f; step -= 1f / Globals.CameraScale)
			{
				float rowOffset = rowStart + step;
				int remaining;
				// Each inner pass draws with a translation-only world at Z + 3, then sets the
				// FlashColor alpha and a scaled World for the row.
				for (remaining = (int)(height + rowOffset); remaining >= 0; remaining--)
				{
					Matrix.CreateTranslation(offset.X, 0f, offset.Z + 3f, out _world);
					effect.Parameters["World"].SetValue(_world);
					pass.Apply();
					_graphics.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
					// Alpha is GetAlphaWithHeight(height + step), halved and multiplied by the
					// edge fade.
					float alpha = GetAlphaWithHeight(height + step) * 0.5f * fade;
					effect.Parameters["FlashColor"]?.SetValue(new Vector4(1f, 1f, 1f, alpha));
					Matrix.CreateScale(sheet.SpriteWidth * scale, sheet.SpriteWidth * scale, 1f, out _world);
					_world.Translation = offset + new Vector3(0f, rowOffset - 1f, 3f);
					effect.Parameters["World"].SetValue(_world);
				}
				rowStart += step;
				height--;
			}
			// FlashColor is cleared so later draws do not inherit the white flash.
			effect.Parameters["FlashColor"]?.SetValue(Vector4.Zero);
			return true;
		}
	}

	/// <summary>
	/// Batches crops through ParticleBatchRenderer: flat (Horizontal) stages first on the
	/// horizontal plane, then upright stages on the entity plane. Returns without drawing in Old or
	/// Interior world mode or when there are no crops.
	/// </summary>
	public static void DrawCrops(Effect effect)
	{
		Dictionary<Point, ClientCropModel> crops = GameState.Crops;
		if (WorldHandler.Mode == WorldHandler.WorldMode.Old)
		{
			return;
		}
		if (WorldHandler.Mode == WorldHandler.WorldMode.Interior)
		{
			return;
		}
		if (crops.Count == 0)
		{
			return;
		}
		// Culling works in tile units: the camera hitbox is scaled by InverseTileSize and grown by
		// the given margins, 4 tiles on the last one.
		RectangleF tileArea = Globals.Game.Camera.HitBox;
		tileArea *= SharedGlobals.InverseTileSize;
		tileArea.Inflate(1f, 1f, 1f, 4f);
		// Culling is off because negating M11 mirrors a sprite and reverses its winding; the
		// previous state is restored at the end.
		RasterizerState rasterizerState = _graphics.RasterizerState;
		_graphics.RasterizerState = RasterizerState.CullNone;
		RenderBatchedParticles particleBatchRenderer = ParticleBatchRenderer;
		particleBatchRenderer.Reset();
		particleBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedParticles._horizontalCenteredPlaneBufferIndex);
		ParticleBatchData batchData = new ParticleBatchData
		{
			TintColor = Vector4.One,
			NormalMatrix = Matrix.Identity
		};
		foreach (ClientCropModel crop in crops.Values)
		{
			if (!tileArea.Contains(crop.TilePosition.ToVector2()))
			{
				continue;
			}
			CropDisplayStage currentStage = crop.CurrentStage;
			if (!currentStage.Horizontal)
			{
				continue;
			}
			SpriteSheet sprite = currentStage.Sprite;
			if (sprite.NormalMap.Name != "media/rendering/basic_normal_map")
			{
				batchData.UseNormalMap = true;
				batchData.NormalTex = sprite.NormalMap;
			}
			else
			{
				batchData.UseNormalMap = false;
			}
			batchData.MetalTex = sprite.MetalMap;
			batchData.AlbedoTex = sprite.Texture;
			batchData.Transform = sprite.GetVectorFrame(crop.Animation.CurrentFrame);
			Vector3 translation = crop.WorldPosition.ToVector3Xz();
			translation.Y = crop.Height3D;
			translation += currentStage.Offset3D;
			// Jitter comes from Next(3, …) - 1, seeded by the tile coordinates, with XOR-altered
			// seeds for Z so the two axes differ.
			translation.X += TileRandomHelper.Instance.Next(3, crop.TilePosition.X, crop.TilePosition.Y) - 1f;
			translation.Z += TileRandomHelper.Instance.Next(3, crop.TilePosition.X ^ 3, crop.TilePosition.Y ^ 3) - 1f;
			translation.Y += 0.1f;
			translation.Z += 0.1f;
			// Flat crops scale along X and Z; upright crops below scale along X and Y.
			Matrix.CreateScale(sprite.SpriteWidth, 1f, sprite.SpriteHeight, out _world);
			// The mirror flip is picked per tile from a third seed unless DisableRandomSpriteFlip
			// is set.
			if (!crop.DisplayData.DisableRandomSpriteFlip && TileRandomHelper.Instance.Next(2, crop.TilePosition.X ^ 7, crop.TilePosition.Y ^ 7) == 1)
			{
				_world.M11 *= -1f;
			}
			_world.Translation = translation;
			effect.Parameters["World"]?.SetValue(_world);
			batchData.World = _world;
			particleBatchRenderer.PushQuad(_graphics, effect, batchData, 0, -1, true);
		}
		_graphics.SetVertexBuffer(_entityPlaneVBuffer);
		particleBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedParticles._entityPlaneVBufferIndex);
		foreach (ClientCropModel crop in crops.Values)
		{
			if (!tileArea.Contains(crop.TilePosition.ToVector2()))
			{
				continue;
			}
			CropDisplayStage currentStage = crop.CurrentStage;
			if (currentStage.Horizontal)
			{
				continue;
			}
			SpriteSheet sprite = currentStage.Sprite;
			if (sprite.NormalMap.Name != "media/rendering/basic_normal_map")
			{
				batchData.UseNormalMap = true;
				batchData.NormalTex = sprite.NormalMap;
			}
			else
			{
				batchData.UseNormalMap = false;
			}
			batchData.MetalTex = sprite.MetalMap;
			batchData.AlbedoTex = sprite.Texture;
			batchData.Transform = sprite.GetVectorFrame(crop.Animation.CurrentFrame);
			Vector3 translation = crop.WorldPosition.ToVector3Xz();
			translation.Y = crop.Height3D;
			// Upright crops sit 8 units further in render Z and also take the crop's own
			// DisplayData offset.
			translation.Z += 8f;
			translation += crop.DisplayData.Offset3D;
			translation += currentStage.Offset3D;
			translation.X += TileRandomHelper.Instance.Next(3, crop.TilePosition.X, crop.TilePosition.Y) - 1f;
			translation.Z += TileRandomHelper.Instance.Next(3, crop.TilePosition.X ^ 3, crop.TilePosition.Y ^ 3) - 1f;
			Matrix.CreateScale(sprite.SpriteWidth, sprite.SpriteHeight, 1f, out _world);
			if (!crop.DisplayData.DisableRandomSpriteFlip && TileRandomHelper.Instance.Next(2, crop.TilePosition.X ^ 7, crop.TilePosition.Y ^ 7) == 1)
			{
				_world.M11 *= -1f;
			}
			Vector3 playerPosition = Globals.Game.Player.Position;
			// The distance is measured in game axes because translation is in render axes. The
			// lean is up to pi/16 within 18 units and fades in over the 6 units of sideways
			// offset.
			float distance = Vector3.Distance(playerPosition, translation.ToXzy());
			float leanRange = 18f;
			float maxLean = MathF.PI / 16f;
			if (distance < leanRange)
			{
				float offsetX = playerPosition.X - translation.X;
				// The Z lean follows the sign of the player's sideways offset. At distance 9 the
				// range factor is 0.5 before smoothing, so the lean at full sideways offset is
				// about half of pi/16.
				Matrix.CreateRotationZ(maxLean * CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(distance, leanRange, 0f)) * Math.Sign(offsetX) * CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(Math.Abs(offsetX), 0f, 6f)), out var rotation);
				Matrix.Multiply(ref _world, ref rotation, out _world);
				// Game Y is compared with render Z because translation is held in render axes.
				float offsetY = playerPosition.Y - translation.Z;
				// The X tilt is half strength, opposite to the sign of offsetY, and fades out as
				// sideways offset grows from 0 to 6, so it acts mostly when the player is straight
				// above or below.
				Matrix.CreateRotationX(maxLean * 0.5f * CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(distance, leanRange, 0f)) * (0f - Math.Sign(offsetY)) * CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(Math.Abs(offsetY), 0f, 6f)) * CandideMathHelper.Smooth(CandideMathHelper.From0To1Between(Math.Abs(offsetX), 6f, 0f)), out rotation);
				Matrix.Multiply(ref _world, ref rotation, out _world);
			}
			_world.Translation = translation;
			batchData.World = _world;
			particleBatchRenderer.PushQuad(_graphics, effect, batchData, 0, 2, true);
		}
		// SubmitBatch draws all quads pushed in both loops; the saved rasterizer state is restored
		// only after it.
		particleBatchRenderer.SetActiveReferenceQuadIndex(RenderBatchedParticles._horizontalCenteredPlaneBufferIndex);
		particleBatchRenderer.SubmitBatch(_graphics, effect);
		_graphics.RasterizerState = rasterizerState;
	}
}
