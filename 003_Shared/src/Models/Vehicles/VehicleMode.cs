using System.Text.Json.Serialization;

namespace Shared.Models.Vehicles;

/// <summary>
/// Unknown is the zero value and stands for an unset mode.
/// </summary>
public enum VehicleMode
{
    Unknown,
    Catapult,
    Boat,
    GoKart,
    // The same vehicles under the ways that the client steers them.
    Driver = GoKart,
    SteerForward = GoKart,
    SteerSide = Boat,
    Vehicle = Catapult,
    RtsSelfPosition = Catapult,
    NoMovement = Unknown,
    // The same values under the names that the client uses.
    None = Unknown,
    // The same vehicles under the names that the server uses.
    Siege = Catapult,
    Tricycle = GoKart
}
