using DorleZa.Shared.Attributes;
using Shared.Text;

namespace Shared.Entity.Components;

/// <summary>
/// What an entity yields when gathered: one ingredient and how much of it. A Damageable one is
/// gathered by hitting it down; an entity without a yield holds null.
/// </summary>
[EntityComponent]
public class Gatherable
{
    public bool Damageable;
    public GatherableIngredient Ingredient;
}

public struct GatherableIngredient
{
    public StringId Name;
    public int Quantity;
}
