/*
 * Pairs a building Guid with string keys and values to update.
 */
namespace ObteRa.MessageModels.Buildings;

public class UpdateBuildingParametersMessage
{
    public Guid BuildingId;
    public Dictionary<string, string> UpdateParameters = new();
}
