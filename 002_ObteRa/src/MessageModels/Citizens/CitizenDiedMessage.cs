/*
 * Carries the id of a citizen that has died.
 */
using System;

namespace ObteRa.MessageModels.Citizens;

public class CitizenDiedMessage
{
    public Guid CitizenId;
}
