/*
 * Removes the item, then inserts it at newIndex as counted after the removal; Move(0, 2) on
 * [A,B,C,D] gives [B,C,A,D].
 */
using System.Collections.Generic;

namespace Calratec.Toolkit
{
    public static class ListExtension
    {
        public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
        {
            var item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);
        }
    }
}
