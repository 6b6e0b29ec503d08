/*
 * Runs the client side of joining a multiplayer game as a step machine, kept in one shared
 * ConnectionState. Connect(name, address, port, config) fills that state and, unless told only to
 * prepare, starts the network client. ServerConnected starts a version check. A compatible reply
 * leads to login: right away, with the local server's own password on localhost, or after the UI
 * supplies a password while the step is PasswordRequested. A successful login loads the full game
 * state and switches to the game scene. Disconnect, ErrorDisconnect and ServerDisconnected each
 * set a step and then go through OnWeDisconnected, which stores the message and post-game
 * behaviour and returns to the main menu.
 */
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using ObteRa;
using ObteRa.Models;
using ObteRa.MessageModels;
using ObteRa.Server;
using ObteRa.Server.Network;
using ObteRa.MessageModels.Players;
using Microsoft.Xna.Framework;
using Shared.Entity;
using Shared.Models.Player;
using Shared.Steam;
using Shared.Text;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using Calratec.GameModels;
using Calratec.GameModels.Controllers;
using Calratec.GameModels.Managers;
using Calratec.MainMenu;
using Calratec.Multiplayer.Network;
using Calratec.Scene;
using Calratec.Multiplayer.Chat;
using Calratec.GameModels.Systems;
using DisconnectInfoReason = ObteRa.Server.Network.DisconnectReason;

namespace Calratec.Multiplayer.Services;

public static class ConnectService
{
    #region State
    public static bool UiOpen; // A local flag that mimics GameState.IsMultiplayer. Allows for main menu UI to be up when we want to remain invisible to others
    /// <summary>
    /// Every step reads and writes this single instance. ResetState replaces it whole, so the name,
    /// address, config and character are lost along with the step.
    /// </summary>
    public static ConnectionState State;
    /// <summary>
    /// Raised only by the ConnectionState.Step setter, and only when the step actually changes
    /// value.
    /// </summary>
    public static Action<ConnectionStep> OnConnectionStepChange;

    /// <summary>
    /// Ensures State is non-null before any static member is used.
    /// </summary>
    static ConnectService()
    {
        ResetState();
    }

    /// <summary>
    /// After this call, a parameterless Connect() would use a fresh state: an empty address and
    /// port 8050.
    /// </summary>
    [MemberNotNull(nameof(State))]
    public static void ResetState()
    {
        _postGameBehaviour = PostGameBehaviour.None;
        State = new ConnectionState
        {
            Step = ConnectionStep.NotConnected,
        };
    }

    /// <summary>
    /// Written by Connect, ResetState and OnWeDisconnected, and read through the property after the
    /// game ends. A plain Disconnect passes None by default, while error and server disconnects
    /// pass Save.
    /// </summary>
    private static PostGameBehaviour _postGameBehaviour;
    public static PostGameBehaviour PostGameBehaviour => _postGameBehaviour;
    #endregion

    /// <summary>
    /// Animated dot count from 0 to 20, driven by Timer. At Timer 0, cos is 1, giving 0 dots. At
    /// π/2 seconds, cos is 0, giving 10 dots. At π seconds it peaks at 20. The int cast truncates,
    /// and because a step change zeroes Timer, the animation restarts with each new step.
    /// </summary>
    public static string Dots => new('.', (int)((-MathF.Cos(State.Timer) + 1) * 10));

    /// <summary>
    /// Connects with whatever State already holds. The overload below calls it, and it can also be
    /// called later when that overload was used with prepareConnectionOnly.
    /// </summary>
    public static void Connect()
    {
        _postGameBehaviour = PostGameBehaviour.None;
        NetworkManager.StartClient(State.Address, State.Port, State.Config);
        PlayerManager.StartClient();
        State.Step = ConnectionStep.Connecting;
        DeadReckoningSystem.ClearForNewConnection();
        // If you initiated the server (either through this menu or launching with command line args that automatically starts the server)
        // and you are trying to connect somewhere other than localhost, close the server
        if (LocalHostServerManager.StartedServer && IPAddress.TryParse(State.Address, out IPAddress address) && !IPAddress.IsLoopback(address))
        {
            LocalHostServerManager.StopServer();
        }
    }

