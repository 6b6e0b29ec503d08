namespace Calratec.Multiplayer;

/// <summary>
/// The bits of Globals.LagSmoothMode: Smooth eases entities toward the positions the server sends
/// (dead reckoning), Predict moves remote players on from their last sent velocity.
/// </summary>
public static class LagSmoothType
{
    public const int Smooth = 1;
    public const int Predict = 2;
}
