/*
 * Equipment material grades from flint to steel, plus cheat and rusted.
 */
namespace Shared.Models.Items;

public enum EquipmentMaterial
{
    Flint,
    Copper,
    Bronze,
    Iron,
    Silver,
    Gold,
    Steel,
    Cheat,
    Rusted
}
