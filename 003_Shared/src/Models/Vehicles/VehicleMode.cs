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
    GoKart
}
