namespace ObteRa.Models.Buildings;

/// <summary>
/// A building's citizen slot as the server sends it.
/// </summary>
public class CitizenSlotModel
{
    public Guid Id;
    public Guid BuildingId;
    public Guid? CitizenId;
    public Guid? AssociatedJobId;
    public string? JobBaseId;
}
