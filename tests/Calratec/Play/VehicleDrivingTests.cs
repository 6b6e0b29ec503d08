/*
 * Spawns a go-kart 64 units from Ann on a server started with cheats on. It then sends enter,
 * steer and leave messages through VehicleService and checks each one through Bob's client and the
 * server's entity state. Entering broadcasts the driver's id as an entity parameter. Steering
 * broadcasts the two values as the kart's speed and turn parameters, and the driven kart then
 * moves on the server. Leaving sets the parameter to an empty string and the server's DriverId to
 * null.
 */
using Calratec.Database.Doodad;
using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using ObteRa;
using ObteRa.Entities;
using ObteRa.MessageModels.Entities;
using ObteRa.MessageModels.Vehicles;
using ObteRa.ServerControllers;
using ObteRa.ServerManagers;
using Shared.Models.Vehicles;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

/// <summary>
/// The local player drives the go-kart spawned beside it, as its vehicle mode tells the server.
/// </summary>
[Collection(SharedDataCollection.Name)]
public class VehicleDrivingTests
{
    [Fact]
    public void ThePlayerGetsIntoTheKartSteersItAndGetsOutAndTheOtherPlayerSeesIt()
    {
        // Loads the doodad data so that the name "go_kart" resolves to a base id.
        EntityTemplateTests.LoadDoodads();
        using var server = new TestServer(cheats: true);
        using var ann = new PlayClient(server, "Ann");
        using var bob = PlayClient.JoinOther(server);
        ServerEntityModel? kart = null;
        // The spawn runs through TestServer.OnServer, and the kart is captured for the later
        // messages.
        TestServer.OnServer(() => kart = EntityServerManager.SpawnEntity(new SpawnEntityArgs
        {
            Id = Guid.NewGuid(), BaseId = DoodadDatabaseManager.Names["go_kart"], WorldId = ann.Character.WorldId,
            Position = ann.Character.Position + new Vector3(64, 0, 0),
        })!);
        Guid driver = ann.Character.EntityId;

        // Ann's character is the one entering, so its entity id is the driver in every message
        // that follows.
        VehicleService.Send_EnterVehicle(new EnterVehicleMessage { VehicleEntityId = kart!.Id, EnterringEntityId = driver });
        Assert.Equal(driver.ToString(), bob.WaitForMessage<UpdateEntityParameterMessage>("update-entity-parameter").Value);

        // As VehicleManager sends a kart's steering: scaled to its speed and turn velocities.
        VehicleService.Send_UpdateVehicle(new UpdateVehicleMessage { EntityId = kart.Id, DriverEntityId = driver, VehicleMode = VehicleMode.GoKart, Value1 = -0.5f, Value2 = 1.5f });
        var steering = bob.WaitForMessage<UpdateEntityParametersMessage>("update-entity-parameters").Parameters;
        // The two values come back as strings, "-0.5" for the speed and "1.5" for the turn.
        Assert.Equal(("-0.5", "1.5"), (steering["speed_percentage_velocity"], steering["angle_rotation_velocity"]));
        // The server's kart, driven, takes the steering and goes.
        var start = ann.Character.Position + new Vector3(64, 0, 0);
        // Pumps until the kart's server-side position is more than 1 unit from where it was
        // spawned.
        PlayClient.Pump(() => Vector3.Distance(ServerGameState.Entities[kart.Id].EntityWrapper!.Position, start) > 1);

        VehicleService.Send_LeaveVehicle(new LeaveVehicleMessage { VehicleEntityId = kart.Id, LeavingEntityId = driver });
        // The filter skips any parameter message that still carries the driver's id, so the value
        // read is the one sent on leaving.
        Assert.Equal("", bob.WaitForMessage<UpdateEntityParameterMessage>("update-entity-parameter", message => message.Value != driver.ToString()).Value);
        Assert.Null(ServerGameState.Entities[kart.Id].DriverId);
    }
}
