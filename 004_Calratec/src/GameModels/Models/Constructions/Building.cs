using Calratec.GameModels.Models.Citizens;
using ObteRa.Models.Buildings;

namespace Calratec.GameModels.Models.Constructions;

/// <summary>
/// Client-side building: the server's instance model and one citizen slot per slot model it was
/// given. The slot list is copied, so callers may reuse the list they pass in.
/// </summary>
public class Building
{
    public BuildingInstanceModel Model;
    public List<CitizenSlot> CitizenSlots = new();

    public Building(BuildingInstanceModel model, List<CitizenSlotModel> citizenSlots)
    {
        UpdateFromModel(model, citizenSlots);
    }

    /// <summary>
    /// Replaces the model and the slots. A slot that keeps its id keeps the citizen overview data it
    /// already had, since the slot models do not carry it.
    /// </summary>
    public void UpdateFromModel(BuildingInstanceModel model, List<CitizenSlotModel> citizenSlots)
    {
        Model = model;
        var previous = CitizenSlots;
        CitizenSlots = new List<CitizenSlot>(citizenSlots.Count);
        foreach (var slotModel in citizenSlots)
        {
            var slot = new CitizenSlot(slotModel);
            var old = previous.Find(s => s.Id == slot.Id);
            if (old != null && old.CitizenId == slot.CitizenId)
            {
                slot.Citizen = old.Citizen;
            }

            CitizenSlots.Add(slot);
        }
    }
}
