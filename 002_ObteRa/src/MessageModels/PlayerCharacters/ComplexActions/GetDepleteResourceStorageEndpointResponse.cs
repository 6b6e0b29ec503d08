/*
 * Response data carrying the remaining stack count as an integer.
 */
namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class GetDepleteResourceStorageEndpointResponse
{
    public int StackCountRemaining;
}
