/*
 * Carries one construction id, as text, in a network message.
 */
namespace ObteRa.MessageModels;

public class AddConstructionRecipeMessage
{
    public string ConstructionId;
}
