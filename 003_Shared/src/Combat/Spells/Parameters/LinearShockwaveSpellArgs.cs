/*
 * Holds only the time between ticks, which defaults to zero.
 */
namespace Shared.Combat.Spells.Parameters;

public class LinearShockwaveSpellArgs
{
    public float TimeBetweenTicks = 0.0f;
}
