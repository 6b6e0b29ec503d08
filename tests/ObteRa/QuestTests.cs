using Tests.Shared;
using ObteRa;
using Microsoft.Xna.Framework;
using ObteRa.Data.ServerDataSetups;
using ObteRa.Game;
using ObteRa.World.Generation;
using ObteRa.Models.Quests.EventModels;
using ObteRa.ServerManagers;
using Shared.Data;
using Shared.Models.Quests;
using Shared.Models.Quests.Objectives;
using Shared.Text;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class QuestTests
{
    [Fact]
    public void AWorldQuestsKillObjectiveAdvancesOnItsKillsAndTheQuestTurnsItselfInOnceDone()
    {
        ServerDataSetup.SetupQuestHandlers();
        var wolf = Guid.NewGuid();
        var quest = new QuestData
        {
            Id = "quest:test:wolves", Name = new StringId("wolves"), Description = null, QuestType = QuestType.World, AutomaticTurnIn = true,
            Objectives = [("1", new KillEntityQuestObjective(wolf, 2, "wolf"))],
        };
        QuestsDataBase.DataMap[quest.Id] = quest;
        try
        {
            Assert.NotNull(QuestsServerManager.CreateActiveWorldQuest(quest));
            Assert.Null(QuestsServerManager.CreateActiveWorldQuest(quest));

            // A kill of something else counts nothing; each wolf counts one, and the second ends it.
            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = Guid.NewGuid() });
            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = wolf });
            Assert.Equal(1, ServerGameState.ActiveWorldQuests[quest.Id].ObjectivesState["1"]);
            Assert.False(QuestsServerManager.TryFinishWorldQuest(quest.Id));

            QuestsServerManager.OnEventReceived(new OnEntityKilledEvent { EntityBaseId = wolf });
            Assert.False(ServerGameState.ActiveWorldQuests.ContainsKey(quest.Id));
            Assert.Contains(quest.Id, ServerGameState.FinishedWorldQuests);
            Assert.False(QuestsServerManager.TryFinishWorldQuest(quest.Id));
        }
        finally
        {
            QuestsDataBase.DataMap.Remove(quest.Id);
            ServerGameState.ActiveWorldQuests.Remove(quest.Id);
            ServerGameState.FinishedWorldQuests.Remove(quest.Id);
        }
    }

    [Fact]
    public void ANewGameOpensTheWorldQuestsWhoseRequirementsHoldAndFinishingOneUnlocksItsRewardAndOpensTheNext()
    {
        ServerDataSetup.SetupQuestHandlers();
        ServerGameSetup.SetupNewGameState(WorldGenerationManager.CreateGameConfig(new Point(64, 64), true));

        Assert.Contains("minerva:tier:1", ServerGameState.ActiveWorldQuests.Keys);
        Assert.DoesNotContain("minerva:discover:gods", ServerGameState.ActiveWorldQuests.Keys);

        QuestsServerManager.ForceFinishQuest("minerva:tier:1");
        Assert.Contains("reward:minerva:tier:1", ServerGameState.UnlockedRewards);
        Assert.Contains("minerva:discover:gods", ServerGameState.ActiveWorldQuests.Keys);
    }
}
