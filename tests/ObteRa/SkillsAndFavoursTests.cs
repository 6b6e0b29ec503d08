/*
 * Checks favour points on one character without a server: skill levels earn points, points unlock
 * favours from the grid's first row, and unlearning every favour gives the points back. The test
 * puts its character and a test favour into shared static state and removes both in finally.
 */
using Tests.Shared;
using ObteRa;
using ObteRa.Models.Player;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SyncStrategies;
using Shared.Data;
using Shared.Models.Player;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class SkillsAndFavoursTests
{
    [Fact]
    public void SkillLevelsEarnFavourPointsThatUnlockFavoursAndComeBackWhenUnlearned()
    {
        var character = new PlayerCharacterModel { EntityId = Guid.NewGuid() };
        var player = new ServerPlayerCharacter { Character = character };
        // Registered as logged in so FavourServerManager can find the player by entity id.
        ServerRunState.LoggedInPlayerCharacters[character.EntityId] = player;
        const string favourId = "favour:test:first";
        FavourDataBase.DataMap.TryAdd(favourId, new FavourData { Id = favourId, GodId = "god:test", Name = favourId });
        SharedDataSetup.FavourGridFirstRow.Add(favourId);
        try
        {
            // Levels 0 to 11 of a skill take 100, 110, 121, ... experience; the first favour point
            // comes at 1800 of them.
            Assert.True(SkillsSController.IncreaseSkillLevel(character, "skill:test", 11));
            Assert.Equal(1, character.Skills.CurrentFavourPoints);
            // Raising the skill to the level it already has is refused, and so is raising it to
            // 101.
            Assert.False(SkillsSController.IncreaseSkillLevel(character, "skill:test", 11));
            Assert.False(SkillsSController.IncreaseSkillLevel(character, "skill:test", 101));

            Assert.False(FavourServerManager.TryUnlockFavour(character.EntityId, "favour:test:unknown", SyncStrategy.NoSync()));
            Assert.True(FavourServerManager.TryUnlockFavour(character.EntityId, favourId, SyncStrategy.NoSync()));
            Assert.Equal(0, character.Skills.CurrentFavourPoints);
            Assert.False(FavourServerManager.TryUnlockFavour(character.EntityId, favourId, SyncStrategy.NoSync()));

            FavourServerManager.UnlearnAllFavours(player);
            Assert.Empty(character.Skills.Favours);
            Assert.Equal(1, character.Skills.CurrentFavourPoints);
        }
        finally
        {
            SharedDataSetup.FavourGridFirstRow.Remove(favourId);
            FavourDataBase.DataMap.Remove(favourId);
            ServerRunState.LoggedInPlayerCharacters.Remove(character.EntityId);
        }
    }
}
