/*
 * Steps of a client connection from NotConnected through Playing, plus failure, disconnect and
 * waiting states.
 */
namespace Calratec.Multiplayer.Services;

public enum ConnectionStep
{
    NotConnected,
    Connecting,
    CheckingVersion,
    PasswordRequested,
    LoggingIn, 
    LoginFailed,
    LoadingGameState,
    Playing,
    Disconnected,
    ConnectionError,
    WaitingForServerToStart
}
