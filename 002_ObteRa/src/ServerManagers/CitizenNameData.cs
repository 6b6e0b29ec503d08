/*
 * Pairs a citizen name key with an amount.
 */
namespace ObteRa.ServerManagers
{
    public struct CitizenNameData
    {
        public string NameKey;
        public int Amount;
    }
}
