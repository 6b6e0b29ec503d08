/*
 * Packs a DateTime into one uint that holds both time of day and day count.
 */
using System;

namespace ObteRa.Models;

public struct FarmlandStatusModel
{
    public uint Timestamp;

    public FarmlandStatusModel(DateTime currentTime)
    {
        var dayNb = currentTime.Ticks / TimeSpan.TicksPerDay;
        var time = currentTime.Ticks - dayNb * TimeSpan.TicksPerDay;
        const long mult = ~((1L << 2) - 1);
        var day = dayNb & ((1L << 2) - 1);
        var hour = time / TimeSpan.TicksPerSecond & mult;

        // The low two bits hold the day count mod 4, and the rest holds seconds into the day
        // rounded down to a multiple of 4; for example, day 5 at 10 seconds gives 8 | 1 = 9.
        Timestamp = (uint)(hour | day);
    }
}
