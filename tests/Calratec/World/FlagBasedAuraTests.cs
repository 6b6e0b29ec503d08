/*
 * Tests two server-side flag auras against a bare character model. The first test calls the static
 * requirement check with no flag, with a matching flag and with a zeroed flag. The second test
 * applies and removes an item aura that sets a character flag. That aura finds its character
 * through the shared GameState player list, by the entity id it is given, so the test registers
 * the character there for the duration and unregisters it afterwards.
 */
using Calratec.Entities.Auras;
using Calratec.GameModels;
using Calratec.Multiplayer.Models;
using ObteRa.Models.Auras;
using Shared.Aura.Args;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Auras;
using Shared.Models.Player;
using Shared.Models.Stats;
using Tests.Shared;

namespace Tests.Calratec.World;

// In the shared data collection for the auras' data and GameState's players.
[Collection(SharedDataCollection.Name)]
public class FlagBasedAuraTests
{
    [Fact]
    public void TheBonusNeedsTheFlagWithTheCheckedValue()
    {
        // Only CheckFlag1 is set, with a requirement of 1, and the stats map is empty, so the test
        // looks at the requirement result and not at any bonus.
        var args = new FlagBasedStatsChangeAuraArgs { FlagId = "rusted_weapon", CheckFlag1 = true, Flag1Requirement = 1f, StatsToAdd = new Dictionary<string, StatModificationData>() };
        var character = new PlayerCharacterModel();

        // Without the flag the requirement fails; with value 1 it holds; with 0 it fails again.
        Assert.True(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
        // Value1 here equals Flag1Requirement, and the expected result is false; Value2 is filled
        // in but no second check is enabled in args.
        character.Flags["rusted_weapon"] = new CharacterFlag { Value1 = 1f, Value2 = 7f };
        Assert.False(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
        character.Flags["rusted_weapon"] = new CharacterFlag { Value1 = 0f };
        Assert.True(ServerFlagBasedStatsChangeAura.CheckRequirement(null!, args, character));
    }

    [Fact]
    public void AnItemsAuraTakesItsFlagAwayWhenItEndsButLeavesAFlagTheCharacterAlreadyHad()
    {
        var character = new PlayerCharacterModel { EntityId = Guid.NewGuid() };
        var body = new EntitySystem(1).NewEntityWrapper()!;
        body.Id = character.EntityId;
        // The wrapper's Id is the character's EntityId, which is how the aura, given only the
        // entity, reaches this character's Flags through the entry under key 85.
        GameState.PlayerCharacters[85] = new ClientPlayerCharacter { Character = character };
        try
        {
            // Builds a fresh aura from the item's aura data each time, so the second apply/remove
            // pair below does not reuse state from the first.
            SetCharacterFlagAura Machinery() => new(AuraDataBase.AuraDataMap["aura:item:strange_machinery"], new ApplyAuraContext());

            var aura = Machinery();
            aura.OnApply(body);
            Assert.Equal(0.2f, character.Flags["repair_speed_boost"].Value1);
            aura.RemoveEffect(body);
            Assert.False(character.Flags.ContainsKey("repair_speed_boost"));

            // The flag exists before the aura applies, so on removal the aura must leave this 0.5
            // in place rather than delete it.
            character.Flags["repair_speed_boost"] = new CharacterFlag { Value1 = 0.5f };
            aura = Machinery();
            aura.OnApply(body);
            aura.RemoveEffect(body);
            Assert.Equal(0.5f, character.Flags["repair_speed_boost"].Value1);
        }
        finally
        {
            // GameState is shared with the other tests in the collection, so the entry under key
            // 85 is removed even when an assertion fails.
            GameState.PlayerCharacters.Remove(85);
        }
    }
}
