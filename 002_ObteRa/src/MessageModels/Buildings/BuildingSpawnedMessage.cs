/*
 * Message data for a new building: its instance, citizen slots, an optional construction site, and
 * exterior and optional interior worlds.
 */
using ObteRa.Models.Buildings;
using ObteRa.Models.Worlds;

namespace ObteRa.MessageModels.Buildings;

public class BuildingSpawnedMessage
{
    public BuildingInstanceModel BuildingInstance;
    public List<CitizenSlotModel> BuildingCitizenSlots = new();
    public Guid? ConstructionSiteId;
    public WorldModel ExteriorWorldModel;
    public WorldModel? InteriorWorldModel;
}
