/*
 * Four connection kinds; NotConnectedYet is zero and so the default.
 */
namespace Calratec.MainMenu.Ui;

public enum ConnectType
{
    NotConnectedYet,
    Offline,
    Join,
    Host
}
