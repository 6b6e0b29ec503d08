/*
 * Batches several UpdateInternalResourceStorageChangedMessage entries into one required array.
 */
namespace ObteRa.MessageModels.InternalResourceStorage;

public class UpdateManyInternalResourceStorageChangedMessage
{
	public required UpdateInternalResourceStorageChangedMessage[] Updates;
}
