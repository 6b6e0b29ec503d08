namespace ObteRa.Models.Boss;

/// <summary>
/// A place of the world where a boss is fought, and how far the players got with it.
/// </summary>
public class BossLocationModel
{
    public Guid Id;
    public string BossId = "";
    public Vector2 IconLocation;
    public BossLocationState LocationState;
    public bool HasBeenBeatenOnce;
}
