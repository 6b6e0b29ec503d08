/*
 * Describes a food source by new id, building id, inventory id, a 2D world position and a float
 * radius.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.FoodSources;

public class RegisterFoodSourceMessage
{
	public Guid NewId;
	public Guid BuildingId;
	public Guid InventoryId;
	public Vector2 WorldPosition;
	public float Radius;
}
