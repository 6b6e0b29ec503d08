/*
 * Names a server script by string id and gives it one optional Guid argument.
 */
namespace ObteRa.MessageModels;

public class RunServerScriptMessage
{
    public string ServerScriptId;
    public Guid? GuidArg1;
}
