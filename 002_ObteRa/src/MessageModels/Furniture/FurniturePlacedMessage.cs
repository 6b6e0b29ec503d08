/*
 * Message wrapping the server entity model of a placed piece of furniture.
 */
using ObteRa.Entities;

namespace ObteRa.MessageModels.Furniture
{
    public struct FurniturePlacedMessage
    {
        public required ServerEntityModel Model;
    }
}
