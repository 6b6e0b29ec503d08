using Calratec.Multiplayer.Network;

namespace ObteRa.Models;

/// <summary>
/// Errors a client-side request handler is failed with when the client itself drops the request.
/// </summary>
public enum MessageError : byte
{
    UnspecifiedException = ResponseStatus.ClientError
}
