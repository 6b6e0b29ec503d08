/*
 * Response data: a failure flag and an optional actual carrier id.
 */
namespace ObteRa.MessageModels.PlayerCharacters.ComplexActions;

public class GetPlayerAttachResponse
{
    public bool Fail;
    public Guid? ActualCarrier;
}
