using Microsoft.Xna.Framework;
using ObteRa.Game;
using ObteRa.Models.Buildings;
using ObteRa.Models.Citizen;
using ObteRa.Toolkit;
using Shared.Models.Stats;

namespace ObteRa.Helpers;

/// <summary>
/// How long a trade route's carrier walks between its two trading posts: the straight way between
/// their middles at CarrierSpeed, times the carrier's movement speed and the world's trade route
/// speed. The server times each leg by it; the client shows the estimate of a round trip.
/// </summary>
public static class TradeRoutesHelper
{
    /// <summary>
    /// World units a second of a carrier of movement speed 1 in a world of trade route speed 1.
    /// </summary>
    public const float CarrierSpeed = 48f;

    /// <summary>
    /// Seconds from one trading post to the other.
    /// </summary>
    public static float Server_GetRouteTime(BuildingInstanceModel home, BuildingInstanceModel destination, CitizenModel carrier, GameConfig config, float tradeRouteSpeed)
    {
        return GetRouteTime(home, destination, carrier.CitizenStats.Stats, tradeRouteSpeed);
    }

    /// <summary>
    /// Seconds there and back; the units carried do not change how fast the carrier walks.
    /// </summary>
    public static float Client_GetEstimatedRoundTripTime(BuildingInstanceModel home, BuildingInstanceModel destination, Dictionary<string, Stat> citizenStats,
        CitizenModel carrier, GameConfig config, int units, float tradeRouteSpeed)
    {
        return 2 * GetRouteTime(home, destination, citizenStats, tradeRouteSpeed);
    }

    private static float GetRouteTime(BuildingInstanceModel home, BuildingInstanceModel destination, Dictionary<string, Stat> citizenStats, float tradeRouteSpeed)
    {
        float distance = Vector2.Distance(TileBoundsHelper.GetCenteredPositionFromTileBounds(home.TileBounds),
            TileBoundsHelper.GetCenteredPositionFromTileBounds(destination.TileBounds));
        float movementSpeed = citizenStats.TryGetValue(StatId.MovementSpeed, out Stat? stat) && stat.CalculatedValue > 0 ? stat.CalculatedValue : 1f;
        return distance / (CarrierSpeed * movementSpeed * Math.Max(tradeRouteSpeed, 0.01f));
    }
}
