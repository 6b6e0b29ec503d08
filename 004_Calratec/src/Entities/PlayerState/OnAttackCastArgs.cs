/*
 * Value that carries the weapon type and item id of a cast attack, with special-attack and dash
 * flags that both default to false.
 */
using Shared.Models.Items;

namespace Calratec.Entities.PlayerState;

public struct OnAttackCastArgs(WeaponTypeEnum weaponType, string itemId, bool isSpecialAttack = false, bool isDash = false) {
    public WeaponTypeEnum WeaponType = weaponType;
    public string        ItemId     = itemId;
    public bool          IsSpecialAttack = isSpecialAttack;
    public bool          IsDash          = isDash;
}
