/*
 * Searches the outdoor world for a walkable path between two points, using a weighted A* on a grid
 * of StepSize offsets. SetSearchingEntity must run first: AddNeighbor reads the entity, its
 * collision shape and group, and the tile array that it stores. Each FindPath call clears and
 * reuses the static queue and visited map. AddNeighbor fills the queue with nodes that pass tile
 * and entity collision checks. BuildPath walks the visited map backwards from the chosen node and
 * merges near-collinear points. When the goal is not reached, the output still holds a partial
 * path toward the most promising node.
 */
using DorleZa.Shared.Collision;
using Calratec.World;
using Shared.Collision;
using Shared.Data;
using Shared.Entity;
using Shared.Models;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObteRa.Models.Worlds;

namespace Calratec.GameModels.Managers;

public static class ClientPathFindManager
{
	/// <summary>
	/// Nodes are stored by value and link to their parent through a rounded position key rather
	/// than a reference. Visited maps those keys to the best node found for each key.
	/// </summary>
	private static readonly PriorityQueue<PathFindNode2, float> SearchQueue = new();
	private static readonly Dictionary<Vector2, PathFindNode2> Visited = new();
	private static readonly List<Vector2> TemporaryPathStorage = new();

	/// <summary>
	/// Length of each move and also the distance at which the goal counts as reached.
	/// </summary>
	public static float StepSize = 16;

	public static Vector2 StartPos;
	public static Vector2 EndPos;

	public static EntityWrapper Entity = null;
	public static EntityWrapper TargetEntity;
	public static CollisionShape SearchCollisionShape = null;
	/// <summary>
	/// Half extents of the collision box tested around each candidate point. SetSearchingEntity
	/// overwrites this value.
	/// </summary>
	public static Vector2 SearchCollisionHalfSize = new(7);
	public static CollisionSpecialGroup EntityCollisions = null;
	public static WorldTile[,] Tiles;

