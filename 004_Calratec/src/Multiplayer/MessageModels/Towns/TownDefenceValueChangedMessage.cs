/*
 * Pairs a town's Guid with an integer defence value.
 */
namespace ObteRa.MessageModels.Towns;

public class TownDefenceValueChangedMessage
{
    public Guid TownId;
    public int TownDefenceValue;
}
