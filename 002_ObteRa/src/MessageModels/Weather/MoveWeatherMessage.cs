/*
 * Moves one weather instance, named by its Guid, to a new 2D position.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Weather;

public class MoveWeatherMessage
{
    public Guid WeatherId;
    public Vector2 Position;
}
