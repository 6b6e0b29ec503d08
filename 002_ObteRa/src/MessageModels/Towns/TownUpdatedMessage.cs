/*
 * Carries the full TownModel of a town after it has changed.
 */
using ObteRa.Models.Town;

namespace ObteRa.MessageModels.Towns;

public class TownUpdatedMessage
{
    public TownModel Town;
}
