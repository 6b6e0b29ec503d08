namespace ObteRa.Models;

/// <summary>
/// A source of water or fuel that a building's jobs draw on, with how much it holds.
/// </summary>
public class SourceModel
{
    public Guid Id;
    public SourceType Type;
    public Guid BuildingId;
    public float Value;
}
