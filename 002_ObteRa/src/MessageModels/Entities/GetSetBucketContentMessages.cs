/*
 * The request pairs an entity id with a required string-to-string parameter dictionary, while the
 * response type declares no members.
 */
namespace ObteRa.MessageModels.Entities;

public class GetSetBucketContentRequest 
{
	public Guid EntityId;
	public required Dictionary<string, string> Parameters;
}

public class GetSetBucketContentResponse 
{
}
