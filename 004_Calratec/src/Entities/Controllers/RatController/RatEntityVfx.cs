namespace Calratec.Entities.Controllers.RatController;

/// <summary>
/// The effects a rat's server sends: its bite and the dust of its landing.
/// </summary>
public static class RatEntityVfx
{
    public const byte Bite = 0;
    public const byte Dust = 1;
}
