namespace ObteRa.Entities.ControllerSets.Bird;

/// <summary>
/// What a bird is doing, as its entity state carries it.
/// </summary>
public enum BirdState
{
    Idle,
    Hop,
    Peck,
    Fly,
}
