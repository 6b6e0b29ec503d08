/*
 * Builds an AabbTree of collision shapes from precomputed rectangles, sizing it by the list count
 * and adding each pair in list order.
 */
using System.Collections.Generic;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Models;

namespace DorleZa.Shared.Collision;

public class CollisionBroadPhase
{
    public AabbTree<CollisionShape> CollisionTree;

    public CollisionBroadPhase(List<(RectangleF, CollisionShape)> collisionTree)
    {
        CollisionTree = new AabbTree<CollisionShape>(collisionTree.Count, 2f, 4f);
        foreach ((RectangleF aabb, CollisionShape shape) in collisionTree)
        {
            CollisionTree.Add(aabb, shape);
        }
    }
}
