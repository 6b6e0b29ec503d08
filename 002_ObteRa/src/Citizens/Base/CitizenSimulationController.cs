using static ObteRa.Entities.ScheduleSystem;

namespace ObteRa.Citizens.Base;

/// <summary>
/// A citizen in the simulation, with its schedule.
/// </summary>
public class CitizenSimulationController
{
    public Guid CitizenId;
    public readonly Schedule Schedule = new();
}
