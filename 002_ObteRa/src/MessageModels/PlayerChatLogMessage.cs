/*
 * Chat log entry: a timestamp, a player name and a text id.
 */
using Shared.Text;

namespace ObteRa.MessageModels;

public class PlayerChatLogMessage
{
    public DateTime DateTime;
    public string PlayerName;
    public StringId Message;
}
