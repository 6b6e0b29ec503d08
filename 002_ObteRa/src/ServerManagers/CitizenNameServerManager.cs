using Shared.Text;

namespace ObteRa.ServerManagers;

/// <summary>
/// The names given to citizens and towns: string ids numbered from 1 after the key of their kind
/// ("male", "female", "town"), as many as the kind has.
/// </summary>
public static class CitizenNameServerManager
{
    private static readonly Dictionary<string, CitizenNameData> NameData = new()
    {
        ["male"] = new CitizenNameData { NameKey = "Citizens_Name_Male", Amount = 60 },
        ["female"] = new CitizenNameData { NameKey = "Citizens_Name_Female", Amount = 60 },
        ["town"] = new CitizenNameData { NameKey = "Towns_Name", Amount = 40 },
    };

    public static readonly string[] MaleNames = Names("male");
    public static readonly string[] FemaleNames = Names("female");

    /// <summary>
    /// A name of the kind drawn at random; an unknown kind gives its key alone.
    /// </summary>
    public static StringId GetRandomName(string kind)
    {
        if (!NameData.TryGetValue(kind, out CitizenNameData data) || data.Amount <= 0)
        {
            return new StringId(kind);
        }

        return new StringId($"{data.NameKey}_{ServerGlobals.Random.Next(1, data.Amount + 1)}");
    }

    private static string[] Names(string kind)
    {
        CitizenNameData data = NameData[kind];
        return Enumerable.Range(1, data.Amount).Select(i => $"{data.NameKey}_{i}").ToArray();
    }
}
