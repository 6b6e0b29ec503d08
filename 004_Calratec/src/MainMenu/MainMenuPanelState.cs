/*
 * Thirteen main menu panel states, from Default through Multiplayer, numbered zero to twelve in
 * order.
 */
namespace Calratec.MainMenu;

public enum MainMenuPanelState
{
    Default,
    IsConnectingToServer,
    ErrorHappened,
    SelectingCharacter,
    SelectingWorld,
    CreatingCharacter,
    CreatingWorld,
    HostServer,
    SelectServer,
    InputServerPassword,
    PostGame,
    Settings,
    Multiplayer,
}
