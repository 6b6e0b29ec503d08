namespace Calratec.CandideUI;

/// <summary>
/// The picture a Style names.
/// </summary>
public class Sprite
{
}
