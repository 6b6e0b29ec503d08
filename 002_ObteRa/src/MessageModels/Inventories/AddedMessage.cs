/*
 * Names an added item; the amount isn't required and stays zero when left out.
 */
namespace ObteRa.MessageModels.Inventories
{
    public struct AddedMessage
    {
        public required string ItemId;
        public int Amount;
    }
}
