namespace Calratec.Multiplayer.Network;

/// <summary>
/// The reason byte a request's error handler receives: the server answers a failed request with
/// a GetResponseError carrying one of these (1 for a server-side failure), and the client raises
/// the others itself.
/// </summary>
public static class ResponseStatus
{
    public const byte ServerError = 1;
    public const byte ClientError = 2;
    public const byte TimeOut = 3;
    public const byte BadResponseFormat = 4;
}

/// <summary>
/// The errors the client raises itself for a pending request: no answer in time, or an answer it
/// could not read.
/// </summary>
public enum ErrorType : byte
{
    LocalTimeOut = ResponseStatus.TimeOut,
    InvalidResponse = ResponseStatus.BadResponseFormat
}

/// <summary>
/// Why a login request failed: the general reasons as in ResponseStatus, then the login's own.
/// </summary>
public enum LoginFailType : byte
{
    ServerError = ResponseStatus.ServerError,
    ClientError = ResponseStatus.ClientError,
    TimeOut = ResponseStatus.TimeOut,
    BadResponseFormat = ResponseStatus.BadResponseFormat,
    WrongPassword,
    CharacterValidation
}
