using DorleZa.Shared.Collision;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Shared.Collision;

/// <summary>
/// One collision entry stored in the terrain tree; terrain leaves leave Entity null.
/// </summary>
public class CollisionSpecialGroupLeaf
{
	public enum CollisionType
	{
		Entity,
		Terrain,
	}
	public required CollisionType Type;

	public EntityWrapper? Entity = null;
	/// <summary>
	/// Incremental id for lookup
	/// </summary>
	public int IncId;//Inc ID use this to lookup Entity instead of EntityID
	/// <summary>
	/// This can be set to true if the entity that owns this
	/// will never move
	/// </summary>
	public bool Immovable = false;

	public required CollisionShape Shape;
	public required CollisionMasks Mask;
	public required Vector2 Position;
	public required float Z;

	/// <summary>
	/// Handle returned by the tree's Add, stored so the leaf can be found again.
	/// </summary>
	public int LeafId;
	
	public bool Removed;
}
