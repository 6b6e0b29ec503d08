/*
 * Checks that the local player's actions, sent through PlayerActionService, reach a second player
 * on the same test server, and that the server state follows them. Ann is the local client whose
 * services do the sending. Bob is a test client that sends raw requests and waits for named
 * messages. The tests cover the plain action messages and the last-action request, then lifting,
 * throwing and letting go of a creature. They also cover lifting a bundle off a resource storage,
 * throwing resources into a storage's pit, and a thrown flint breaking on a stone.
 */
using Calratec.Entities.PlayerState;
using Calratec.Entities.PlayerState.PlayerStates;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using ObteRa.Entities;
using ObteRa.MessageModels;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.PlayerCharacters.ComplexActions;
using ObteRa.MessageModels.Players;
using ObteRa.MessageModels.WorldItems;
using ObteRa.ServerManagers;
using Shared;
using Shared.Combat;
using Shared.Entity;
using Shared.Models;
using Shared.Models.Player;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class PlayerActionTests
{
    [Fact]
    public void TheLocalPlayersActionsReachTheOtherPlayerWhoAsksForTheLastOneWhenItLoadsThePlayer()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // Ann's player id, which every relayed action carries as its first value.
        int id = ann.Login.PlayerId;

        // Each kind of send arrives under its own message name, with its values as a tuple of
        // ints, floats and vectors.
        PlayerActionService.SendIdle();
        // The movement status travels as its int, 3, and comes back again in the last action state
        // below.
        PlayerActionService.SendMovementKeysPressed((MovementKeysStatus)3);
        PlayerActionService.SendBowSecondaryAttack(1f);
        // SwordAttackVariant.Second arrives as the int 1, with the action type SwordStartAttack.
        PlayerActionService.SendAttack(SwordAttackVariant.Second, 2f);
        // FullyCharged likewise arrives as 1, under SledgehammerStartAttack.
        PlayerActionService.SendSledgehammerAttack(SledgehammerAttackVariant.FullyCharged, 3f, 4f);
        PlayerActionService.SendDaggerAttack(5f, 6f, 7f);
        PlayerActionService.SendDodge(1, 8f, Vector3.One);
        PlayerActionService.SendPlacing(new PlacingStateParameters { Structure = WorldTile.StructureType.Wall });
        // Sitting carries an empty seat id and the position before sitting, which bob reads back
        // as PositionBeforeSitting.
        PlayerActionService.SendSitting(Guid.Empty, Vector3.UnitX);

        Assert.Equal((id, (int)PlayerCharacterActionType.Idle), bob.WaitForMessage<(int, int)>("player-action"));
        Assert.Equal((id, (int)PlayerCharacterActionType.MovementKeysPressed, 3), bob.WaitForMessage<(int, int, int)>("player-action-int"));
        Assert.Equal((id, (int)PlayerCharacterActionType.BowSecondaryAttack, 1f), bob.WaitForMessage<(int, int, float)>("player-action-float"));
        Assert.Equal((id, (int)PlayerCharacterActionType.SwordStartAttack, 1, 2f), bob.WaitForMessage<(int, int, int, float)>("player-action-int-float"));
        Assert.Equal((id, (int)PlayerCharacterActionType.SledgehammerStartAttack, 1, 3f, 4f), bob.WaitForMessage<(int, int, int, float, float)>("player-action-int-float-float"));
        Assert.Equal((id, (int)PlayerCharacterActionType.DaggerAttack, 5f, 6f, 7f), bob.WaitForMessage<(int, int, float, float, float)>("player-action-float-float-float"));
        Assert.Equal((id, (int)PlayerCharacterActionType.Dodge, 1, 8f, Vector3.One), bob.WaitForMessage<(int, int, int, float, Vector3)>("player-action-int-float-vector3"));
        Assert.Equal(WorldTile.StructureType.Wall, bob.WaitForMessage<(int, int, PlacingStateParametersMessage Placing)>("player-action-placing").Placing.Structure);
        var sat = bob.WaitForMessage<PlayerSatActionMessage>("player-sitting");
        Assert.Equal((id, (int)PlayerCharacterActionType.EntitySitting, Vector3.UnitX), (sat.NewState.PlayerId, sat.NewState.ActionType, sat.PositionBeforeSitting));

        // Bob asks for ann's last action by her id. The answer's type is sitting, while IntArg1 1
        // and FloatArg1 8 match the dodge's values, and the movement state keeps keys down with
        // status 3.
        bob.Send("request-player-action", id);
        var state = bob.WaitForMessage<PlayerCharacterActionState>("player-action-state");
        Assert.Equal((id, (int)PlayerCharacterActionType.EntitySitting, 1, 8f, true, 3), (state.PlayerId, state.ActionType, state.IntArg1, state.FloatArg1,
            state.MovementState.MovementKeysDown, state.MovementState.KeysStatus));
    }

    [Fact]
    public void TheLocalPlayerLiftsACreatureThrowsItAndLetsGoAsTheOtherPlayerSees()
    {
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        // With cheats on, bob spawns a rabbit at ann's position in her world, and the spawn
        // message gives its id.
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.Rabbit, Position = ann.Character.Position, WorldId = ann.Character.WorldId });
        ServerEntityModel rabbit = bob.WaitForMessage<ServerEntityModel>("spawn-entity");

        GetPlayerAttachResponse? lifted = null;
        // The lift's answer comes through the first callback; the second callback is left empty.
        PlayerActionService.SendRequestLifting(rabbit.Id, EntityAttachPriority.Default, response => lifted = response, () => { });
        PlayClient.Pump(() => lifted != null);
        Assert.False(lifted!.Fail);
        Assert.Equal(rabbit.Id, bob.WaitForMessage<PlayerAttachedEntityMessage>("player-attached-entity").AttachedEntityId);
        // The server records ann's entity as the rabbit's carrier.
        Assert.Equal(ann.Character.EntityId, global::ObteRa.ServerGameState.Entities[rabbit.Id].CarrierEntityId);

        // ActionId 17 comes back as the throw's new state action type.
        PlayerActionService.SendThrowing(new PlayerThrowMessage { ActionId = 17, TargetEntityId = rabbit.Id, ThrowStartPosition = ann.Character.Position, Velocity = Vector3.UnitX });
        var threw = bob.WaitForMessage<PlayerThrewEntityMessage>("player-throw");
        Assert.Equal((rabbit.Id, Vector3.UnitX, 17), (threw.ThrownEntityId, threw.ThrowVelocity, threw.NewState.ActionType));

        // Letting go at UnitY is seen by bob, and it clears the carrier on the server.
        PlayerActionService.SendDetachAction(Vector3.UnitY, 18);
        Assert.Equal(Vector3.UnitY, bob.WaitForMessage<PlayerDetachedEntityMessage>("player-player-detach").DetachedPosition);
        Assert.Null(global::ObteRa.ServerGameState.Entities[rabbit.Id].CarrierEntityId);
    }

    [Fact]
    public void TheLocalPlayerLiftsABundleOffAStoragesStackWhichTheOtherPlayerSeesAndIsToldWhatIsLeft()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var storage = BuildingTests.MaterialStorage();
        // Three lumber are put into the storage on the server through OnServer before the grab.
        TestServer.OnServer(() => global::ObteRa.ServerGameState.InternalResourceStorages[storage.InstanceModel.ResourceStorageId!.Value].ResourceAmounts["resource:lumber"] = 3);
        Guid bundleId = Guid.NewGuid();

        int? left = null;
        // Grabs one lumber as a bundle under an id the client chose; the answer's remaining count
        // is 3 - 1 = 2.
        PlayerActionService.SendGetPlayerDepleteResourceStorageEndpointAndGrabLifting(bundleId, storage.InstanceModel.Id, "resource:lumber", 1,
            response => left = response.StackCountRemaining, () => { });
        PlayClient.Pump(() => left != null);

        Assert.Equal(2, left);
        // The bundle appears to bob as attached under that same client-chosen id.
        Assert.Equal(bundleId, bob.WaitForMessage<PlayerAttachedEntityMessage>("player-attached-entity").AttachedEntityId);
        Assert.Equal(ann.Character.EntityId, global::ObteRa.ServerGameState.Entities[bundleId].CarrierEntityId);
    }

    [Fact]
    public void ALumberAndAStoneThrownIntoTheMaterialStoragesPitGoIntoItsResourceStorage()
    {
        // Doodad templates are loaded before the server is made.
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        var storage = BuildingTests.MaterialStorage();
        // An item lies elsewhere in the world: the pit takes those in its tiles into the storage's inventory.
        TestServer.OnServer(() => WorldItemServerManager.SpawnNewItemAsWorldItem("material:wood_plank", 1, ann.Character.Position - new Vector3(200, 0, 0), Vector3.Zero, ann.Character.WorldId));
        // Its map's pit lies across the middle of the storage's tiles.
        var pit = new Vector3((storage.InstanceModel.TileBounds.Center.ToVector2() + new Vector2(0.5f)) * SharedGlobals.TileSize, 0);
        // Lumber first, then stone. Each is spawned, lifted, and thrown from the pit's position.
        foreach (Guid resource in new[] { EntityIds.LumberResourceEntityGuid, EntityIds.StoneResourceEntityGuid })
        {
            bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = resource, Position = ann.Character.Position, WorldId = ann.Character.WorldId });
            // The filter skips spawn messages for any other entity, such as the earlier pile.
            ServerEntityModel pile = bob.WaitForMessage<ServerEntityModel>("spawn-entity", spawned => spawned.BaseId == resource);
            GetPlayerAttachResponse? lifted = null;
            PlayerActionService.SendRequestLifting(pile.Id, EntityAttachPriority.Default, response => lifted = response, () => { });
            PlayClient.Pump(() => lifted != null);

            PlayerActionService.SendThrowing(new PlayerThrowMessage { ActionId = 17, TargetEntityId = pile.Id, ThrowStartPosition = pit, Velocity = Vector3.UnitX });
            // The next resource is sent only after this one has left the server's entities, which
            // is how its intake by the pit is detected.
            PlayClient.Pump(() => !global::ObteRa.ServerGameState.Entities.ContainsKey(pile.Id));
        }

        // One of each was taken in, so both amounts read 1.
        var amounts = global::ObteRa.ServerGameState.InternalResourceStorages[storage.InstanceModel.ResourceStorageId!.Value].ResourceAmounts;
        Assert.Equal((1, 1), (amounts["resource:lumber"], amounts["resource:stone"]));
    }

    [Fact]
    public void AFlintThrownAtAStoneBreaksThereIntoShards()
    {
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        Vector3 at = ann.Character.Position;
        // The stone lies 40 units along x from ann; the flint is spawned at her position and then
        // lifted.
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.StoneResourceEntityGuid, Position = at + new Vector3(40, 0, 0), WorldId = ann.Character.WorldId });
        bob.Send("request-spawn-entity", new RequestSpawnEntityMessage { EntityBaseId = EntityIds.FlintEntityGuid, Position = at, WorldId = ann.Character.WorldId });
        ServerEntityModel flint = bob.WaitForMessage<ServerEntityModel>("spawn-entity", spawned => spawned.BaseId == EntityIds.FlintEntityGuid);
        GetPlayerAttachResponse? lifted = null;
        PlayerActionService.SendRequestLifting(flint.Id, EntityAttachPriority.Default, response => lifted = response, () => { });
        PlayClient.Pump(() => lifted != null);

        // Thrown from 28 along x and 4 along z, with velocity 100 along x, toward the stone 12
        // units further on.
        PlayerActionService.SendThrowing(new PlayerThrowMessage { ActionId = 17, TargetEntityId = flint.Id, ThrowStartPosition = at + new Vector3(28, 0, 4), Velocity = new Vector3(100, 0, 0) });
        // The flint is removed as a collision, and then a single world item of two flint shards is
        // spawned.
        Assert.Equal(EntityRemoveType.EntityCollision, bob.WaitForMessage<RemoveEntityMessage>("remove-entity", removed => removed.EntityId == flint.Id).EntityRemoveInfo.RemoveType);
        var shards = bob.WaitForMessage<SpawnWorldItemMessage>("spawn-world-item").WorldItemModel;
        Assert.Equal(("material:flint_shard", 2), (shards.DataId, shards.StackCount));
    }
}
