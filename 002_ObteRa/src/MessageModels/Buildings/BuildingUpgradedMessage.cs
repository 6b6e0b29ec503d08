/*
 * Message data carrying an upgraded building instance and its citizen slots.
 */
using ObteRa.Models.Buildings;

namespace ObteRa.MessageModels.Buildings;

public class BuildingUpgradedMessage
{
    public BuildingInstanceModel BuildingInstance;
    public List<CitizenSlotModel> CitizenSlots = new();
}
