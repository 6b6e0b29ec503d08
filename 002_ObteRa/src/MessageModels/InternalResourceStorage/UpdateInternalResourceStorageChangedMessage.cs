/*
 * Gives one storage's resource amount updates and maximum amount updates as (resource, amount)
 * tuple arrays; neither array is required, so either may be null.
 */
namespace ObteRa.MessageModels.InternalResourceStorage;

public class UpdateInternalResourceStorageChangedMessage
{
	public Guid StorageId;
	public (string resource, int amount)[] ResourceAmountsUpdates;
	public (string resource, int amount)[] MaximumResourceAmountsUpdates;
}
