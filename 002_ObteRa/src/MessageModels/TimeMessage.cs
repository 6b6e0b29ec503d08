/*
 * Carries a single DateTime value and nothing else.
 */
namespace ObteRa.MessageModels;

public class TimeMessage
{
    public DateTime Time;
}
