/*
 * Byte task states; unlike ActionStatus, CancelledByAction is 3 and Failed is 4.
 */
namespace Shared.Entity.Base;

public enum TaskStatus : byte
{
    ToBeStarted = 0,
    Running = 1,
    Finished = 2,
    CancelledByAction = 3,
    Failed = 4
}
