/*
 * Server hosting choices; the port is kept as a string, like the password.
 */
namespace Calratec.MainMenu.Ui;

public struct HostServerSettings
{
    public bool Public;
    public bool AllowJoinThroughSteam;
    public string ServerPort;
    public string ServerPassword;
}
