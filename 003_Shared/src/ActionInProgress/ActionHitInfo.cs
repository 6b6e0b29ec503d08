/*
 * Three flags for one action hit: hit, critical and failed.
 */
namespace Shared.ActionInProgress;

public struct ActionHitInfo
{
    public bool IsHit;
    public bool Critical;
    public bool IsFail;
}
