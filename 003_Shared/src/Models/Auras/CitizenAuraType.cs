/*
 * Enumerates citizen aura categories: default, trait, loyalty, food, injury and gift.
 */
namespace Shared.Models.Auras;

public enum CitizenAuraType
{
    Default,
    Trait,
    Loyalty,
    Food,
    Injury,
    Gift
}
