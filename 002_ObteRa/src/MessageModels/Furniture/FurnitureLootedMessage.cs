/*
 * Message reporting an amount looted for a furniture id given as a string.
 */
using ObteRa.Entities;
using ObteRa.ServerControllers;

namespace ObteRa.MessageModels.Furniture
{
    public struct FurnitureLootedMessage
    {
        public required string FurnitureId;
        public required int Amount;
    }
}
