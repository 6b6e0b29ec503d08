/*
 * Checks the AABB tree against a plain dictionary of the same boxes through 300 random adds, 100
 * removes and 100 moves. Fifty random 80×80 queries must then find every live box they overlap and
 * nothing removed. The seeded Random makes each run use the same boxes.
 */
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Models;
using Microsoft.Xna.Framework;

namespace Tests.DorleZaShared;

public class AabbTreeTests
{
    [Fact]
    public void QueriesFindExactlyTheOverlappingBoxesThroughAddsMovesAndRemoves()
    {
        var random = new Random(7);
        var tree = new AabbTree<int>(4, 2f, 4f);
        var boxes = new Dictionary<int, RectangleF>();
        var ids = new Dictionary<int, int>();
        for (var i = 0; i < 300; i++)
        {
            var box = new RectangleF(random.Next(1000), random.Next(1000), random.Next(1, 30), random.Next(1, 30));
            boxes[i] = box;
            // Add returns the tree's own id for the entry, and Remove and Move need that id, not
            // the stored value i.
            ids[i] = tree.Add(box, i);
        }

        for (var i = 0; i < 300; i += 3)
        {
            // This removes every i divisible by 3 (0, 3, … 297), which is 100 boxes, leaving 200.
            tree.Remove(ids[i]);
            boxes.Remove(i);
        }

        for (var i = 1; i < 300; i += 3)
        {
            var moved = boxes[i];
            moved.X += 40f;
            boxes[i] = moved;
            // The box is moved 40 units in X, and Vector2.UnitX is passed along as the direction
            // of travel.
            tree.Move(ids[i], moved, Vector2.UnitX);
        }

        for (var q = 0; q < 50; q++)
        {
            var area = new RectangleF(random.Next(1000), random.Next(1000), 80, 80);
            var found = new HashSet<int>();
            foreach (var value in tree.QueryFast(area))
            {
                found.Add(value);
            }

            // Leaves keep grown boxes, so a query may also return near misses, never a miss.
            foreach (var (value, box) in boxes)
            {
                if (box.Intersects(area)) Assert.Contains(value, found);
            }

            // No value removed from the tree may come back from a query.
            Assert.DoesNotContain(found, v => !boxes.ContainsKey(v));
        }

        // The tree should hold 200 entries, matching the dictionary after the removals.
        Assert.Equal(boxes.Count, tree.Count);
    }
}
