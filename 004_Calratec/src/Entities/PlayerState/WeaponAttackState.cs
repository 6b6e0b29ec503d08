/*
 * Caches an attacking item with its equippable data, weapon stats, attack button and base energy
 * costs. IsValid tracks whether that cache still matches the player's equipment.
 */
using Calratec.GameModels.Managers;
using Shared.Models.Items;

namespace Calratec.Entities.PlayerState;

public class WeaponAttackState {
    public ItemInstanceModel                        Item;
    public EquippableItem                   Equippable;
    public float                            BaseEnergyCost;
    public float                            BaseSpecialEnergyCost;
    public WeaponStats                      WeaponStats;
    public AttackButton                             Button;
    public bool IsValid;

    public void Set(ItemInstanceModel item, AttackButton attackButton) {
         // An item without equippable data or weapon stats marks the state invalid and leaves the
         // previous fields unchanged.
         if (item.Data.Equippable == null) {
             IsValid = false;
             return;
         }

         if (item.Data.Equippable.WeaponStats == null) {
             IsValid = false;
             return;
         }
        Item                  = item;
        Equippable            = item.Data.Equippable;
        WeaponStats           = item.Data.Equippable.WeaponStats;
        Button                = attackButton;
        // Base costs are copied from the weapon stats when Set is called.
        BaseEnergyCost        = WeaponStats.EnergyCost;
        BaseSpecialEnergyCost = WeaponStats.SpecialEnergyCost;
        IsValid = true;
    }

    public bool Validate() {
        return IsValid;
    }

    public void OnEquipmentsChanged(GameStateEquipmentsChangedArgs args) {
        // Once invalid, only another Set makes it valid again, and a null inventory also
        // invalidates it.
        if(!IsValid) return;
        if (args.Inventory == null) {
            IsValid = false;
            return;
        }
        foreach (var item in args.Inventory.Model.InventorySlots) {
            if(item?.Data.Equippable == null) continue;
            
            // A slot holding an item of the cached equipment type but a different base id
            // invalidates. Slots holding the same base id keep it valid, and empty or
            // non-equippable slots are skipped.
            if (item.Data.Equippable.EquipmentType == Equippable.EquipmentType
                && item.BaseDataId != Item.BaseDataId) {
                IsValid = false;
                return;
            }
        }
    }
}
