/*
 * Groups four drop table ids: supplies, poi, minor and major.
 */
namespace ObteRa.Models;

public struct DropTables
{
    public string Supplies;
    public string Poi;
    public string Minor;
    public string Major;
}
