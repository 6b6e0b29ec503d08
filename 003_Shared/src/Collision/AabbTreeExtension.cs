using DorleZa.Shared.Models;

namespace DorleZa.Shared.Algorithms;

public static class AabbTreeExtension
{
    private static readonly RectangleF Everywhere = new(-1e30f, -1e30f, 2e30f, 2e30f);

    /// <summary>
    /// Every value of the tree, so a foreach can walk a whole tree.
    /// </summary>
    public static AabbTree<T>.QueryRect GetEnumerator<T>(this AabbTree<T> tree) => tree.QueryFast(Everywhere);
}
