/*
 * Covers furniture from end to end: placing, restyling and picking up through server messages, and
 * crafting at a carpenter job written straight into ServerGameState. A chest's own inventory is
 * dropped as world items whether the chest is picked up or broken. The client-side
 * FurnitureListView decides what can be selected. The server tests talk only through a TestClient;
 * where a test puts items into an inventory, it does so inside TestServer.OnServer.
 */
using Calratec.CandideUI;
using Calratec.GameModels;
using Calratec.PlayerMode.Furniture;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Furniture;
using ObteRa.MessageModels.Jobs;
using ObteRa.MessageModels.WorldItems;
using ObteRa.Models.Job;
using ObteRa.ServerControllers;
using ObteRa.SimulationModels;
using Shared;
using Shared.Combat;
using Tests.Calratec.Play;
using Tests.Shared;

namespace Tests.ObteRa;

[Collection(SharedDataCollection.Name)]
public class FurnitureTests
{
    [Fact]
    public void APlayerPlacesAPieceOfFurnitureRestylesItPicksItUpAndHasOneMadeAtAJob()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        // One message is reused: it is first sent with Style 2, which the server refuses, then
        // again with Style 0.
        var place = new GetPlaceFurnitureMessage
        {
            FurnitureId = "bed", Position = new Vector3(ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize, 0), Rotation = 0, Alternate = 0, Style = 2, EntityId = Guid.NewGuid(),
        };

        Assert.False(Assert.IsType<GetPlaceFurnitureResponse>(client.Get("get-place-furniture", place)).Success);
        place.Style = 0;
        Assert.True(Assert.IsType<GetPlaceFurnitureResponse>(client.Get("get-place-furniture", place)).Success);
        // The accepted style shows up as the frame: 0 here, and 1 after the restyle below.
        Assert.Equal(0, client.WaitForMessage<FurniturePlacedMessage>("furniture-placed").Model.FrameOverride);
        client.Send("furniture-change-style", new FurnitureChangeStyleMessage { EntityId = place.EntityId, Rotation = 0, Alternate = 0, Style = 1 });
        Assert.Equal(1, client.WaitForMessage<FurnitureStyleMessage>("furniture-frame").Frame);
        // Picking up by the listed entity id returns one (furniture id, count) pair for each kind
        // and removes the entity from the server.
        var pickedUp = Assert.IsType<GetPickupFurnitureResponse>(client.Get("get-pickup-furniture", new GetPickupFurnitureMessage { EntityId = place.EntityId, EntityIds = [place.EntityId] }));
        Assert.Equal([("bed", 1)], pickedUp.PickedUp);
        Assert.DoesNotContain(place.EntityId, ServerGameState.Entities.Keys);

