using Calratec.GameModels.Services;
using ObteRa;
using Shared.Data;
using Shared.Models.Quests;
using ObteRa.MessageModels.Quests;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class AltarTurnInTests
{
    /// <summary>
    /// The altar's quest view (QuestDescriptionComponent with altar turn-in allowed; its panels load
    /// textures, so it is not built here) gives the turn-in button to WorldNpc quests, whose click
    /// sends the quest's own type.
    /// </summary>
    [Fact]
    public void AGodsQuestWhoseObjectivesAreCompleteIsTurnedInAtTheAltarAndFinishesWithItsReward()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        var moonstring = QuestsDataBase.DataMap["diana:0"];
        TestServer.OnServer(() => ServerGameState.ActiveWorldQuests[moonstring.Id] =
            new QuestInstanceModel { QuestId = moonstring.Id, ObjectivesState = new() { ["1"] = 1 }, State = QuestState.CanBeEnded });

        Assert.Equal(QuestType.WorldNpc, moonstring.QuestType);
        QuestsService.SendTryFinishQuest(new FinishQuestMessage { Type = moonstring.QuestType, QuestId = moonstring.Id });

        PlayClient.Pump(() => ServerGameState.FinishedWorldQuests.Contains(moonstring.Id));
        // Read on the server's thread, once the finish that unlocks the reward has run.
        bool unlocked = false;
        TestServer.OnServer(() => unlocked = ServerGameState.UnlockedRewards.Contains("reward:diana:well"));
        Assert.True(unlocked);
    }
}
