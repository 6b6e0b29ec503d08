/*
 * Carries a player's view area as one integer Point.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class SetPlayerViewAreaMessage
{
    public Point ViewArea;
}
