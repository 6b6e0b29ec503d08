/*
 * Reply for an interior world: its id, plus the entity models and world items it holds.
 */
using ObteRa.Entities;
using Shared.Models.Items;

namespace ObteRa.MessageModels.Interiors
{
    public struct InteriorDataGetResponse
    {
        public required Guid WorldId;
        public required List<ServerEntityModel> Entities;
        public required List<WorldItemModel> WorldItems;
    }
}
