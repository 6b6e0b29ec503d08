/*
 * Checks how a running aura merges a fresh application of the same kind. Applied builds each aura
 * state from its data in the same way, so two well-fed levels can be compared directly.
 */
using Shared.Aura.Args;
using Shared.Aura.State;
using Shared.Data;
using Shared.Models.Auras;

namespace Tests.Shared;

[Collection(SharedDataCollection.Name)]
public class AuraMergeTests(SharedDataFixture _)
{
    private static AuraBaseState Applied(string auraId)
    {
        var info = AuraDataBase.GetAuraOrMissing(auraId);
        // The state args come from GetStateArgs with an empty apply context.
        return new AuraBaseState(info.GetStateArgs(new ApplyAuraContext()), info.Id, info.AuraTypeId, info.InstanceTypeId,
            info.AuraTriggers, info.StackableAmount, info.AuraStatusTypeId, info.RemoveIfNoOwner, info.DoNotSave);
    }

    [Fact]
    public void AStrongerWellFedReplacesTheHealAndTimerButAWeakerOneDoesNot()
    {
        var current = Applied("aura:well_fed:1");
        // The time left is lowered so that a refresh to the full duration can be seen.
        current.TimeLeft = 100;

        Assert.True(current.Merge(Applied("aura:well_fed:3")));
        Assert.Equal(3, ((HealingOverTimeAuraArgs)current.CurrentArgs).HealingPerTick);
        // Merging a stronger level resets the timer to 600 and keeps a single stack.
        Assert.Equal(600, current.TimeLeft);
        Assert.Equal(1, current.StackAmount);

        current.TimeLeft = 100;
        // A weaker level is refused: Merge returns false and the heal and timer stay as they were.
        Assert.False(current.Merge(Applied("aura:well_fed:2")));
        Assert.Equal(3, ((HealingOverTimeAuraArgs)current.CurrentArgs).HealingPerTick);
        Assert.Equal(100, current.TimeLeft);
    }
}
