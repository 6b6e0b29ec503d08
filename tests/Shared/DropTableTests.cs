/*
 * Checks how DropTableSystem sorts a model's spawns. Spawns without a slot become standalone item
 * drops. Spawns that share a slot number are grouped under that slot, in the order given.
 */
using Shared.Models.DropTables;

namespace Tests.Shared;

public class DropTableTests
{
    [Fact]
    public void SpawnsWithoutASlotDropOnTheirOwnAndSlottedOnesShareTheirSlot()
    {
        var table = DropTableSystem.FromDropTableModel(new DropTableModel
        {
            DropTableItemSpawns =
            [
                new() { ItemId = "material:wheat", MinAmount = 1, MaxAmount = 3, SpawnChance = 100 },
                new() { ItemId = "seed:wheat", MinAmount = 1, MaxAmount = 1, SpawnChance = 70, Slot = 1 },
                new() { ItemId = "material:coal", MinAmount = 2, MaxAmount = 3, SpawnChance = 50, Slot = 2 },
                new() { ItemId = "(empty)", MinAmount = 1, MaxAmount = 1, SpawnChance = 30, Slot = 1 },
            ]
        });

        // Only the wheat has no slot, so it alone becomes a standalone drop, keeping its chance of
        // 100.
        var wheat = Assert.Single(table._itemDrops);
        Assert.Equal(("material:wheat", 1, 3, 100f), (wheat.ItemId, wheat.MinAmount, wheat.MaxAmount, wheat.Chance));
        // Slot 1 holds the seed and then the (empty) entry, in the order they were given.
        Assert.Equal(["seed:wheat", "(empty)"], table._dropTableSlots[1].ItemDrops.Select(drop => drop.ItemId));
        Assert.Equal("material:coal", Assert.Single(table._dropTableSlots[2].ItemDrops).ItemId);
    }
}