	public static bool FindPath(Vector2 start, Vector2 end, List<Vector2> reversePathOut)
	{
		// Searches run only in outdoor worlds, and both endpoints must lie inside the world
		// bounds.
		if (GameState.CurrentWorld.Type != WorldModel.WorldType.Outdoor)
			return false;
		
		ChunkedWorld? world = ExteriorWorldHandler.World;

		if (world is null)
			return false;

		if (!world.CheckBounds(start))
			return false;

		if (!world.CheckBounds(end))
			return false;

		StartPos = start;
		EndPos = end;

		PathFindNode2 firstNode = new()
		{
			Previous = start,
			Pos = start,
			Distance = 0,
			Heuristic = Heuristic(start)
		};

		SearchQueue.Clear();
		Visited.Clear();
		// The priority is the cost so far plus the heuristic, so the cheapest estimated total is
		// dequeued first.
		SearchQueue.Enqueue(firstNode, firstNode.Distance + firstNode.Heuristic);

		PathFindNode2 visitingNode = firstNode;
		bool foundPath = false;

		while (SearchQueue.Count > 0)
		{
			visitingNode = SearchQueue.Dequeue();
			Vector2 currentPos = visitingNode.Pos;

			// Nodes more than 50 steps away from the goal in Manhattan distance are skipped. With
			// StepSize 16, that limit is 800 units.
			if(Distance(currentPos, EndPos) > 50*StepSize)
				continue;

			// The search stops after more than 300 distinct keys have been recorded. The fallback
			// below then picks a partial path.
			if (Visited.Count > 300)
				break;

			// Positions are scaled by a quarter and rounded, so nearby points share one key. For
			// example, (17.9, 32) becomes (4.475, 8), which rounds to (4, 8).
			Vector2 visitedPosCacheKey = Vector2.Round(currentPos * 0.25f);

			if (Visited.TryGetValue(visitedPosCacheKey, out var existingNode))
			{
				// Duplicates can sit in the queue because AddNeighbor never checks Visited. A
				// later copy is kept only if it is strictly cheaper.
				if (existingNode.Distance <= visitingNode.Distance)
					continue;
			}

			Visited[visitedPosCacheKey] = visitingNode;

			// Because the search stops within one step of the goal, the direction computed below
			// is never normalized from a zero vector.
			if (Vector2.Distance(currentPos, EndPos) <= StepSize)
			{
				foundPath = true;
				break;
			}

			float step = StepSize;

			// A direct step toward the goal is tried besides the four axis steps. Its result is
			// not used for diagonals.
			AddNeighbor(
				currentPos + Vector2.Normalize(end - currentPos) * step,
				visitingNode,
				step);

			bool left = AddNeighbor(
				new Vector2(currentPos.X - step, currentPos.Y),
				visitingNode,
				step);

			bool right = AddNeighbor(
				new Vector2(currentPos.X + step, currentPos.Y),
				visitingNode,
				step);

			bool up = AddNeighbor(
				new Vector2(currentPos.X, currentPos.Y - step),
				visitingNode,
				step);

			bool down = AddNeighbor(
				new Vector2(currentPos.X, currentPos.Y + step),
				visitingNode,
				step);
			
			// A diagonal is tried only when both orthogonal steps next to it passed, so the path
			// never cuts a blocked corner. Diagonals cost 1.5 steps.
			if (left && up)
			{
				AddNeighbor(
					new Vector2(currentPos.X - step, currentPos.Y - step),
					visitingNode,
					step * 1.5f);
			}

			if (right && down)
			{
				AddNeighbor(
					new Vector2(currentPos.X + step, currentPos.Y + step),
					visitingNode,
					step * 1.5f);
			}

			if (right && up)
			{
				AddNeighbor(
					new Vector2(currentPos.X + step, currentPos.Y - step),
					visitingNode,
					step * 1.5f);
			}

			if (left && down)
			{
				AddNeighbor(
					new Vector2(currentPos.X - step, currentPos.Y + step),
					visitingNode,
					step * 1.5f);
			}
		}

		if (foundPath)
		{
			BuildPath(reversePathOut, visitingNode);
			return true;
		}


		// The fallback picks the visited node with the lowest value of 1.1 times its distance to
		// the goal minus its distance from the start. It then returns false along with that node's
		// path.
		PathFindNode2 bestNode = visitingNode;
		float diff = bestNode.Heuristic - Vector2.Distance(start, bestNode.Pos);

		foreach (PathFindNode2 node in Visited.Values)
		{
			float nodeDiff = node.Heuristic - Vector2.Distance(start, node.Pos);

			if (nodeDiff < diff)
			{
				bestNode = node;
				diff = nodeDiff;
			}
		}

		BuildPath(reversePathOut, bestNode);
		return false;
	}

