/*
 * Response data listing entity ids; the list starts empty.
 */
namespace ObteRa.MessageModels.Chunks;

public class GetChunkEntitiesResponse
{
    public List<Guid> Entities = new();
}
