/*
 * Drops a wheat stack from Ann's bag and follows it onto the server, into the client's world items
 * and into another player's hands. A bare engine whose event bus is subscribed to the client's
 * service assembly lets server messages reach the client's receivers. The client is pumped with
 * network and world item updates until the drop comes to rest. After a wait, the test checks that
 * the server and client positions agree and that the item lies 40 to 60 units from Ann. Bob then
 * joins and reports his position on the item, and the loot message names someone other than Ann.
 * The shared statics and the client's world items are reset in finally.
 */
using System.Runtime.CompilerServices;
using Calratec;
using Calratec.GameModels;
using Calratec.GameModels.Services;
using Calratec.GameModels.Systems;
using Calratec.Multiplayer.Network;
using Calratec.Multiplayer.Services;
using DorleZa.Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObteRa;
using ObteRa.EventBus;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using ObteRa.ServerManagers;
using ObteRa.ServerServices;
using Shared.Models.Items;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class WorldItemDropTests
{
    [Fact]
    public void AStackDroppedFromTheBagLiesOnTheServerWhereItIsDrawnAndAnotherPlayerWalkingOntoItGetsIt()
    {
        using var server = new TestServer();
        // A stack of 3 is the only item in Ann's bag.
        var wheat = new ItemInstanceModel("material:wheat") { Id = Guid.NewGuid(), StackCount = 3 };
        using var ann = new PlayClient(server, "Ann", wheat);
        // The server's messages reach the client's receivers, as in play (the icons and the world's art made with a blank texture).
        var engine = (CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine));
        typeof(CandideEngine).GetField(nameof(CandideEngine.NetworkEventBusManager))!.SetValue(engine, new EventBusManager());
        // Subscribes every receiver in the assembly that holds WorldItemService.
        engine.NetworkEventBusManager.Subscribe(typeof(WorldItemService).Assembly);
        (Globals.Game, ConnectService.State.Step, Content.DefaultTexture) = (engine, ConnectionStep.Playing, (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D)));
        // Creates a static collision tree only if the entity system has none yet.
        GameState.EntitySystem.CollisionGroup.StaticTree ??= new(4, 0, 0);
        try
        {
            SimpleInventoryService.SendDropItem(new DropItemMessage { InventoryId = ann.Character.CharacterInventoryModel.InventoryId, ItemInstanceId = wheat.Id, Direction = 1 });
            // Finds the client's world item by the dropped stack's instance id. SingleOrDefault
            // throws if two items match.
            Func<WorldItemModel?> drawn = () => GameState.WorldItems.Values.SingleOrDefault(item => item.WorldItem.ItemInstanceId == wheat.Id)?.WorldItem;
            // The second delegate is the step run on each pump: one network update of 10 ms, then
            // one world item update of 0.01 seconds.
            PlayClient.Pump(() => drawn() is { InRest: true }, () =>
            {
                NetworkManager.Update(TimeSpan.FromMilliseconds(10));
                WorldItemSystem.Update(0.01f);
            });

            // Its dropper, standing still, does not get it back once its wait is over.
            Thread.Sleep(2500);
            // One more network update picks up anything the server sent during the sleep.
            NetworkManager.Update(TimeSpan.FromMilliseconds(10));
            Vector3 lying = default;
            // Reads where the server has the item lying, by the id of the client's item.
            TestServer.OnServer(() => lying = ServerGameState.WorldItems[drawn()!.Id].WorldItemModel.Position);
            // The client draws the item no farther from the server's position than the pickup
            // radius.
            Assert.InRange(Vector3.Distance(lying, drawn()!.Position), 0, WorldItemServerManager.PickUpRadius);
            // The item lands beside Ann rather than under her, 40 to 60 units away.
            Assert.InRange(Vector3.Distance(lying, ann.Character.Position), 40, 60);

            using var bob = PlayClient.JoinOther(server);
            // Bob reports a position exactly on the item, with full health.
            bob.Send("player-update", new PlayerUpdateMessage { Position = drawn()!.Position, Health = 100 });
            Assert.NotEqual(ann.Character.EntityId, bob.WaitForMessage<LootWorldItemMessage>("loot-world-item").LootingEntityId);
        }
        finally
        {
            (Globals.Game, ConnectService.State.Step, Content.DefaultTexture) = (null, default, null);
            // Clears the client's world items so the dropped wheat is not left behind.
            GameState.WorldItems.Clear();
        }
    }
}
