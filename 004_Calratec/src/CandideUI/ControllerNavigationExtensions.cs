namespace Calratec.CandideUI;

public static class ControllerNavigationExtensions
{
    /// <summary>
    /// Smallest cosine between a navigation direction and the way to a candidate: about ±45°.
    /// </summary>
    public const float MaxAngleDeviation = 0.7f;

    /// <summary>
    /// Screen direction of a navigation; Y grows downwards.
    /// </summary>
    public static Vector2 ToVector2(this ControllerNavigation navigation) => navigation switch
    {
        ControllerNavigation.Down => new Vector2(0, 1),
        ControllerNavigation.Up => new Vector2(0, -1),
        ControllerNavigation.Left => new Vector2(-1, 0),
        _ => new Vector2(1, 0),
    };
}