    #region My connect steps
    /// <summary>
    /// Failure callback for the version-check request. It turns the raw status byte into a
    /// translated message and disconnects with ConnectionError.
    /// </summary>
    public static void OnError(byte errorType)
    {
        ErrorDisconnect(DisconnectReason.ConnectionError, StringDefinitions.GetFormatString("ConnectionError_ErrorMessage",
            $"0x{errorType}",
            $"\n{StringExtensions.GetTranslation(GetErrorMessage(errorType))}"
        ));
    }

    /// <summary>
    /// The step is set before OnWeDisconnected, so it becomes NotConnected even when that method
    /// returns early because no client is active. WeLoggedOut with no message clears ErrorMessage.
    /// </summary>
    public static void Disconnect(PostGameBehaviour postGameBehaviour = PostGameBehaviour.None)
    {
        State.Step = ConnectionStep.NotConnected;
        OnWeDisconnected(DisconnectReason.WeLoggedOut, postGameBehaviour);
    }
    
    /// <summary>
    /// Always asks for Save after the game ends. A null or blank message is replaced by the default
    /// text for the reason.
    /// </summary>
    public static void ErrorDisconnect(DisconnectReason reason, string? message = null)
    {
        State.Step = ConnectionStep.ConnectionError;
        OnWeDisconnected(reason, PostGameBehaviour.Save, message);
    }
    
    /// <summary>
    /// Translates the transport's reason into a localized message, and any unlisted reason falls
    /// back to the Unknown string.
    /// </summary>
    public static void ServerDisconnected(DisconnectInfoReason disconnectInfoReason)
    {
        State.Step = ConnectionStep.Disconnected;
        StringId stringId = disconnectInfoReason switch
        {
            DisconnectInfoReason.NeverConnected => StringDefinitions.ConnectionError_NeverConnected,
            DisconnectInfoReason.ConnectionRejected => StringDefinitions.ConnectionError_ConnectionRejected,
            DisconnectInfoReason.TransportError => StringDefinitions.ConnectionError_TransportError,
            DisconnectInfoReason.TimedOut => StringDefinitions.ConnectionError_TimeOut,
            DisconnectInfoReason.Kicked => StringDefinitions.ConnectionError_Kicked,
            DisconnectInfoReason.ServerStopped => StringDefinitions.ConnectionError_ServerStopped,
            DisconnectInfoReason.Disconnected => StringDefinitions.ConnectionError_Disconnected,
            DisconnectInfoReason.PoorConnection => StringDefinitions.ConnectionError_PoorConnection,
            DisconnectInfoReason.NetworkUnreachable => StringDefinitions.ConnectionError_NetworkUnreachable,
            DisconnectInfoReason.InvalidProtocol => StringDefinitions.ConnectionError_InvalidProtocol,
            DisconnectInfoReason.UnknownHost => StringDefinitions.ConnectionError_UnknownHost,
            _ => StringDefinitions.ConnectionError_Unknown
        };
        // The reason passed on is always ServerClosed, so the specific transport cause survives
        // only in the message text.
        OnWeDisconnected(DisconnectReason.ServerClosed, PostGameBehaviour.Save, stringId.GetTranslation());
    }
    
    /// <summary>
    /// Shared end of every disconnect path. If the client isn't active, nothing happens here, and
    /// the caller's step change is the only effect.
    /// </summary>
    private static void OnWeDisconnected(DisconnectReason reason, PostGameBehaviour postGameBehaviour, string? message = null)
    {
        if (!NetworkManager.ClientActive)
        {
            return;
        }
        // Precedence: a non-blank message wins. With no message, a WeLoggedOut reason leaves no
        // error, and any other reason gets its default text.
        if (string.IsNullOrWhiteSpace(message))
        {
            // This is expected (we didn't crash, we intentionally disconnected)
            if (reason == DisconnectReason.WeLoggedOut)
            {
                State.ErrorMessage = null;
            }
            else
            {
                State.ErrorMessage = GetDisconnectErrorMessage(reason);
            }
        }
        else
        {
            State.ErrorMessage = message;
        }
        _postGameBehaviour = postGameBehaviour;
        // The game is ended before the scene switches to the main menu. Listeners of
        // "we-disconnected" then receive the reason.
        GameStateManager.OnGameEnd();
        GameSceneManager.SetCurrentScene<MainMenu.MainMenu>();
        Globals.Game.ClientEventBusManager.SendEvent("we-disconnected", reason);
    }

    /// <summary>
    /// Adds the frame's elapsed seconds to Timer, which is what animates Dots.
    /// </summary>
    public static void Update()
    {
        State.Timer += (float)Globals.GameTime.ElapsedGameTime.TotalSeconds;
    }

