/*
 * Holder slot kinds; Undefined is zero, so a default-initialised value reads as Undefined.
 */
namespace Calratec.CandideUI.Components.Holder;

public enum CandideHolderType
{
    Undefined,
    EquipmentSlot,
    InventorySlot,
    StoreSlot,
    CoinSlot, 
    HotBarSlot,
    CitizenSlot,
    GiftSlot,
}
