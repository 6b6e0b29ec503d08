/*
 * Response to a placement request that holds only whether it succeeded.
 */
namespace ObteRa.MessageModels.Furniture
{
    public struct GetPlaceFurnitureResponse
    {
        public required bool Success;
    }
}
