/*
 * Turns one god's four column definitions into WorshipUnlock objects. Setup calls Row1 to Row4 in
 * order and converts each column's entries through SetupColumn into unlocks held in a static
 * staging list. It then links prerequisites and appends every unlock to the caller's list. Both
 * staging lists are static and cleared on each call, so two Setup calls must not overlap.
 */
using System;
using System.Collections.Generic;
using Shared.Models.Gods;

namespace Shared.Data.Worship;

public class GodWorshipSetupException : Exception
{
    public GodWorshipSetupException(string s) : base(s) {}
}

internal abstract class GodWorshipSetup
{
    /// <summary>
    /// Shared by all subclasses. Setup clears and refills these lists, and the local SetupColumn
    /// reads ReuseList through the closure.
    /// </summary>
    private static readonly List<WorshipSetupData> ReuseList = new();
    private static readonly List<WorshipUnlock> ReuseListWorships = new();

    internal abstract string IdPrefix { get; }
    internal abstract string God { get; }

    protected abstract void Row1(List<WorshipSetupData> column);
    protected abstract void Row2(List<WorshipSetupData> column);
    protected abstract void Row3(List<WorshipSetupData> column);
    protected abstract void Row4(List<WorshipSetupData> column);

    internal void Setup(List<WorshipUnlock> worshipUnlocks)
    {
        ReuseListWorships.Clear();

        string idPrefix = IdPrefix;
        string god = God;

        ReuseList.Clear();

        Row1(ReuseList);
        SetupColumn(0);

        ReuseList.Clear();

        Row2(ReuseList);
        SetupColumn(1);

        ReuseList.Clear();

        Row3(ReuseList);
        SetupColumn(2);

        ReuseList.Clear();

        Row4(ReuseList);
        SetupColumn(3);

        // Runs only after all four columns are built, so any RequirementForId can be resolved. The
        // target unlock gets RequiredId set to the id of the unlock that points at it. Every
        // unlock is then appended to worshipUnlocks in row order, then entry order.
        foreach (WorshipUnlock ditched in ReuseListWorships)
        {
            if (ditched.RequirementForId != null)
            {
                foreach (WorshipUnlock worshipUnlock in ReuseListWorships)
                {
                    if (ditched.RequirementForId != worshipUnlock.Id) continue;
                    worshipUnlock.RequiredId = ditched.Id;
                }
            }

            worshipUnlocks.Add(ditched);
        }

        void SetupColumn(int column)
        {
            // Has seven slots, so TierColumn must be between 0 and 6; any other value throws
            // IndexOutOfRangeException.
            bool[] columnsWithWorship = new bool[7]; // true, if there is a worship on that tier
            foreach (WorshipSetupData columnWorship in ReuseList)
            {
                if (columnsWithWorship[columnWorship.TierColumn])
                {
                    throw new GodWorshipSetupException($"Multiple worship unlocks on the same tier. Failed at {IdPrefix}{columnWorship.ShortId}");
                }
                columnsWithWorship[columnWorship.TierColumn] = true;

                // first level = 1, ... e.g. 1,1,2,2,3,3,4
                int requiredWorshipPoints = columnWorship.TierColumn switch
                {
                    0 or 1 => 1,
                    2 or 3 => 2,
                    4 or 5 => 3,
                    _ => 4,
                };

                // UiColumn is the row method's index (Row1 gives 0), while TierRow takes the
                // entry's TierColumn. For example, tier 3 gives a cost of 2 points.
                WorshipUnlock worshipUnlock = new WorshipUnlock
                {
                    Name = columnWorship.Name,
                    UiColumn = column,
                    Id = $"{idPrefix}{columnWorship.ShortId}",
                    TierRow = columnWorship.TierColumn,
                    GodId = god,
                    IconId = columnWorship.IconId,
                    RewardId = columnWorship.RewardId,
                    WorshipPointCost = requiredWorshipPoints,
                };

                if (columnWorship.UnlocksId != null)
                {
                    // The target is searched only among the current row's entries, so a chain
                    // cannot cross rows. The stored id gets the god's prefix so it matches the
                    // final unlock ids.
                    if (!ReuseList.Exists(w => w.ShortId == columnWorship.UnlocksId))
                    {
                        throw new GodWorshipSetupException($"Can't find unlock with ID {columnWorship.UnlocksId}");
                    }
                    worshipUnlock.RequirementForId = $"{idPrefix}{columnWorship.UnlocksId}";
                }

                ReuseListWorships.Add(worshipUnlock);
            }
        }
    }
}