	//Determine path from last generated node
	private static void BuildPath(List<Vector2> pathOut, PathFindNode2 node)
	{
		TemporaryPathStorage.Clear();

		// The walk starts at the given node and follows Previous keys back toward the first node.
		// Only the first node has Previous equal to its own position. Points are collected
		// goal-side first, so the output is in reverse order.
		while (node.Previous != node.Pos)
		{
			Vector2 cur = node.Pos;

			if (!Visited.TryGetValue(node.Previous, out node))
				return;

			if (cur == node.Pos)
				break;

			TemporaryPathStorage.Add(cur);
		}

		pathOut.Clear();

		if (TemporaryPathStorage.Count == 0)
			return;

		// StartPos is added last because the loop stops before it would add the first node.
		TemporaryPathStorage.Add(StartPos);

		for (int i = 0; i < TemporaryPathStorage.Count; i++)
		{
			if (i == TemporaryPathStorage.Count - 1)
			{
				pathOut.Add(TemporaryPathStorage[i]);
				break;
			}

			Vector2 pos = TemporaryPathStorage[i];
			Vector2 dir = TemporaryPathStorage[i + 1] - pos;

			if (dir == Vector2.Zero)
				return;

			dir.Normalize();
			pathOut.Add(pos);

			int j = i + 2;
			for (; j < TemporaryPathStorage.Count; j++)
			{
				Vector2 nextPos = TemporaryPathStorage[j];
				if (nextPos == pos)
					break;

				Vector2 nextDir = nextPos - pos;
				nextDir.Normalize();

				// A dot product below 0.996 means the heading turned by more than about 5 degrees.
				// At that point the current run of collinear points ends.
				if (Vector2.Dot(dir, nextDir) < 0.996f)
					break;

				pos = nextPos;
			}

			if (j >= TemporaryPathStorage.Count)
				break;

			// After the loop's increment, i becomes j - 1, the last point that was still aligned.
			// The skipped middle points are dropped. For example, (0,0), (16,0), (32,0), (32,16)
			// emits (0,0) and then continues from (32,0).
			i = j - 2;
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
	private static bool AddNeighbor(Vector2 point, PathFindNode2 previous, float cost)
	{
		ChunkedWorld? world = ExteriorWorldHandler.World;
		WorldTile[,] tiles = Tiles;

		// Every tile touched by the box around the point must lie inside the world and have no
		// Collision structure flag.
		Point tileMin = world.WorldToTilePosition(point - SearchCollisionHalfSize);

		if (tileMin.X < 0)
			return false;
		if (tileMin.Y < 0)
			return false;

		Point tileMax = world.WorldToTilePosition(point + SearchCollisionHalfSize);

		if (tileMax.X >= world.WorldSize.X)
			return false;
		if (tileMax.Y >= world.WorldSize.Y)
			return false;

		for (int y = tileMin.Y; y <= tileMax.Y; y++)
		{
			for (int x = tileMin.X; x <= tileMax.X; x++)
			{
				if (!CanVisitTile(tiles[x, y].Structure))
					return false;
			}
		}

		// Entities are checked at the searching entity's height plus its step height. The
		// searching entity and TargetEntity are passed to the check as well.
		if (EntityCollisions.CheckForCollisionAtPosition(point, Entity.Position.Z + Entity.EntityStepHeight, SearchCollisionShape, CollisionMasks.None, Entity, TargetEntity))
			return false;

		// Previous stores the parent's rounded key so BuildPath can look the parent up in Visited.
		Vector2 cacheKey = Vector2.Round(previous.Pos * 0.25f);

		PathFindNode2 next = new()
		{
			Pos = point,
			Distance = previous.Distance + cost,
			Heuristic = Heuristic(point),
			Previous = cacheKey
		};

		SearchQueue.Enqueue(next, next.Distance + next.Heuristic);

		return true;
	}

	private static float Distance(Vector2 point, Vector2 other)
	{
		return Math.Abs(point.X - other.X) + Math.Abs(point.Y - other.Y);
	}

	private static float Heuristic(Vector2 point)
	{
		// The straight-line distance is multiplied by 1.1, which biases the search toward the goal
		// ahead of guaranteed shortest paths.
		return Vector2.Distance(point, EndPos) * 1.1f;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining | MethodImplOptions.AggressiveOptimization)]
	private static bool CanVisitTile(WorldTile.StructureType type)
	{
		return !TileDataBase.Structures[(int)type].Flags.HasFlags(StructureTileFlags.Collision);
	}

	public static void SetSearchingEntity(EntityWrapper entity)
	{
		Entity = entity;
		SearchCollisionShape = entity.Shape;
		// The half size is 45 percent of the bounding box. A 16 by 16 box gives 7.2, which tests a
		// box slightly smaller than the entity.
		SearchCollisionHalfSize = new Vector2(SearchCollisionShape.BoundingBox.Width, SearchCollisionShape.BoundingBox.Height) * 0.45f;
		EntityCollisions = entity.System.CollisionGroup;
		Tiles = GameState.WorldTiles;
	}
}