    public static void CreateImgui()
    {
    }
    #endregion

    #region Remote Requests
    #region Version Check
    public static void ServerConnected()
    {
        CheckVersion();
    }

    /// <summary>
    /// A compatible reply continues with the server's password flag. An incompatible reply
    /// disconnects with both version strings in the message. Request failures go to OnError.
    /// </summary>
    private static void CheckVersion()
    {
        State.Step = ConnectionStep.CheckingVersion;
        NetworkManager.Get<CheckVersionResponse>("check-version", 
                    new CheckVersionRequest { Version = GameplayGlobals.Version }, 
                response =>
                {
                    if (response.Compatible)
                    {
                        VersionIsCompatible(response.IsPasswordProtected);
                        return;
                    }
                    ReleaseVersion ourVersion = GameplayGlobals.Version;
                    ErrorDisconnect(DisconnectReason.IncompatibleVersions, StringDefinitions.GetFormatString("ConnectionError_Version",
                        ourVersion.ToString(),
                        response.Version.ToString()
                    ));
                }, 3, OnError);
    }
    
    /// <summary>
    /// On localhost, the running local server's configured password is sent so the user isn't asked
    /// for it. A remote protected server leaves the step at PasswordRequested until SendLogin is
    /// called with the entered password.
    /// </summary>
    public static void VersionIsCompatible(bool isPasswordProtected)
    {
        if (isPasswordProtected)
        {
            if (State.Localhost)
            {
                SendLogin(BaseServer.Instance.Config.Password);
            }
            else
            {
                State.Step = ConnectionStep.PasswordRequested;
            }
        }
        else
        {
            SendLogin(null);
        }
    }
    
    /// <summary>
    /// A success goes to LoggedIn and a failure to OnLoginFail. The view area is either computed
    /// from the window or fixed at 42 by 36.
    /// </summary>
    public static void SendLogin(string? password)
    {
        State.Step = ConnectionStep.LoggingIn;
        NetworkManager.Get<LoginResponseMessage>("user-login", new LoginModelMessage
            {
                Name = State.Name,
                ExternalId = null,
                Password = password,
                CharacterInfo = PlayerLoginModel.FromSaveModel(State.Character),
                ViewArea = Globals.CalculateViewAreaBasedOnWindowSize ? PlayerManager.CalculateViewArea() : new Point(42, 36)
            },
            LoggedIn, 5, OnLoginFail
        );
    }

    /// <summary>
    /// Doesn't disconnect. It only records the translated reason and sets LoginFailed, leaving the
    /// connection as it is.
    /// </summary>
    private static void OnLoginFail(byte errorType)
    {
        State.ErrorMessage = GetLoginErrorMessage(errorType).GetTranslation();
        State.Step = ConnectionStep.LoginFailed;
    }

    /// <summary>
    /// The step passes through LoadingGameState to Playing within this one call, so
    /// OnConnectionStepChange fires twice. LocalPlayerId is assigned before the full game state is
    /// received and before PlayerManager handles the login.
    /// </summary>
    private static void LoggedIn(LoginResponseMessage message)
    {
        State.Step = ConnectionStep.LoadingGameState;
        GameState.LocalPlayerId = message.PlayerId;
        GameSceneManager.SetCurrentScene<CandideEngine>();
        GameStateManager.ReceiveFullGameState(message.FullGameState);
        PlayerManager.ClientLoggedIn(message);
        State.Step = ConnectionStep.Playing;
    }
    #endregion

    /// <summary>
    /// Maps request status codes to translation ids, with the string constants converted to
    /// StringId. Any unlisted code gives the Unknown message.
    /// </summary>
    private static StringId GetErrorMessage(byte errorType)
    {
        const string TIMEOUT = "ConnectionError_TimeOut";
        const string CLIENT = "ConnectionError_ClientError";
        const string SERVER = "ConnectionError_ServerError";
        const string RESPONSE = "ConnectionError_Response";
        string translationId = errorType switch
        {
            ResponseStatus.TimeOut => TIMEOUT,
            ResponseStatus.ClientError => CLIENT,
            ResponseStatus.ServerError => SERVER,
            ResponseStatus.BadResponseFormat => RESPONSE,
            _ => StringDefinitions.ConnectionError_Unknown
        };
        return translationId;
    }

