using Shared.Aura.Args;

namespace Shared.Helpers;

/// <summary>
/// A spell cast when an item is used, and what it targets.
/// </summary>
public struct OnUseSpell
{
    public string SpellId;
    public Target Target;
}
