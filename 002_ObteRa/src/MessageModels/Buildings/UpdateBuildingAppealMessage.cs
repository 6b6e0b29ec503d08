/*
 * Message data pairing a building id with its calculated appeal value.
 */
namespace ObteRa.MessageModels.Buildings;

public class UpdateBuildingAppealMessage
{
    public Guid BuildingId;
    public float CalculatedAppeal;
}
