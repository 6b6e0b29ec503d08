using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;
using Shared.Entity;

namespace Shared.Collision;

/// <summary>
/// Spatial index of static terrain shapes; all queries share one QueryRectBox, so calls must not
/// overlap or nest.
/// </summary>
public class CollisionTerrainGroup
{
	public readonly AabbTree<CollisionSpecialGroupLeaf> StaticTree;
	private readonly QueryRectBox _queryRectBox = new QueryRectBox();

	/// <summary>
	/// Shared instance; Add or Clear on it changes it for every user.
	/// </summary>
	public static CollisionTerrainGroup Empty = new CollisionTerrainGroup(0);
	public CollisionTerrainGroup(int initialCapacity = 0)
	{
		StaticTree = new AabbTree<CollisionSpecialGroupLeaf>(initialCapacity, 0, 0);
	}

	/// <summary>
	/// The leaf stores position plus shape offset, while the tree box is built from the raw
	/// position.
	/// </summary>
	public void Add(CollisionShape shape, Vector2 position, float z, CollisionMasks mask)
	{
		var leaf = new CollisionSpecialGroupLeaf()
		{
			Type = CollisionSpecialGroupLeaf.CollisionType.Terrain,
			Position = position + shape.Offset,
			Z = z,
			Mask = mask,
			Shape = shape,
		};

		// The bounding box comes from the position without the offset, the same way the queries
		// below build theirs.
		RectangleF bb = shape.GetBoundingBoxRectangle(position);
		leaf.LeafId = StaticTree.Add(bb, leaf);
	}

	/// <summary>
	/// Copies every leaf of another group, moved by offset; the source group is left unchanged.
	/// </summary>
	public void Add(CollisionTerrainGroup group, Vector2 offset)
	{
		foreach (var leaf in group.StaticTree)
		{
			// leaf.Position already holds the shape offset, and Add adds it again, so it is taken
			// off here first.
			Add(leaf.Shape, leaf.Position - leaf.Shape.Offset + offset, leaf.Z, leaf.Mask);
		}
	}

	public void Clear()
	{
		StaticTree.Clear();
	}

