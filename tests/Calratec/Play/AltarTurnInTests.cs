using System.Runtime.CompilerServices;
using Calratec.CalratecUI.ObjectivesUi;
using Calratec.CandideUI;
using Calratec.CandideUI.Components.Buttons;
using Calratec.GameModels.Services;
using Calratec.Graphics.Fonts;
using DorleZa.Shared;
using Microsoft.Xna.Framework.Graphics;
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

    /// <summary>
    /// The quest tracker (QuestDisplayTrackingController) gives its claim button, which sends the
    /// finish request, to a personal quest once a newer instance of it has all objectives done; a
    /// finished world quest tracked next shows its objectives, and no claim button is left over.
    /// </summary>
    [Fact]
    public void TheTrackersClaimButtonFollowsAPersonalQuestsNewestInstanceAndIsGoneForAFinishedWorldQuest()
    {
        static QuestInstanceModel Done(QuestData quest) => new()
            { QuestId = quest.Id, ObjectivesState = quest.Objectives.ToDictionary(o => o.targetEntityId, o => o.objective.TargetAmount) };
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        FontManager.Initialize();
        try
        {
            var personal = QuestsDataBase.DataMap["sharpen_flint"];
            var moonstring = QuestsDataBase.DataMap["diana:0"];
            var tracker = new QuestDisplayTrackingController();
            var claim = ((CandideUiContainerMultipleItems)tracker.ChildrenEnumerable.Single()).ChildrenEnumerable.OfType<CandideLabelButton>().Single();

            tracker.SetQuest(personal, QuestInstanceModel.FromQuestData(personal));
            Assert.False(claim.Visible);
            tracker.SetQuest(personal, Done(personal));
            Assert.True(claim.Visible);
            tracker.SetQuest(moonstring, Done(moonstring));
            Assert.False(claim.Visible);
        }
        finally
        {
            Content.DefaultTexture = null;
        }
    }
}
