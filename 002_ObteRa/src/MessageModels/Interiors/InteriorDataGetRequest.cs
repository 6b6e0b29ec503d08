/*
 * Request for an interior's data, naming its world by id.
 */
namespace ObteRa.MessageModels.Interiors
{
    public struct InteriorDataGetRequest
    {
        public required Guid WorldId;
    }
}
