namespace ObteRa.Entities.ControllerSets.PhoenixBoss;

/// <summary>
/// Where the phoenix's two heads and their beaks sit on its body, facing left or right.
/// </summary>
public static class ServerPhoenixBossController
{
    public static readonly Vector3 LeftHeadOffset = new(-20, 0, 56);
    public static readonly Vector3 RightHeadOffset = new(20, 0, 56);
    public static readonly Vector3 LeftBeakOffset = new(-28, -4, 52);
    public static readonly Vector3 RightBeakOffset = new(28, -4, 52);
}
