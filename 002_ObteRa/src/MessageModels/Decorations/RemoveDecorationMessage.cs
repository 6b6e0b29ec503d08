/*
 * Asks for the decoration with the given id to be removed.
 */
using System;

namespace ObteRa.MessageModels.Decorations;

public class RemoveDecorationMessage
{
    public Guid DecorationId;
}
