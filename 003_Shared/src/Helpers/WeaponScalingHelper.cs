/*
 * Maps a weapon type to an attack bonus scale: Dagger 0.33, Crossbow 0.5, Shield 0.75 and
 * Sledgehammer 1.5, with every other type, listed or not, at 1.
 */
using Shared.Models.Items;

namespace Shared.Helpers;

public static class WeaponScalingHelper
{
    public static float GetAttackBonusScaleForType(WeaponTypeEnum weaponType)
    {
        float bonusScale = weaponType switch
        {
            WeaponTypeEnum.Dagger => 0.33f,
            WeaponTypeEnum.SpellTome => 1,
            WeaponTypeEnum.Bow => 1,
            WeaponTypeEnum.Crossbow => 0.5f,
            WeaponTypeEnum.Sword => 1f,
            WeaponTypeEnum.Spear => 1f,
            WeaponTypeEnum.Javelin => 1f,
            WeaponTypeEnum.Quiver => 1f,
            WeaponTypeEnum.Unarmed => 1f,
            WeaponTypeEnum.Sledgehammer => 1f * 1.5f,
            WeaponTypeEnum.Shield => 1f * 0.75f,
            _ => 1f
        };
        return bonusScale;
    }
}
