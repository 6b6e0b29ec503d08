/*
 * The request lists entity ids and the response returns ServerEntityModel instances; both arrays
 * are required.
 */
using ObteRa.Entities;

namespace ObteRa.MessageModels.Entities;

public class GetEntitiesRequest 
{
	public required Guid[] EntityIds;
}

public class GetEntitiesResponse 
{
	public required ServerEntityModel[] Entities;
}
