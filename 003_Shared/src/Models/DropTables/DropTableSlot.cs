/*
 * Describes one drop table roll: a chance that nothing drops, and the item drops it can yield.
 */
namespace Shared.Models.DropTables;

public class DropTableSlot
{
    public float EmptyChance;
    public ItemDrop[] ItemDrops = [];
}
