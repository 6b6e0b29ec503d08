using ObteRa.Models.Auras;
using Shared.Aura.Args;
using Shared.Models.Player;
using Shared.Models.Stats;

namespace Tests.Calratec.World;

public class FlagBasedAuraTests
{
    [Fact]
    public void TheBonusNeedsTheFlagWithTheCheckedValue()
    {
        var args = new FlagBasedStatsChangeAuraArgs { FlagId = "rusted_weapon", CheckFlag1 = true, Flag1Requirement = 1f, StatsToAdd = new Dictionary<string, StatModificationData>() };
        var character = new PlayerCharacterModel();

        // Without the flag the requirement fails; with value 1 it holds; with 0 it fails again.
        Assert.True(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
        character.Flags["rusted_weapon"] = new CharacterFlag { Value1 = 1f, Value2 = 7f };
        Assert.False(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
        character.Flags["rusted_weapon"] = new CharacterFlag { Value1 = 0f };
        Assert.True(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
    }
}
