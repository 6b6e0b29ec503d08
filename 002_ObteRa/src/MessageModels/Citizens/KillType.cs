/*
 * Two kinds of kill: a normal one and one by hunger.
 */
namespace ObteRa.MessageModels.Citizens;

public enum KillType
{
    Normal,
    Hunger,
}
