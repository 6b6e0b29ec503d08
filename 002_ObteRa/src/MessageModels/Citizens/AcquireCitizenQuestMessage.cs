/*
 * Message carrying only the id of the citizen it concerns.
 */
using System;

namespace ObteRa.MessageModels.Citizens;

public class AcquireCitizenQuestMessage
{
    public Guid CitizenId;
}
