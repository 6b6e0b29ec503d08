/*
 * Pairs a citizen slot id with a job id that may be absent.
 */
using ObteRa.SimulationModels;

namespace ObteRa.MessageModels.Constructions
{
    public struct CitizenSlotAndJob
    {
        public Guid CitizenSlotId;
        public Guid? JobId;
    }
}
