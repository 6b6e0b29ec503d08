/*
 * Message data listing everything removed along with one building: connections, jobs, citizens
 * with a text id each, worlds, inventories and internal resource storages, plus job updates and
 * citizen assignment changes. The lists start empty; the citizen message starts null.
 */
using ObteRa.MessageModels.Citizens;
using ObteRa.MessageModels.Jobs;
using Shared.Text;

namespace ObteRa.MessageModels.Buildings;

public class BuildingRemovedMessage
{
    public Guid RemovedBuildingId;
    public List<Guid> RemovedConnectionIds = new();
    public List<Guid> RemovedJobs = new();
    public List<UpdateJobMessage> JobUpdates = new();
    public CitizenAssignmentsChangeForTownMessage CitizensChangedForTownMessages;
    public Dictionary<Guid, StringId> RemovedCitizenIds = new();
    public List<Guid> RemovedWorlds = new();
    public List<Guid> RemovedInventories = new();
    public List<Guid> RemovedInternalResourceStorages = new();
}
