/*
 * Asks for a citizen to be killed, with the kind of kill.
 */
using System;

namespace ObteRa.MessageModels.Citizens;

public class KillCitizenMessage
{
    public Guid CitizenId;
    public KillType Type;
}
