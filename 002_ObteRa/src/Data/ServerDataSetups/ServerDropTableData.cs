using Shared.Models.DropTables;

namespace ObteRa.Data.ServerDataSetups;

/// <summary>
/// A drop table of the server, under the id that loot, bosses and points of interest name it by.
/// </summary>
public class ServerDropTableData
{
    public string Id = string.Empty;
    public DropTableSystem DropTable = new();
}
