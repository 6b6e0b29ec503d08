namespace ObteRa.Models.Decorations;

/// <summary>
/// A decoration built in the world: which one, from which construction, the tiles it covers and
/// how far around it it gives its appeal to buildings.
/// </summary>
public class DecorationInstanceModel
{
    public Guid Id;
    public string ConstructionId = "";
    public string DecorationId = "";
    public Rectangle TileBounds;
    public float Radius;
}
