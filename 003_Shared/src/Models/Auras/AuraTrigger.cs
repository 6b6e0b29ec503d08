/*
 * Bit flags for aura triggers on hits dealt and taken, with combined Any masks.
 */
using System;

namespace Shared.Models.Auras;

[Flags]
public enum AuraTrigger : uint
{
    None = 0,
    MeleeHitDealt = 1 << 0,
    RangedHitDealt = 1 << 1,
    ThrownHitDealt = 1 << 2,
    MagicHitDealt = 1 << 3,
    UndefinedHitDealt = 1 << 4,
    ShieldHitDealt = 1 << 5,
    AnyHitDealt = MeleeHitDealt | RangedHitDealt | ThrownHitDealt | MagicHitDealt | UndefinedHitDealt | ShieldHitDealt,
    /// <summary>
    /// Bit 6 lies outside AnyHitDealt, so a crit trigger must be tested on its own.
    /// </summary>
    AnyCriticalHitDealt = 1 << 6,

    MeleeHitTaken = 1 << 7,
    RangedHitTaken = 1 << 8,
    /// <summary>
    /// Bit 9 is unused: hits taken use bits 7 and 8, then skip to 10.
    /// </summary>
    ThrownHitTaken = 1 << 10,
    MagicHitTaken = 1 << 11,
    UndefinedHitTaken = 1 << 12,
    ShieldHitTaken = 1 << 13,
    AnyHitTaken = MeleeHitTaken | RangedHitTaken | ThrownHitTaken | MagicHitTaken | UndefinedHitTaken | ShieldHitTaken
}
