/*
 * Carries a single boolean, FurnitureMode, with no player id attached.
 */
namespace ObteRa.MessageModels.Players;

public class PlayerSetFurnitureMode
{
    public bool FurnitureMode;
}