	/// <summary>
	/// Adds every terrain hit for the shape at position to resultList; the list is not cleared
	/// here.
	/// </summary>
	public void GetAllCollisions(Vector3 position, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> resultList, Vector2 offset = default)
	{
		var position2 = position.ToVector2();

		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = shape.GetBoundingBoxRectangle(position2 - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		// Reset only swaps the tree query into the shared box, so the helper must finish using it
		// before the next query.
		_queryRectBox.Reset(leafEnum);
		CollisionHelper.GetAllCollisions(position, shape, mask, stepHeight, resultList, offset, _queryRectBox);
	}
	/// <summary>
	/// Same as above, but also passes the vector back to the previous position so the helper can
	/// use the direction of movement.
	/// </summary>
	public void GetAllCollisions(Vector3 position, Vector2 currentPosToPreviousPos, CollisionShape shape, CollisionMasks mask, float stepHeight, List<CollisionData> resultList, Vector2 offset = default)
	{
		var position2 = position.ToVector2();

		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = shape.GetBoundingBoxRectangle(position2 - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		_queryRectBox.Reset(leafEnum);
		CollisionHelper.GetAllCollisions(position, currentPosToPreviousPos, shape, mask, stepHeight, resultList, offset, _queryRectBox);
	}

	/// <summary>
	/// Returns the first terrain hit for a projectile, or null if there is none; only the 2D
	/// footprint is queried, and Z goes to the helper.
	/// </summary>
	public CollisionData? CheckProjectileVsTerrainCollision(Vector3 position, CollisionShape shape, CollisionMasks mask, Vector2 offset)
	{
		Vector2 position2 = position.ToVector2();

		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = shape.GetBoundingBoxRectangle(position2 - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		_queryRectBox.Reset(leafEnum);
		return CollisionHelper.CheckProjectileVsTerrainCollision(position2, position.Z, shape, mask, offset, _queryRectBox);
	}

	/// <summary>
	/// The query uses only the destination; position and velocity are updated in place by the
	/// helper.
	/// </summary>
	public void CheckParticlesVsTerrainCollision(ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape collisionShape, Vector2 offset)
	{
		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);

		_queryRectBox.Reset(leafEnum);
		CollisionHelper.CheckParticlesVsTerrainCollision(ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, _queryRectBox);
	}

	/// <summary>
	/// Chooses between a stepped sweep for long moves and one box query for short ones.
	/// </summary>
	public void CheckEntityVsTerrainCollision(EntityWrapper wrapper, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape collisionShape, Vector2 offset)
	{
		Vector2 distanceToMove = nextPosition - position;

		//if they distance is greater than half of the width of the object
		//then it might go through walls, so we have to do the other raycast version
		//which can actually prevent going through walls
		if (distanceToMove.LengthSquared() >= collisionShape.BoundingBox.Width * collisionShape.BoundingBox.Width / 4f)
		{
			// The stepped version gets the whole tree and does its own queries.
			CollisionHelper.CheckEntityVsTerrainCollisionInSteps(wrapper, ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, StaticTree);
			return;
		}

		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
		// The box covers both start and end, so walls crossed on a short move are still found.
		r.Union(collisionShape.GetBoundingBoxRectangle(position - offset));
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);

		_queryRectBox.Reset(leafEnum);
		CollisionHelper.CheckEntityVsTerrainCollisionNormal(wrapper, ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, _queryRectBox);
	}

	/// <summary>
	/// Same split as for entities, but the short path queries only the destination box.
	/// </summary>
	public void CheckMovableObjectVsTerrainCollision(float dt, ref Vector2 position, ref Vector3 velocity, Vector2 nextPosition, float z, CollisionMasks mask, CollisionShape collisionShape, Vector2 offset)
	{
		Vector2 distanceToMove = nextPosition - position;

		//if they distance is greater than half of the width of the object
		//then it might go through walls, so we have to do the other raycast version
		//which can actually prevent going through walls
		if (distanceToMove.LengthSquared() >= collisionShape.BoundingBox.Width * collisionShape.BoundingBox.Width / 4f)
		{
			CollisionHelper.CheckMovableObjectVsTerrainCollisionInSteps(dt, ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, StaticTree);
			return;
		}

		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = collisionShape.GetBoundingBoxRectangle(nextPosition - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		_queryRectBox.Reset(leafEnum);
		CollisionHelper.CheckMovableObjectVsTerrainCollisionNormal(ref position, ref velocity, nextPosition, z, mask, collisionShape, offset, _queryRectBox);
	}

	/// <summary>
	/// Returns true on any terrain overlap; uses the shared QueryRectBox.
	/// </summary>
	public bool CheckForCollision(Vector2 position2, float z, CollisionShape shape, CollisionMasks mask, Vector2 offset)
	{
		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = shape.GetBoundingBoxRectangle(position2 - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		_queryRectBox.Reset(leafEnum);

		return CollisionHelper.CheckForTerrainCollision(position2, z, shape, mask, offset, _queryRectBox);
	}
	/// <summary>
	/// Takes a caller-owned QueryRectBox so checks can run without touching the shared one.
	/// </summary>
	public bool CheckForCollision(QueryRectBox queryRectBox, Vector2 position2, float z, CollisionShape shape, CollisionMasks mask, Vector2 offset)
	{
		//setup enumerator that takes all the leafs
		//from the static tree that are relevant to this collision shape
		RectangleF r = shape.GetBoundingBoxRectangle(position2 - offset);
		AabbTree<CollisionSpecialGroupLeaf>.QueryRect leafEnum = StaticTree.QueryFast(r);
		
		queryRectBox.Reset(leafEnum);

		return CollisionHelper.CheckForTerrainCollision(position2, z, shape, mask, offset, queryRectBox);
	}
	

	/// <summary>
	/// Only empties the tree; the group can still be used afterwards.
	/// </summary>
	public void Dispose()
	{
		StaticTree.Clear();
	}
}
