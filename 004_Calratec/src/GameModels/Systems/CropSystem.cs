/*
 * Advances animations only for crops whose tile lies within the camera view, converted to tile
 * units and widened by one tile per side.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Calratec.GameModels.Models;
using Calratec.World;
using Shared;

namespace Calratec.GameModels.Systems;

public static class CropSystem
{
	public static void Update(float dt)
	{
		var rec = Globals.Game.Camera.HitBox;
		rec *= SharedGlobals.InverseTileSize;
		rec.Inflate(1, 1, 1, 1);
		foreach (var (pos, crop) in GameState.Crops)
		{
			if (!rec.Contains(pos.ToVector2()))
				continue;
			crop.Animation.Update(dt);
		}
	}
}
