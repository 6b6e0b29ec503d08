/*
 * Where an item tutorial applies; None is zero and so the default value.
 */
namespace Calratec.CandideUI.Tooltip;

public enum ItemTutorialContext
{
    None,
    PlayerInventory,
    PlayerEquipment,
    PlayerCrafting,
    OtherInventory
}
