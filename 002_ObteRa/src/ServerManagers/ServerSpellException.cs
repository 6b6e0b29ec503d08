/*
 * Exception type that only forwards its message to the base Exception.
 */
using System;

namespace ObteRa.ServerManagers;

public class ServerSpellException : Exception
{
    public ServerSpellException(string msg) : base(msg)
    {
    }
}
