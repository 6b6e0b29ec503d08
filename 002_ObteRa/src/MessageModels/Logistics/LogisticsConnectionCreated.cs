/*
 * Message wrapper carrying a single newly created logistics connection model.
 */
using ObteRa.Models.Logistics;

namespace ObteRa.MessageModels.Logistics;

public class LogisticsConnectionCreated
{
    public LogisticsConnectionModel ConnectionModel;
}
