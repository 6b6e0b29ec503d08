/*
 * Holds a weather id, radius and duration, all required at creation.
 */
namespace Shared.Combat.Spells.Parameters;

public class WeatherSpellArgs
{
    public required string WeatherId;
    public required float Radius;
    public required float Duration;
}
