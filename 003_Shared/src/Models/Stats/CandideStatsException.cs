/*
 * An exception that carries only a message, passed through to Exception.
 */
using System;

namespace Shared.Models.Stats
{
    public class CandideStatsException : Exception
    {
        public CandideStatsException(string? s) : base(s)
        {
        }
    }
}
