/*
 * Asks for a teleport; the target building id is optional and may be null.
 */
namespace ObteRa.MessageModels.Players;

public class TeleportMessage
{
    public Guid? TargetBuildingId;
}
