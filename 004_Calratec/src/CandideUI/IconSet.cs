using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI;

/// <summary>
/// The icon flags the interface uses when a caller names none.
/// </summary>
public static class IconSet
{
    public const IconFlag DefaultIconFlag = IconFlag.Medium;
}
