/*
 * Carries a single storage id.
 */
namespace ObteRa.MessageModels.InternalResourceStorage;

public class StopListeningOnInternalResourceStorageMessage
{
	public Guid Id;
}
