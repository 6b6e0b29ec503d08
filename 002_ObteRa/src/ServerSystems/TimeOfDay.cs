/*
 * Two phases of the day cycle: day and night.
 */
using ObteRa.Server;

namespace ObteRa.ServerSystems
{
    public enum TimeOfDay
    {
        Day,
        Night
    }
}
