/*
 * Stops listening for updates on the citizens whose ids are listed.
 */
using System;
using ObteRa.Entities;
using ObteRa.Models.Citizen;
using ObteRa.Models.Worlds;
using Shared.Models.Auras;

namespace ObteRa.MessageModels.Citizens;

public class StopListeningToCitizensMessage
{
    public required Guid[] Citizens;
}
