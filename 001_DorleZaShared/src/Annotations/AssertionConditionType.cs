/*
 * Assertion conditions: true, false, null or not null, valued 0 to 3.
 */
namespace DorleZa.Shared.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }
}
