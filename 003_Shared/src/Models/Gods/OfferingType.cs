/*
 * Three offering kinds: repeatable, daily and special.
 */
namespace Shared.Models.Gods;

public enum OfferingType
{
    Repeatable,
    Daily,
    Special
}
