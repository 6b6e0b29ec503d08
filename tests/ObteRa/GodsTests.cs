/*
 * Drives the gods system through messages on a TestServer. Altar offerings become worship
 * experience, worship points and quest progress. Points buy worship unlocks, which unlock rewards
 * or set world flags; sacrificed citizens give worship; and unlocked blessings and ordinances are
 * applied. Whatever a test needs before it sends its messages, such as an altar, points or a
 * citizen, is set directly in ServerGameState, mostly inside OnServer. A second client logging in
 * afterwards shows that the results are held in the server's full game state.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Gods;
using ObteRa.MessageModels.Gods.Worship;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.Quests;
using ObteRa.Models.Citizen;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using Shared;
using Shared.Data;
using Shared.Messages;
using Shared.Models.Items;
using Shared.Models.Player;
using Shared.Models.Quests;
using Shared.Text;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class GodsTests
{
    [Fact]
    public void AnOfferingAtAnAltarIsWorshipForItsGodsAndItsOfferingsPointsBuyAWorshipUnlockWhoseRewardIsUnlocked()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        ItemData wheat = ItemDataBase.GetItemDataOrMissing("material:wheat");
        Assert.Equal("ceres", wheat.Worship.AssociatedGodId);
        // The altar made by its construction holds what is offered at it in its storage.
        BuildingSimulationModel altar = null!;
        // The building is made on the server side and taken as non-null; its storage inventory id
        // is read right after.
        TestServer.OnServer(() => altar = BuildingsServerManager.TryCreateBuilding(ConstructionDataBase.GetConstructionOrMissing("altar:0"),
            new Rectangle(ServerGameState.SpawnTile + new Point(4, 4), new Point(3, 3)), null, null)!);
        var storage = ServerGameState.Inventories[altar.InstanceModel.StorageInventoryId!.Value];
        SimpleInventoryServerManager.AddItemsToInventory([(wheat.Id, 30), ("material:wood_plank", 10), ("material:owl_eye", 1)], storage.Id, false, false);

        // The items leave the altar: the wheat is Ceres' experience, the ten planks make their
        // offering once (a worship point), the owl's eye is the offering Minerva's quest asks for.
        client.Send("gods-hand-in-offering", new HandInOfferingMessage { AltarBuildingId = altar.InstanceModel.Id });
        var changed = client.WaitForMessage<GodProgressionChangedMessage>("gods-god-progression-changed");
        // The experience is a float product, thirty times the worship value of one wheat, so it is
        // compared to three decimal places.
        Assert.Equal(wheat.Worship.Value * 30, changed.DeltaWorship["ceres"].DeltaExperience, 3);
        Assert.Equal(1, changed.WorshipPoints);
        Assert.Equal(30, changed.OfferedItemAmounts[wheat.Id]);
        // The planks' offering count and the worship total each come in their own message after
        // the progression change.
        Assert.Equal(1, client.WaitForMessage<UpdateCurrentOfferingsMessage>("gods-update-current-offerings").Offerings["offering:r:planks:0"]);
        Assert.Equal(1, client.WaitForMessage<UpdateCurrentWorshipMessage>("gods-update-current-worship").Worship);
        // Of the world-quest updates, only Minerva's tier 1 quest is checked: it is completed,
        // with its objective "1" at 1.
        var quest = client.WaitForMessage<UpdateQuestsMessage>("quests-update-world-quests").Updates.Single(update => update.QuestId == "minerva:tier:1");
        Assert.Equal((QuestState.Completed, 1), (quest.State, quest.ObjectivesState["1"]));
        Assert.True(storage.IsEmpty());

        // Too dear an unlock is refused; the first of Ceres' is bought with the point, and its
        // reward unlocked.
        client.Send("gods-buy-worship-unlock", new BuyWorshipUnlockMessage { WorshipUnlockId = "ceres_unlock:farmstead:1" });
        client.Send("gods-buy-worship-unlock", new BuyWorshipUnlockMessage { WorshipUnlockId = "ceres_unlock:harvest" });
        // No answer to the refused purchase is awaited. The next bought message is for the harvest
        // unlock, and it leaves 0 of the 1 point.
        var bought = client.WaitForMessage<WorshipUnlockWasBoughtMessage>("gods-worship-unlock-was-bought");
        Assert.Equal(("ceres_unlock:harvest", 0), (bought.WorshipUnlockId, bought.NewWorshipCurrencyAmount));
        Assert.Equal("reward:ceres:harvest", client.WaitForMessage<RewardWasUnlockedMessage>("reward-was-unlocked").Id);

        // A player joining later receives the worship as it stands.
        using var second = new TestClient(server);
        // Bob's login carries an empty inventory array of the default size, and only the
        // response's FullGameState is checked.
        var state = Assert.IsType<LoginResponseMessage>(second.Get("user-login", new LoginModelMessage
        {
            Name = "Bob",
            CharacterInfo = new PlayerLoginModel { Character = TestClient.NewCharacter("Bob"), Inventory = new ItemInstanceModel[SharedGlobals.DefaultInventorySize] },
        })).FullGameState;
        // The points to spend are down to 0, while Ceres' total keeps the 1 point earned.
        Assert.Equal((0, 1), (state.WorshipPoints, state.GodProgression["ceres"].TotalWorshipPoints));
        Assert.Contains("ceres_unlock:harvest", state.AcquiredWorshipUnlocks);
        // Ceres' level equals the level sent with the offering's progression change, so the
        // purchase left it as it was.
        Assert.Equal((changed.GodProgression["ceres"].Level, "ceres"), (state.GodProgression["ceres"].Level, state.GodProgression["ceres"].GodId));
    }

    [Fact]
    public void TheAltarTeleportBoughtSetsItsWorldFlagForEveryone()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        // Both the points to spend and Mercury's total are set to 2 on the server before the
        // purchase.
        TestServer.OnServer(() => (ServerGameState.WorshipPoints, ServerGameState.GodProgression["mercury"].TotalWorshipPoints) = (2, 2));

        client.Send("gods-buy-worship-unlock", new BuyWorshipUnlockMessage { WorshipUnlockId = "mercury_unlock:altar_teleport" });
        Assert.Equal(WorldFlagNames.MercuryAltarTeleport, client.WaitForMessage<WorldFlagChangedMessage>("world-flag-changed").WorldFlagName);
        Assert.True(ServerGameState.WorldFlags.ContainsKey(WorldFlagNames.MercuryAltarTeleport));
    }

    [Fact]
    public void ASacrificedCitizenIsWorshipForTheGodsAndABlessingAndAnOrdinanceUnlockedApply()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        var character = client.LogIn();
        var citizen = new CitizenModel(new CitizenArgs { Id = Guid.NewGuid(), CitizenBaseId = "citizen", Name = new StringId("Ann"), CitizenPersonality = "", CitizenBackground = "" })
        {
            // The level 3 blacksmith job gives Vulcan its extra worship: 5 base plus 10 for each
            // of the two levels above the first makes 25.
            JobExperience = { ["job:blacksmith"] = new JobProgress { Level = 3 } },
        };
        ServerGameState.Citizens[citizen.Id] = citizen;

        // Every god but Minerva has the base worship of a sacrifice; Vulcan, the blacksmith's, ten a
        // level above the first as well.
        client.Send("gods-sacrifice-citizen", new SacrificeCitizenMessage { CitizenId = citizen.Id });
        var changed = client.WaitForMessage<GodProgressionChangedMessage>("gods-god-progression-changed");
        // The progression change names the sacrificed citizen, who is then gone from the server's
        // citizens.
        Assert.Equal(citizen.Id, changed.SacrificedCitizenId);
        Assert.False(changed.DeltaWorship.ContainsKey("minerva"));
        Assert.Equal((5f, 25f), (changed.DeltaWorship["ceres"].DeltaExperience, changed.DeltaWorship["vulcan"].DeltaExperience));
        Assert.DoesNotContain(citizen.Id, ServerGameState.Citizens.Keys);

        // Ceres' blessing comes with its reward; the player takes it.
        client.Send("reward-unlock-cheat", "reward:ceres:blessing");
        Assert.Contains("blessing:ceres", client.WaitForMessage<UpdateUnlockedBlessingsMessage>("gods-update-unlocked-blessings").UnlockedBlessingIds);
        client.Send("gods-request-apply-blessing", new RequestApplyBlessingMessage { BlessingId = "blessing:ceres" });
        var blessed = client.WaitForMessage<UpdatePlayerCurrentBlessingMessage>("gods-update-player-blessing");
        Assert.Equal((character.EntityId, "blessing:ceres"), (blessed.PlayerCharacterId, blessed.BlessingId));

        // An ordinance not unlocked is refused; Mars' unlocked raises the world's damage.
        client.Send("gods-request-apply-ordinance", new RequestApplyOrdinanceMessage { OrdinanceId = "ordinance:mars" });
        // The check-version request is a round trip sent after the refused request, so
        // CurrentOrdinance is read only once the server has answered it.
        client.Get("check-version", new CheckVersionRequest { Version = GameplayGlobals.Version });
        Assert.Null(ServerGameState.CurrentOrdinance);
        // The damage modifier is read before Mars' ordinance is applied, so the expected value is
        // that figure plus 0.2.
        float damage = ServerRunState.WorldStats.Get("WorldStats_DamageModifier");
        ServerGameState.UnlockedOrdinances.Add("ordinance:mars");
        client.Send("gods-request-apply-ordinance", new RequestApplyOrdinanceMessage { OrdinanceId = "ordinance:mars" });
        Assert.Equal("ordinance:mars", client.WaitForMessage<ApplyOrdinanceMessage>("gods-apply-ordinance").OrdinanceId);
        Assert.Equal(damage + 0.2f, client.WaitForMessage<UpdateWorldStatsMessage>("world-stats-update").WorldStats["WorldStats_DamageModifier"], 3);
    }
}
