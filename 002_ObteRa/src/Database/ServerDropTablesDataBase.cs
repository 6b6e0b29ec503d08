/*
 * Registers drop tables by Id, replacing a repeated Id after a warning, and checks the item id of
 * each drop against ItemDataBase.DataMap while adding. Items must therefore be loaded before drop
 * tables, or every item id is reported as invalid. A bad item id only reports a warning, and the
 * table is still stored.
 */
using ObteRa.Data.ServerDataSetups;
using Shared.Data;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public static class ServerDropTablesDataBase
{
    public static readonly Dictionary<string, ServerDropTableData> ServerDropTableDataMap = new();

    public static void AddDropTables(List<ServerDropTableData> dropTables)
    {
        foreach (var dropTable in dropTables)
        {
            var id = dropTable.Id;
            if (ServerDropTableDataMap.ContainsKey(id))
                ServerWarningHelper.Warning($"Detected duplicate drop table id '{id}'.");
            ServerDropTableDataMap[id] = dropTable;

            foreach (var itemDrop in dropTable.DropTable._itemDrops)
            {
                // The "(empty)" item id is not checked against the item map.
                if (itemDrop.ItemId == "(empty)")
                    continue;

                if (!ItemDataBase.DataMap.ContainsKey(itemDrop.ItemId))
                {
                    ServerWarningHelper.Warning($"Droptable '{id}' contains invalid item id '{itemDrop.ItemId}'");
                }
            }
        }
    }

    public static ServerDropTableData? GetDropTableItemListOrNull(string? id)
    {
        if (id != null && ServerDropTableDataMap.TryGetValue(id, out var data))
        {
            return data;
        }

        return null;
    }
}
