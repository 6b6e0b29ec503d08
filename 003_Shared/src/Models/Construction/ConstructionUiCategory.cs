/*
 * Five construction UI categories, from buildings to demolition.
 */
namespace Shared.Models.Construction;

public enum ConstructionUiCategory
{
    Buildings,
    Infrastructure,
    Defense,
    Decorations,
    Demolition
}
