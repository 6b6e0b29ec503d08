/*
 * Removes a citizen by id, with an optional death type.
 */
using System;
using Shared.Models.Citizens;
using Shared.Models.Quests;

namespace ObteRa.MessageModels.Citizens;

public class RemoveCitizenMessage
{
    public Guid Id;
    public CitizenDeathType? DeathType;
}
