/*
 * The request names a world by id; the response returns a required ServerEntityModel array.
 */
using ObteRa.Entities;

namespace ObteRa.MessageModels.Entities;

public class GetWorldEntitiesMessage
{
	public Guid WorldId;
}

public class GetWorldEntitiesResponse 
{
	public required ServerEntityModel[] Entities;
}
