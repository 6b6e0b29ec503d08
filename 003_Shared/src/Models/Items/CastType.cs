/*
 * Whether a spell casts on hit or on use.
 */
namespace Shared.Models.Items;

public enum CastType
{
    OnHit,
    OnUse
}
