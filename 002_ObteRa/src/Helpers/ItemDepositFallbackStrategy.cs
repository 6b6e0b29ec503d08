/*
 * Five choices for where items go: storage, output, either order, or none.
 */
namespace ObteRa.Helpers
{
    public enum ItemDepositFallbackStrategy
    {
        StorageOnly,
        OutputOnly,
        CheckOutputThenStorage,
        CheckStorageThenOutput,
        None,
    }
}
