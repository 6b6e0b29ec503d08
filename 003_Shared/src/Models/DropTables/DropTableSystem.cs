namespace Shared.Models.DropTables;

/// <summary>
/// A drop table ready to roll: drops rolled each on its own, and slots of which each gives one of
/// its drops.
/// </summary>
public class DropTableSystem
{
    public ItemDrop[] _itemDrops = [];
    public Dictionary<int, DropTableSlot> _dropTableSlots = new();

    /// <summary>
    /// Spawns without a slot become independent drops; spawns with a slot are gathered per slot in
    /// the order they are listed.
    /// </summary>
    public static DropTableSystem FromDropTableModel(DropTableModel model)
    {
        var itemDrops = new List<ItemDrop>();
        var slots = new Dictionary<int, List<ItemDrop>>();
        foreach (var spawn in model.DropTableItemSpawns)
        {
            var drop = new ItemDrop(spawn.SpawnChance, spawn.MaxAmount, spawn.MinAmount, spawn.ItemId,
                spawn.DropTableId, spawn.PossibleItemAuras, spawn.ItemAuraId);
            if (spawn.Slot is not { } slot)
                itemDrops.Add(drop);
            else if (slots.TryGetValue(slot, out var slotDrops))
                slotDrops.Add(drop);
            else
                slots[slot] = [drop];
        }

        return new DropTableSystem
        {
            _itemDrops = itemDrops.ToArray(),
            _dropTableSlots = slots.ToDictionary(pair => pair.Key, pair => new DropTableSlot { ItemDrops = pair.Value.ToArray() })
        };
    }
}
