/*
 * Names, by instance id, the item that is used as a war declaration.
 */
namespace ObteRa.MessageModels.Raids;

public class UseWarDeclarationMessage
{
    public Guid ItemInstanceId;
}
