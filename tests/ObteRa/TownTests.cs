/*
 * Tests towns and their citizens on a TestServer: founding and removing towns by their core,
 * listening to a town, renaming it, and assigning, switching and unassigning citizens. It also
 * covers citizen entities, gifts, raid and day reports, and wild citizens joining a town. Town
 * builds a town straight into ServerGameState: a core through BuildingsServerManager, plus a
 * workshop with two blacksmith slots and their jobs set up by hand. Citizen adds a generic citizen
 * to a town. Callers run both helpers inside TestServer.OnServer, then drive the rest with client
 * messages and check both the broadcasts and the server's state.
 */
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.Helpers;
using ObteRa.MessageModels.Buildings;
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Citizens.WildCitizens;
using ObteRa.MessageModels.Constructions;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Raids;
using ObteRa.MessageModels.Towns;
using ObteRa.Models.Citizen;
using ObteRa.Models.Job;
using ObteRa.Models.Town;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using ObteRa.SimulationModels;
using Shared;
using Shared.Data;
using Shared.Messages;
using Shared.Models.Citizens;
using Shared.Models.Items;
using Shared.Models.Town;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class TownTests
{
    /// <summary>
    /// A town founded by its core at the spawn, with a workshop of two blacksmith slots (each with
    /// its job) in it.
    /// </summary>
    internal static (TownSimulationModel Town, Guid Workshop, Guid[] Slots) Town()
    {
        // The core is built on a 3-by-3 tile rectangle at the spawn tile with no town given;
        // building it founds the town whose id the core then carries.
        var core = BuildingsServerManager.TryCreateBuilding(ConstructionDataBase.GetConstructionOrMissing("town_core:0"), new Rectangle(ServerGameState.SpawnTile, new Point(3, 3)), null, null)!;
        var town = ServerGameState.Towns[core.InstanceModel.TownId!.Value];
        // The workshop is not built through the manager. It only gets an id and the town's id, and
        // is then listed by hand in the server's buildings and the town's building ids.
        var workshop = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), TownId = town.Model.Id } };
        for (int i = 0; i < 2; i++)
        {
            // Each slot points to its workshop, takes blacksmiths and has an id reserved for its
            // job.
            var slot = new CitizenSlotSimulationModel { Model = { Id = Guid.NewGuid(), BuildingId = workshop.InstanceModel.Id, JobBaseId = "job:blacksmith", AssociatedJobId = Guid.NewGuid() } };
            ServerGameState.CitizenSlots[slot.Model.Id] = slot;
            // The job is registered under that id, because assignments write the citizen into it;
            // the switching test reads it back this way.
            ServerGameState.Jobs[slot.Model.AssociatedJobId!.Value] = new JobModel { Id = slot.Model.AssociatedJobId.Value };
            workshop.InstanceModel.CitizenSlots.Add(slot.Model.Id);
        }

        ServerGameState.Buildings[workshop.InstanceModel.Id] = workshop;
        town.Model.BuildingIds.Add(workshop.InstanceModel.Id);
        // Slot ids come back in the order added, so index 0 is the first slot.
        return (town, workshop.InstanceModel.Id, workshop.InstanceModel.CitizenSlots.ToArray());
    }

    internal static CitizenModel Citizen(TownSimulationModel town)
    {
        // Two steps: the citizen is created, then joined to the given town through
        // TownsServerManager.
        var citizen = CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, Guid.NewGuid())!;
        TownsServerManager.AddCitizen(town, citizen);
        return citizen;
    }

    [Fact]
    public void ThePlayerFoundsATownWithItsCoreAndTheTownTakesInItsNextBuilding()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        // The spawn tile scaled to world pixels, where the cheat places the core.
        Vector2 spawn = ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize;

        // With no town id, the core founds a new town; both the building and the town are
        // announced.
        client.Send("create-construction-cheat", new CreateConstructionCheatMessage { ConstructionId = "town_core:0", WorldPosition = spawn, TownId = null });
        var core = client.WaitForMessage<BuildingSpawnedMessage>("buildings-new-building-spawned").BuildingInstance;
        TownModel town = client.WaitForMessage<TownCreatedMessage>("town-created").Town;
        // The core carries the town's id, is recorded as its core, and is so far its only
        // building.
        Assert.Equal((core.TownId, core.Id), (town.Id, town.TownCoreId));
        Assert.Equal([core.Id], town.BuildingIds);
        // The bounds reach 64 tiles past the core on each side: 64 + 3 + 64 = 131 tiles square,
        // starting 64 tiles up and left of the spawn tile.
        Assert.Equal(new Rectangle(ServerGameState.SpawnTile - new Point(64), new Point(131)), town.TileBounds);
        Assert.StartsWith("Towns_Name_", town.Name);

        // The storage is placed 80 pixels east and given the town's id, so it joins the existing
        // town instead of founding one.
        client.Send("create-construction-cheat", new CreateConstructionCheatMessage { ConstructionId = "material_storage:0", WorldPosition = spawn + new Vector2(80, 0), TownId = town.Id });
        TownModel updated = client.WaitForMessage<TownUpdatedMessage>("town-buildings-updated").Town;
        Assert.Equal(2, updated.BuildingIds.Count);
        // Taking in the storage widens the bounds eastward only, from 131 to 136 tiles, while the
        // west edge and the height stay the same.
        Assert.Equal(new Rectangle(ServerGameState.SpawnTile - new Point(64), new Point(136, 131)), updated.TileBounds);
        // No second town came of it.
        Assert.Single(ServerGameState.Towns);
    }

    [Fact]
    public void ThePlayerDemolishesATownsCoreAsItsLastBuildingAndTheTownIsRemoved()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        client.Send("create-construction-cheat", new CreateConstructionCheatMessage { ConstructionId = "town_core:0", WorldPosition = ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize, TownId = null });
        TownModel town = client.WaitForMessage<TownCreatedMessage>("town-created").Town;

        // The core is the town's only building, so removing it leaves nothing and the town is
        // removed with it.
        client.Send("buildings-remove-building", new RemoveBuildingMessage { BuildingId = town.TownCoreId });
        Assert.Equal(town.Id, client.WaitForMessage<TownRemovedMessage>("town-removed").TownId);
        Assert.Empty(ServerGameState.Towns);
    }

    [Fact]
    public void APlayerLooksAtATownSeesGenericCitizensJoinRenamesItAndAssignsSwitchesAndUnassignsItsCitizens()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        (TownSimulationModel Town, Guid Workshop, Guid[] Slots) founded = default;
        // Town is built on the server; the tuple is read back on the test's thread.
        TestServer.OnServer(() => founded = Town());
        var (town, workshop, slots) = founded;
        Guid townId = town.Model.Id;

        // Getting the town also makes this client one of its listeners, which the later broadcasts
        // and the final check rely on.
        var listened = Assert.IsType<GetAndListenToTownResponse>(client.Get("town-get-and-listen-to-town", new GetAndListenToTownRequest { TownGuid = townId }));
        Assert.Equal(townId, listened.Town.TownId);
        Assert.Empty(listened.Town.CitizenUpdates);
        client.Send("citizens-add-generic-citizen", 0);
        client.Send("citizens-add-generic-citizen", 0);
        // Each send adds one generic citizen, announced as joining this town.
        var joined = client.WaitForMessage<CreateOverviewCitizenForTownMessage>("citizens-create-overview-citizen-for-town");
        Assert.Equal(townId, joined.TownId);
        Guid first = joined.CitizenOverviewData.Id;
        // The town's overview update holds the first citizen, of the generic kind.
        Assert.Equal("citizen:generic", client.WaitForMessage<UpdateOverviewTowns>("town-overview-updates").Updates.Single().CitizenUpdates[first]!.CitizenBaseId);
        // The predicate skips the first citizen's message to get the second citizen's id.
        Guid second = client.WaitForMessage<CreateOverviewCitizenForTownMessage>("citizens-create-overview-citizen-for-town", m => m.CitizenOverviewData.Id != first).CitizenOverviewData.Id;

        client.Send("towns-set-new-town-name", new SetNewTownNameMessage { TownId = townId, Name = "Nova Roma" });
        Assert.Equal("Nova Roma", client.WaitForMessage<SetNewTownNameMessage>("towns-set-new-town-name").Name);
        // The rename reaches the town object the test holds, which is the same object the server
        // keeps in ServerGameState.Towns.
        Assert.Equal("Nova Roma", town.Model.Name);

        // Each citizen takes one blacksmith slot of the workshop.
        client.Send("town-assign-citizen-to-slot", new AssignCitizenToSlotMessage { CitizenId = first, SlotId = slots[0], BuildingId = workshop });
        client.Send("town-assign-citizen-to-slot", new AssignCitizenToSlotMessage { CitizenId = second, SlotId = slots[1], BuildingId = workshop });
        var assigned = client.WaitForMessage<CitizenAssignmentsChangeForTownMessage>("citizens-assignments-change-for-town", m => m.CitizenUpdates.ContainsKey(second));
        // The second citizen's update gives the workshop as its home, slot 1 as its slot and that
        // slot's blacksmith job.
        Assert.Equal((workshop, slots[1], "job:blacksmith"), (assigned.CitizenUpdates[second].HomeBuildingId, assigned.CitizenUpdates[second].CitizenSlotId, assigned.CitizenUpdates[second].CurrentJob));

        // Switched into an occupied slot, the two citizens change places, and their jobs with them.
        client.Received.Clear();
        client.Send("town-switch-citizen-slots", new SwitchCitizenSlotsMessage
        {
            SourceCitizenId = first, SourceCitizenSlotId = slots[0], SourceCitizenSlotBuildingId = workshop, TargetSlotId = slots[1], TargetSlotBuildingId = workshop,
        });
        var switched = client.WaitForMessage<CitizenAssignmentsChangeForTownMessage>("citizens-assignments-change-for-town").CitizenUpdates;
        Assert.Equal((slots[1], slots[0]), (switched[first].CitizenSlotId, switched[second].CitizenSlotId));
        // The job tied to slot 1 now holds the first citizen's id.
        Assert.Equal(first, ServerGameState.Jobs[ServerGameState.CitizenSlots[slots[1]].Model.AssociatedJobId!.Value].CitizenId);

        client.Received.Clear();
        // Unassigning the first citizen clears its home, slot and job and frees slot 1, while the
        // second citizen stays in slot 0.
        client.Send("town-unassign-citizen-from-slot", new UnassignCitizenFromSlotMessage { CitizenId = first, SlotId = slots[1], BuildingId = workshop });
        var unassigned = client.WaitForMessage<CitizenAssignmentsChangeForTownMessage>("citizens-assignments-change-for-town").CitizenUpdates[first];
        Assert.Equal((null, null, null), (unassigned.HomeBuildingId, unassigned.CitizenSlotId, unassigned.CurrentJob));
        Assert.Null(ServerGameState.CitizenSlots[slots[1]].Model.CitizenId);
        Assert.Equal(second, ServerGameState.CitizenSlots[slots[0]].Model.CitizenId);

        // Stopping is a one-way send. The request after it is a round trip answered once the stop
        // has been handled, so the listener set can be checked. Its empty citizen list asks for
        // nothing.
        client.Send("town-stop-listening-to-town", new StopListeningToTownMessage { TownId = townId });
        client.Get("citizens-get-and-listen-to-citizens", new GetAndListenToCitizensRequest { Citizens = [] });
        // The town still has an entry in the listener map, but it is now empty.
        Assert.Empty(ServerRunState.TownPlayerListeners[townId]);
    }

    [Fact]
    public void ACitizenAddedToATownStandsBelowItsCoreAsAnEntityWithItsIdToTalkToAndLeavesTheWorldWhenItDies()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        Rectangle core = default;
        // Only the core's tile bounds are kept, to work out where the citizen should stand.
        TestServer.OnServer(() => core = ServerGameState.Buildings[Town().Town.Model.TownCoreId].InstanceModel.TileBounds);

        client.Send("citizens-add-generic-citizen", 0);
        Guid citizenId = client.WaitForMessage<CreateOverviewCitizenForTownMessage>("citizens-create-overview-citizen-for-town").CitizenOverviewData.Id;
        // The citizen's entity is the first spawn with the generic citizen base id.
        var entity = client.WaitForMessage<ServerEntityModel>("spawn-entity", model => model.BaseId == EntityIds.GenericCitizenBaseId);
        // The entity carries the citizen's id and name id as parameters, and the citizen records
        // the entity's id in return.
        Assert.Equal(citizenId.ToString(), entity.Parameters!["citizen_id"]);
        Assert.Equal(ServerGameState.Citizens[citizenId].Name.Id, entity.Parameters["citizen_name"]);
        Assert.Equal((entity.Id, ServerRunState.OutsideWorld!.Id), (ServerGameState.Citizens[citizenId].EntityId, entity.WorldId));
        // Worked through for a 3-by-3 core at tile (x, y): Center.X is x + 1 and Bottom is y + 3,
        // so the entity stands at tile (x + 1.5, y + 4.5), the middle of the second row below the
        // core, scaled to pixels.
        Assert.Equal(new Vector3(core.Center.X + 0.5f, core.Bottom + 1.5f, 0) * SharedGlobals.TileSize, entity.Position);
        // Talked to, its controller asks for the citizen of that id.
        var talked = Assert.IsType<GetAndListenToCitizensResponse>(client.Get("citizens-get-and-listen-to-citizens", new GetAndListenToCitizensRequest { Citizens = [Guid.Parse(entity.Parameters["citizen_id"])] }));
        Assert.Equal(citizenId, Assert.Single(talked.CitizenResponses).Id);

        // Killing all citizens also removes this one's entity; the removal is announced and the
        // entity leaves the server's entities.
        client.Send("citizens-kill-all-citizens", 0);
        Assert.Equal(entity.Id, client.WaitForMessage<RemoveEntityMessage>("remove-entity").EntityId);
        Assert.False(ServerGameState.Entities.ContainsKey(entity.Id));
    }

    [Fact]
    public void ACitizenSentToAnotherTownLeavesItsSlotAndTownForIt()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        TownSimulationModel other = null!;
        CitizenModel citizen = null!;
        Guid[] slots = [];
        TownSimulationModel town = null!;
        TestServer.OnServer(() =>
        {
            (town, var workshop, slots) = Town();
            // The second town is only an id registered in ServerGameState.Towns, with no core or
            // buildings, and that is enough for it to receive a citizen.
            other = new TownSimulationModel { Model = { Id = Guid.NewGuid() } };
            ServerGameState.Towns[other.Model.Id] = other;
            citizen = Citizen(town);
            // The citizen is placed in slot 0 first, so the move must also free that slot.
            TownsServerManager.TryAssignCitizenToSlot(citizen.Id, slots[0], workshop);
        });

        // The move is announced twice: as a removal from the source town and as a new overview in
        // the target town.
        client.Send("town-citizen-switch-town", new CitizenSwitchTownMessage { CitizenId = citizen.Id, TownSourceId = town.Model.Id, TownTargetId = other.Model.Id });
        Assert.Equal(town.Model.Id, client.WaitForMessage<RemoveCitizenFromTownMessage>("town-remove-citizen-from-town").TownId);
        Assert.Equal(other.Model.Id, client.WaitForMessage<CreateOverviewCitizenForTownMessage>("citizens-create-overview-citizen-for-town", m => m.TownId == other.Model.Id).TownId);
        Assert.Empty(town.Model.CitizenIds);
        Assert.Equal([citizen.Id], other.Model.CitizenIds);
        // The old slot is freed and the citizen no longer has a home building.
        Assert.Null(ServerGameState.CitizenSlots[slots[0]].Model.CitizenId);
        Assert.Null(citizen.HomeBuildingId);
    }

    [Fact]
    public void APlayerTalksToACitizenGivesItAGiftAndTheCheatKillsAllCitizens()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        // Three wine in one stack, given to the character at login.
        var wine = new ItemInstanceModel("food:wine") { Id = Guid.NewGuid(), StackCount = 3 };
        var character = client.LogIn(wine);
        CitizenModel citizen = null!;
        TestServer.OnServer(() => citizen = Citizen(Town().Town));
        // The Hunter background is set before any gift is given, because gifts are judged against
        // the citizen's background.
        citizen.CharacterBackground = "Hunter";

        // Asking for the citizen and an unknown id returns only one response; the unknown id is
        // left out.
        var talked = Assert.IsType<GetAndListenToCitizensResponse>(client.Get("citizens-get-and-listen-to-citizens", new GetAndListenToCitizensRequest { Citizens = [citizen.Id, Guid.NewGuid()] }));
        Assert.Equal(citizen.Id, Assert.Single(talked.CitizenResponses).Id);
        // The gift takes 2 wine from slot 0 of the character's inventory.
        var gift = new GiveCitizenGiftRequest { CitizenId = citizen.Id, SourceInventoryId = character.CharacterInventoryModel.InventoryId, RemoveAmount = 2, TargetSlotIndex = 0 };
        // A Hunter takes wine as a lovely gift: loyalty rises to 40 and 1 of the 3 wine is left.
        Assert.Equal(CitizenGiftResult.Lovely, Assert.IsType<GiveCitizenGiftResponse>(client.Get("citizens-get-give-citizen-gift", gift)).Result);
        Assert.Equal(40, client.WaitForMessage<UpdateCitizensChangedMessage>("citizens-update-citizen").Updates.Single().Loyalty);
        Assert.Equal(1, ServerGameState.ItemInstances[wine.Id].StackCount);
        // Asked again for 2 with only 1 left, the server answers with the byte 1 instead of a gift
        // response.
        Assert.Equal((byte)1, client.Get("citizens-get-give-citizen-gift", gift));

        client.Send("citizens-unregister-listener-for-citizens", new StopListeningToCitizensMessage { Citizens = [citizen.Id] });
        // The kill cheat reports the citizen removed with an unknown death type, and empties both
        // the server's citizens and the town's list.
        client.Send("citizens-kill-all-citizens", 0);
        var killed = client.WaitForMessage<RemoveCitizenMessage>("citizens-remove-overview-citizen");
        Assert.Equal((citizen.Id, CitizenDeathType.Unknown), (killed.Id, killed.DeathType));
        Assert.Empty(ServerGameState.Citizens);
        Assert.Empty(ServerGameState.Towns.Values.Single().Model.CitizenIds);
    }

    [Fact]
    public void ARaidsEndAndANewDayBringTheTownsReportsOfItsCitizensAndWhatChangedSinceTheLastOne()
    {
        using var server = new TestServer(cheats: true);
        using var client = new TestClient(server);
        client.LogIn();
        CitizenModel citizen = null!;
        TestServer.OnServer(() => citizen = Citizen(Town().Town));
        // Town made the only town, so its id is the single key.
        Guid townId = ServerGameState.Towns.Keys.Single();
        // Report waits for a summary of the given type and takes its one town report.
        TownReportSummaryModel Report(TownsReportType type) =>
            Assert.Single(client.WaitForMessage<TownsReportSummaryMessage>("towns-reports-summary", m => m.Type == type).TownsReports);

        // Two raids run in turn, one beaten and one failed by cheat, both ended without arriving.
        // Each report names the town, the raid, the outcome and the one citizen.
        foreach (var (end, endMessage, summary) in new (string, object, OverallSummary)[]
                 { ("cheat-beat-raid", new BeatRaidCheatMessage { TargetTownId = townId }, OverallSummary.Success), ("cheat-fail-raid", new FailRaidCheatMessage { TargetTownId = townId }, OverallSummary.Fail) })
        {
            // Clearing makes the new-raid wait take this round's raid.
            client.Received.Clear();
            client.Send("cheat-spawn-raid", new SpawnRaidCheatMessage { RaidDataId = "raid:satyr", TargetTownId = townId });
            client.WaitForMessage<NewRaidMessage>("new-raid");
            client.Send(end, endMessage);
            var raid = Report(TownsReportType.RaidReport);
            Assert.Equal((townId, "raid:satyr", summary, citizen.Id), (raid.TownId, raid.RaidId, raid.OverallSummary, Assert.Single(raid.CitizenSummaries).CitizenId));
        }

        // The day turns: its report tells of the injury the citizen got since the raid's.
        client.Send("citizen-apply-citizen-aura", new ApplyCitizenAuraMessage { CitizenId = citizen.Id, AuraId = "citizen_aura:injury:broken_arm" });
        // Setting the clock 30 hours past DateTime.MinValue turns the day, and the resulting
        // report is numbered day 0.
        client.Send("set-time", new TimeMessage { Time = DateTime.MinValue.AddHours(30) });
        var day = Report(TownsReportType.DayReport);
        var citizenSummary = Assert.Single(day.CitizenSummaries);
        Assert.Equal((townId, 0, citizen.Id, "citizen_aura:injury:broken_arm"), (day.TownId, day.Day, citizenSummary.CitizenId, Assert.Single(citizenSummary.NewAuraIds)));
    }

    [Fact]
    public void AGiftIsTakenAsTheCitizensBackgroundAndTheItemSayFeedingBuffingAndLevellingItUp()
    {
        // Runs without a server, calling the managers directly; the one-slot inventory holds each
        // gift in turn.
        var inventory = SimpleInventorySController.CreateNewInventory(new CreateNewInventoryMessage { InventorySize = 1, InventoryType = InventoryType.Default }, false);
        var citizen = CitizenServerManager.CreateCitizen(RandomCitizenGenerator.GenericCitizenId, Guid.NewGuid())!;
        (citizen.CharacterBackground, citizen.CurrentHunger) = ("Farmer", 5);
        citizen.JobExperience["job:farmer"] = new JobProgress { Level = 2 };
        ServerGameState.Citizens[citizen.Id] = citizen;
        // Stone heart is added to the Farmer background's hated items for this test and taken out
        // again in finally, because the background data is shared.
        CitizenBackgroundDataBase.GetCitizenBackgroundOrMissing("Farmer").HateItemIds.Add("misc:stone_heart");
        try
        {
            // Give puts a fresh item of the given id in slot 0 and gives one of it.
            CitizenItemGiftResult? Give(string itemId)
            {
                inventory.InventorySlots[0] = new ItemInstanceModel(itemId) { Id = Guid.NewGuid(), InventoryId = inventory.Id };
                return CitizenServerManager.TryGiveGift(new GiveCitizenGiftRequest { CitizenId = citizen.Id, SourceInventoryId = inventory.Id, RemoveAmount = 1, TargetSlotIndex = 0 });
            }

            var hated = Give("misc:stone_heart")!.Value;
            // A hated item is a bad gift: it brings no loyalty, and its gift aura becomes the
            // citizen's only aura.
            Assert.Equal((CitizenGiftResult.Bad, 0f, "citizen_aura:gift:0"), (hated.Result, hated.LoyaltyGain, hated.NewCitizenBuff));
            Assert.Equal("citizen_aura:gift:0", Assert.Single(citizen.Auras).DataId);
            var idol = Give("consumable:citizen_cheat")!.Value;
            // The cheat consumable raises the farmer job from level 2 to 3 and leaves hunger at 5.
            Assert.Equal((CitizenGiftResult.Ok, ("job:farmer", 3)), (idol.Result, idol.JobLevelUp));
            Assert.Equal(5, idol.NewHunger);
            inventory.InventorySlots[0] = null;
            // With the slot empty there is nothing to give, and the result is null.
            Assert.Null(CitizenServerManager.TryGiveGift(new GiveCitizenGiftRequest { CitizenId = citizen.Id, SourceInventoryId = inventory.Id, RemoveAmount = 1, TargetSlotIndex = 0 }));
        }
        finally
        {
            // Shared state is restored even if an assertion fails, so later tests see the data
            // unchanged.
            CitizenBackgroundDataBase.GetCitizenBackgroundOrMissing("Farmer").HateItemIds.Remove("misc:stone_heart");
            ServerGameState.Inventories.Remove(inventory.Id);
            ServerGameState.Citizens.Remove(citizen.Id);
        }
    }

    [Fact]
    public void AWildCitizenIsSentToTheNearestTownWithWhatItBringsAndGoesFromTheWild()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        TownSimulationModel town = null!;
        Guid wildId = Guid.NewGuid(), entityId = Guid.NewGuid();
        TestServer.OnServer(() =>
        {
            town = Town().Town;
            // The wild citizen needs an entity in the outside world, so that entity is spawned
            // first with the id the wild citizen is then bound to.
            EntityServerManager.SpawnEntity(new() { Id = entityId, BaseId = EntityIds.WildCitizen, WorldId = ServerRunState.OutsideWorld!.Id });
            WildCitizensServerManager.CreateGaiusSolinus(entityId, wildId);
        });

        var wild = Assert.IsType<GetWildCitizenResponse>(client.Get("wild-citizens-get-wild-citizen", new GetWildCitizenRequest { WildCitizenId = wildId })).WildCitizen;
        Assert.Equal(("Citizens_Name_Solinus", entityId), (wild.Name.Id, wild.EntityId));
        // The town built above is the only town, so it is the nearest one.
        client.Send("citizens-send-wild-citizen-to-closest-town", new SendWildCitizenToClosestTownMessage { EntityId = entityId, WildCitizenId = wildId });
        Assert.Equal(wildId, client.WaitForMessage<RemoveWildCitizenMessage>("wild-citizens-remove-wild-citizen").WildCitizenId);
        Assert.Equal(town.Model.Id, client.WaitForMessage<CreateOverviewCitizenForTownMessage>("citizens-create-overview-citizen-for-town").TownId);
        // The town citizen keeps the wild citizen's id and name key, along with merchant level 4
        // and the expertise buff.
        var citizen = ServerGameState.Citizens[wildId];
        Assert.Equal(("Citizens_Name_Solinus", 4, "citizen_aura:buff:expertise"), (citizen.Name.Id, citizen.JobExperience["job:merchant"].Level, Assert.Single(citizen.Auras).DataId));
        // Both the wild citizen and its entity are gone.
        Assert.False(ServerGameState.WildCitizens.ContainsKey(wildId) || ServerGameState.Entities.ContainsKey(entityId));
        // Asking for the wild citizen again returns the byte 1 instead of a response.
        Assert.Equal((byte)1, client.Get("wild-citizens-get-wild-citizen", new GetWildCitizenRequest { WildCitizenId = wildId }));
    }
}
