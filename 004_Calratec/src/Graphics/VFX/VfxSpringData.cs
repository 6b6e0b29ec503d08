using Calratec.Data;

namespace DorleZa.Shared.Models.VFX;

/// <summary>
/// A line that an aura draws while it lasts, and how long it takes to pull back when it ends.
/// </summary>
public class VfxSpringData
{
    public SpringType Type;
    public float RetractingTime;
}
