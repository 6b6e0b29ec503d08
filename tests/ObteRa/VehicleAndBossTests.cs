/*
 * Tests standalone movement and timing helpers: catapult aiming and range clamping, the cyclops
 * eye bouncing off walls and holes, trade-route travel time, and a cart following its puller. Each
 * test builds its entities from a fresh EntitySystem or plain models, so there is no shared state
 * and no collection attribute.
 */
using Microsoft.Xna.Framework;
using ObteRa.Entities.ControllerSets.Catapult;
using ObteRa.Entities.ControllerSets.Cyclops;
using ObteRa.Entities.Controllers;
using ObteRa.Helpers;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using Shared.Entity;
using Shared.Models.Stats;
using Shared.Text;

namespace Tests.ObteRa;

public class VehicleAndBossTests
{
    [Fact]
    public void ACatapultTurnsTowardItsAimAtItsTurnSpeedAndRangesWithinItsUpgradeLevel()
    {
        EntityWrapper catapult = new EntitySystem(1).NewEntityWrapper()!;
        float range = 96;

        // Aiming south (a quarter turn) from facing east: a quarter second turns a quarter of it.
        Assert.True(ServerCatapultController.UpdateCatapultDirection(new Vector2(0, 1000), ref range, catapult, 0.25f, 0));
        // Aiming far beyond the catapult's reach, 1000 units away, both turns it and sets range to
        // the maximum aim range for upgrade level 0.
        Assert.Equal(0.25f, catapult.Direction, 3);
        Assert.Equal(ServerCatapultController.GetMaxAimRange(0), range);

        // Starts the second call from direction 1 instead of where the first call left off.
        catapult.Direction = 1;
        Assert.False(ServerCatapultController.UpdateCatapultDirection(new Vector2(0, 10), ref range, catapult, 0.25f, 2));
        // A target only 10 units away is raised to MinAimRange, here at upgrade level 2.
        Assert.Equal(ServerCatapultController.MinAimRange, range);
    }

    [Fact]
    public void TheCyclopsEyeBouncesOffWallsAndRollsBackOutOfTheHole()
    {
        EntityWrapper eye = new EntitySystem(1).NewEntityWrapper()!;
        // The eye starts rolling east.
        var behavior = new SharedCyclopsPopOutEyeBehavior(Vector2.Zero, 20) { VelocityDirection = new Vector2(1, 0) };

        // The wall took all of the eastward movement: it turns back west.
        var velocity = new Vector3(0, 0, 0);
        // The first argument is the movement the wall absorbed. Velocity is set to its negation,
        // and VelocityDirection flips to match.
        behavior.OnTerrainCollision(new Vector3(60, 0, 0), ref velocity);
        Assert.Equal(new Vector3(-60, 0, 0), velocity);
        Assert.Equal(new Vector2(-1, 0), behavior.VelocityDirection);

        // Rolling west into a hole that lies west of it, it rolls back east.
        eye.Position2 = new Vector2(100, 0);
        // The hole is at the origin and the eye at x 100, so the eye's direction is set to point
        // away from the hole, east.
        behavior.HoleBounce(eye, Vector2.Zero);
        Assert.Equal(new Vector2(1, 0), behavior.VelocityDirection);
    }

    [Fact]
    public void ATradeRouteTakesTheWayBetweenItsPostsAtTheCarriersAndTheWorldsSpeed()
    {
        var home = new BuildingInstanceModel { TileBounds = new Rectangle(0, 0, 2, 2) };
        var destination = new BuildingInstanceModel { TileBounds = new Rectangle(30, 0, 2, 2) };
        var carrier = new CitizenModel(new CitizenArgs { CitizenBaseId = "citizen", Name = new StringId("Ann"), CitizenPersonality = "", CitizenBackground = "" });
        // Only MovementSpeed matters to the route time here; it is set as a calculated value of 2.
        carrier.CitizenStats.Stats[StatId.MovementSpeed] = new Stat(StatId.MovementSpeed) { CalculatedValue = 2 };

        // 30 tiles of 16 = 480 units at 48 a second, twice as fast as a carrier of speed 1.
        float time = TradeRoutesHelper.Server_GetRouteTime(home, destination, carrier, new(), 1);
        // 480 / 48 / … gives 5 seconds for one way.
        Assert.Equal(5f, time, 3);
        // With these arguments the round-trip estimate comes out to four one-way times.
        Assert.Equal(4 * time, TradeRoutesHelper.Client_GetEstimatedRoundTripTime(home, destination, carrier.CitizenStats.Stats, carrier, new(), 3, 0.5f), 3);
    }

    [Fact]
    public void ACartFacesAndRollsAfterItsPullerAndStopsCloseBehindIt()
    {
        var system = new EntitySystem(2);
        EntityWrapper cart = system.NewEntityWrapper()!;
        EntityWrapper puller = system.NewEntityWrapper()!;
        puller.Position2 = new Vector2(0, 100);

        // The puller is 100 units south of the cart. The cart turns to direction 1, and its Y
        // velocity is the gap beyond FollowDistance times 10.
        ServerCart2Controller.UpdateCartVelocity(cart, puller);
        Assert.Equal(1f, cart.Direction, 3);
        Assert.Equal((100 - ServerCart2Controller.FollowDistance) * 10, cart.Velocity.Y, 1);

        // Inside FollowDistance the cart stops completely instead of creeping closer.
        puller.Position2 = new Vector2(0, ServerCart2Controller.FollowDistance / 2);
        ServerCart2Controller.UpdateCartVelocity(cart, puller);
        Assert.Equal(Vector3.Zero, cart.Velocity);
    }
}