        // A bare carpenter building, and a job that points at it, are written straight into the
        // server state; the craft request names the job only by its id.
        var carpenter = new BuildingSimulationModel { InstanceModel = { Id = Guid.NewGuid(), BuildingTypeId = "carpenter" } };
        ServerGameState.Buildings[carpenter.InstanceModel.Id] = carpenter;
        var job = new JobModel { Id = Guid.NewGuid(), BaseId = "job:carpenter", BuildingId = carpenter.InstanceModel.Id };
        ServerGameState.Jobs[job.Id] = job;
        Assert.Equal("leather_bed", Assert.IsType<GetTryCraftFurnitureResponse>(client.Get("try-get-craft-furniture", new GetTryCraftFurnitureMessage { JobId = job.Id, FurnitureId = "leather_bed" })).FurnitureId);
        // An unknown job id is answered with the byte 1 instead of a response object.
        Assert.Equal((byte)1, client.Get("try-get-craft-furniture", new GetTryCraftFurnitureMessage { JobId = Guid.NewGuid(), FurnitureId = "leather_bed" }));
    }

    [Fact]
    public void AChestPlacedInFurnitureModeIsThePlayersOwnWithTheInventoryOfTheChestsConstructionAndPickedUpLeavesItsItems()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        var ann = client.LogIn();
        var place = new GetPlaceFurnitureMessage { FurnitureId = "placeable_chest", Position = new Vector3(ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize, 0), Rotation = 0, Alternate = 0, Style = 0, EntityId = Guid.NewGuid() };

        Assert.True(Assert.IsType<GetPlaceFurnitureResponse>(client.Get("get-place-furniture", place)).Success);
        var placed = client.WaitForMessage<FurniturePlacedMessage>("furniture-placed").Model;
        // Placing a chest records the placing character as its owner and creates a 25-slot
        // inventory; both reach the client as string parameters on the placed model.
        Assert.Equal(ann.EntityId.ToString(), placed.Parameters!["owner_character_id"]);
        var inventoryId = Guid.Parse(placed.Parameters["inventory_id"]);
        Assert.Equal(25, ServerGameState.Inventories[inventoryId].InventorySlots.Length);

        // Picked up, what it holds lies where it stood.
        TestServer.OnServer(() => ServerGameState.Inventories[inventoryId].InventorySlots[3] = ItemInstanceSController.CreateNewItemInstance("material:wood_plank", 5, default, inventoryId));
        // EntityIds is null here, so the pickup is named by EntityId alone.
        client.Get("get-pickup-furniture", new GetPickupFurnitureMessage { EntityId = place.EntityId, EntityIds = null });
        var dropped = client.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel;
        // The dropped stack keeps its five planks and lands at the chest's position, and the
        // chest's inventory is deleted from the server.
        Assert.Equal(("material:wood_plank", 5, placed.Position), (dropped.DataId, dropped.StackCount, dropped.Position));
        Assert.DoesNotContain(inventoryId, ServerGameState.Inventories.Keys);
    }

    [Fact]
    public void AChestBrokenByHitsLeavesItsItemsWhereItStood()
    {
        using var server = new TestServer();
        using var client = new TestClient(server);
        client.LogIn();
        client.Get("get-place-furniture", new GetPlaceFurnitureMessage { FurnitureId = "placeable_chest", Position = new Vector3(ServerGameState.SpawnTile.ToVector2() * SharedGlobals.TileSize, 0), Rotation = 0, Alternate = 0, Style = 0, EntityId = Guid.NewGuid() });
        var placed = client.WaitForMessage<FurniturePlacedMessage>("furniture-placed").Model;
        var inventoryId = Guid.Parse(placed.Parameters!["inventory_id"]);
        TestServer.OnServer(() => ServerGameState.Inventories[inventoryId].InventorySlots[3] = ItemInstanceSController.CreateNewItemInstance("material:wood_plank", 5, default, inventoryId));

        // The last of its hits in the hitting mode, as the client deals it.
        client.Send("entity-deal-damage", new DealDamageMessage
        {
            VictimId = placed.Id, Damage = placed.Health, BeforeHealth = placed.Health, NewHealth = 0,
            HitInfo = new HitInfo { Damage = new DamageTypesArray { Impact = placed.Health }, Resisted = new DamageTypesArray() },
        });
        // The wait filters by item id, so it finds the planks put in slot 3 whatever else the
        // break spawns.
        var dropped = client.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item", message => message.WorldItemModel.DataId == "material:wood_plank").WorldItemModel;
        Assert.Equal((5, placed.Position), (dropped.StackCount, dropped.Position));
        Assert.DoesNotContain(inventoryId, ServerGameState.Inventories.Keys);
    }

    [Fact]
    public void FurnitureModesListTakesTheBedsThePlayerHas()
    {
        EntityTemplateTests.LoadDoodads();
        var list = new FurnitureListView { FurnitureViewStyle = FurnitureListView.ViewStyle.Inventory };
        // FurnitureAmounts is static client state; the old value is restored in finally so that
        // other tests see it unchanged.
        var had = PlayerGameState.FurnitureAmounts;
        PlayerGameState.FurnitureAmounts = new() { ["bed"] = 1 };
        try
        {
            // In the Inventory view style, only furniture the player holds can be selected: the
            // one bed can, the leather bed can't.
            Assert.True(list.CanSelectOption(("bed", 0, 0, 0)));
            Assert.False(list.CanSelectOption(("leather_bed", 0, 0, 0)));
        }
        finally
        {
            PlayerGameState.FurnitureAmounts = had;
        }
    }

    [Fact]
    public void AControllerMoveInAnEmptyFurnitureListSelectsNothing()
    {
        var list = new FurnitureListView { FurnitureViewStyle = FurnitureListView.ViewStyle.Inventory };

        // With no options in the list, a controller move has nothing to land on.
        list.OnControllerNavigation(ControllerNavigation.Right);
        // Back on the mouse, the list checks its selection against the stock.
        list.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60f)));
        Assert.Null(list.SelectedFurnitureOption);
    }
}
