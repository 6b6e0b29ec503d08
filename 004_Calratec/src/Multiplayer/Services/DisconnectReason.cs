namespace Calratec.Multiplayer.Services;
/// <summary>
/// Reasons to why a client have disconnected.
/// </summary>
public enum DisconnectReason
{
    /// <summary>
    /// Disconnected, because your connection with the server has been lost.
    /// </summary>
    ServerClosed,
    /// <summary>
    /// Disconnected, because you have logged out.
    /// </summary>
    WeLoggedOut,
    /// <summary>
    /// Disconnected, because of a connection error.
    /// </summary>
    ConnectionError,
    
    /// <summary>
    /// Disconnected, because the client and server do not have the same contents anymore.
    /// </summary>
    Desync,
    /// <summary>
    /// Disconnected, because the client is missing a mod, or missing a resource pack, or an asset or so. 
    /// </summary>
    MissingData,
    /// <summary>
    /// Disconnected, because the client does not have a CharacterClient or CitizenClient.
    /// </summary>
    InvalidState,
    /// <summary>
    /// Disconnected, because of incompatible versions.
    /// </summary>
    IncompatibleVersions,
    /// <summary>
    /// Disconnected, because the client cannot connect to the server as the adress itself is invalid.
    /// </summary>
    InvalidConnectionAddress
}
