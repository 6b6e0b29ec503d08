/*
 * Kill event data carrying a single DamageResult.
 */
using Shared.Combat;

namespace Shared.Entity;

public struct EntityKillInfo
{
    public DamageResult DamageResult;
}