    private static StringId GetLoginErrorMessage(byte errorType)
    {
        // ClientError and WrongPassword both produce the password message.
        string translationId = errorType switch
        {
            (byte)LoginFailType.BadResponseFormat => StringDefinitions.ConnectionError_Response,
            (byte)LoginFailType.ClientError => StringDefinitions.ConnectionError_Password,
            (byte)LoginFailType.ServerError => StringDefinitions.ConnectionError_ServerError,
            (byte)LoginFailType.TimeOut => StringDefinitions.ConnectionError_TimeOut,
            (byte)LoginFailType.WrongPassword => StringDefinitions.ConnectionError_Password,
            (byte)LoginFailType.CharacterValidation => StringDefinitions.ConnectionError_Character,
            _ => StringDefinitions.ConnectionError_Unknown
        };
        return translationId;
    }

    /// <summary>
    /// Builds the default text for a disconnect that has no explicit message. Desync and
    /// MissingData share the content message but carry different codes, 0x100 and 0x101.
    /// </summary>
    private static string GetDisconnectErrorMessage(DisconnectReason reason)
    {
        string errorMessage = reason switch
        {
            DisconnectReason.ServerClosed => StringDefinitions.GetString(StringDefinitions.ConnectionError_ServerStopped),
            DisconnectReason.WeLoggedOut => StringDefinitions.GetString(StringDefinitions.ConnectionError_Disconnected),
            DisconnectReason.ConnectionError => StringDefinitions.GetString(StringDefinitions.ConnectionError_Unknown),
            DisconnectReason.Desync => StringDefinitions.GetFormatString(StringDefinitions.ConnectionError_Content, "0x100"),
            DisconnectReason.MissingData => StringDefinitions.GetFormatString(StringDefinitions.ConnectionError_Content, "0x101"),
            DisconnectReason.InvalidState => StringDefinitions.GetFormatString(StringDefinitions.ConnectionError_InvalidState, "0x100"),
            DisconnectReason.IncompatibleVersions => StringDefinitions.GetString(StringDefinitions.ConnectionError_ConnectionRejected),
            DisconnectReason.InvalidConnectionAddress => StringDefinitions.GetString(StringDefinitions.ConnectionError_InvalidAddress),
            _ => StringDefinitions.GetString(StringDefinitions.ConnectionError_Unknown),
        };

        return errorMessage;
    }

    #endregion

    public static void Connect(string name, string ipAddress, int port, MultiplayerConfiguration config, bool prepareConnectionOnly = false)
    {
        if (ipAddress.Trim().Equals("localhost", StringComparison.OrdinalIgnoreCase))
        {
            ipAddress = "127.0.0.1";
            State.Localhost = true;
        }
        else
        {
            State.Localhost = ipAddress == "127.0.0.1";
        }

        // Changes the caller's config object itself, so the Steam fallback persists in any config
        // reused later.
        if (!SteamManager.Initialized && config.NetworkLib.UsingSteam)
        {
            WarningHelper.Warning("Can not run network through Steam because it has not been initialized");
            config.NetworkLib.UsingSteam = false;
        }
        State.Name = name;
        State.Address = ipAddress;
        State.Port = port;
        State.Config = config;
        // Clears any error left over from an earlier attempt. Character isn't set here and must
        // already be in State before login.
        State.ErrorMessage = null;

        // Stores the settings without connecting, so that Connect() can be called later.
        if (prepareConnectionOnly)
        {
            return;
        }

        Connect();
    }
}

/// <summary>
/// Mutable record of the current attempt. It is owned by ConnectService.State, and the UI and the
/// service both read and write it.
/// </summary>
public class ConnectionState
{
    private ConnectionStep _step;
    public float Timer;
    public bool Localhost;
    public MultiplayerConfiguration Config;

    public PlayerCharacterSaveModel Character;

    /// <summary>
    /// Setting the current value again is a no-op and doesn't reset Timer or raise the event.
    /// Otherwise Timer is zeroed before the change, and handlers are invoked after _step holds the
    /// new value.
    /// </summary>
    public ConnectionStep Step
    {
        get => _step;

        set
        {
            if (_step == value) return;
            Timer = 0;
            _step = value;
            ConnectService.OnConnectionStepChange?.Invoke(value);
        }
    }

    public string Name = string.Empty;

    public string Address = string.Empty;

    public int Port = 8050;

    /// <summary>
    /// Starts empty, but the connect paths set it to null when there is no error, so readers see
    /// either.
    /// </summary>
    public string ErrorMessage = string.Empty;
}
