/*
 * Pairs a citizen id with the string id of an aura to apply to that citizen.
 */
using System;

namespace ObteRa.MessageModels.Citizens;

public class ApplyCitizenAuraMessage
{
    public required Guid CitizenId;
    public required string AuraId;
}
