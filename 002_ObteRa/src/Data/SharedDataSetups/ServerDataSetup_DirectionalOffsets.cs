using ObteRa.Data.DataModels;
using ObteRa.Database;

namespace ObteRa.Data.SharedDataSetups;

/// <summary>
/// The directional offsets (where a creature's hand or mouth is for each way it faces). The game's
/// data holds none yet, so the table is set up empty; a debug button sets it up again in place.
/// </summary>
public static class ServerDataSetup_DirectionalOffsets
{
    public static void UpdateDirectionalOffsets()
    {
        DirectionalOffsetsDataBase.AddData(new List<DirectionalOffsetData>());
    }
}
