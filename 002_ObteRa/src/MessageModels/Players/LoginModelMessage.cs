/*
 * Login data: a name, an optional password and external id, a view area and character info.
 */
using Microsoft.Xna.Framework;

namespace ObteRa.MessageModels.Players;

public class LoginModelMessage
{
    public string Name;
    public string? Password;
    public string? ExternalId;
    public Point ViewArea;
    public PlayerLoginModel CharacterInfo;
}
