/*
 * Bit-flag helpers for SpellComponents. HasFlags is true only when every bit of the flag is set.
 * SetFlag, RemoveFlag and ToggleFlag change the caller's variable in place through a ref receiver.
 */
using System.Runtime.CompilerServices;

namespace Shared.Combat.Projectiles.Models;

public static class SpellComponentsExtension
{
    public static bool HasFlags(this SpellComponents mask, SpellComponents flag) => (mask & flag) == flag;
    public static void SetFlag(this ref SpellComponents mask, SpellComponents flags) => mask |= flags;
    public static void RemoveFlag(this ref SpellComponents mask, SpellComponents flags) => mask =
        (SpellComponents)((int)mask & ~(int)flags);
    public static void ToggleFlag(this ref SpellComponents mask, SpellComponents flags) => mask ^= flags;
}
