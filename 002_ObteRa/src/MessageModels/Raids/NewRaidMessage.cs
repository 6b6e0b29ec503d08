/*
 * Carries the full RaidInstanceModel of a newly created raid.
 */
using Shared.Models.Raids;

namespace ObteRa.MessageModels.Raids;

public class NewRaidMessage
{
    public RaidInstanceModel RaidInstanceModel;
}
