/*
 * Carries the full TownModel of a town that was just created.
 */
using ObteRa.Models.Town;

namespace ObteRa.MessageModels.Towns;

public class TownCreatedMessage
{
    public TownModel Town;
}
