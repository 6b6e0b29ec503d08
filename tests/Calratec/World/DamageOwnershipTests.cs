/*
 * Checks that the client bridge applies a hit only when no other peer owns it, with no victim
 * passed either time.
 */
using Calratec.Combat;

namespace Tests.Calratec.World;

public class DamageOwnershipTests
{
    [Fact]
    public void OnlyTheCastersClientAppliesAHitOnSomeoneElse()
    {
        var bridge = ClientSpellManagerBridge.Instance;
        Assert.True(bridge.ShouldApplyDamage(ownedByOtherPeer: false, victim: null));
        Assert.False(bridge.ShouldApplyDamage(ownedByOtherPeer: true, victim: null));
    }
}
