namespace Calratec.Entities.Controllers.RatController;

/// <summary>
/// A rat's entity states beyond the critters' own (CreatureStates, 0 to 3): the leap at its
/// target and the landing after it.
/// </summary>
public static class RatEntityStates
{
    public const int StartChasing = 4;
    public const int ChasingLanded = 5;
}
