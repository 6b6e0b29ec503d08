/*
 * CastType and SpellEvent are required; Probability may stay null.
 */
using Shared.Helpers;

namespace Shared.Models.Items;

public struct CastSpellTomeArgs
{
    public required CastType CastType;
    public float? Probability;
    public required SpellEvent SpellEvent;
}
