/*
 * Holds hook settings; AttachPriority must be set at creation, and both flags default to false.
 */
using Shared.Entity;

namespace Shared.Combat.Spells.Parameters;

public class HookSpellArgs
{
    public required EntityAttachPriority AttachPriority;
    public bool AllowStealFromOtherCarrier;
    public bool FavourHookAttachFunctionalityEnabled;
}
