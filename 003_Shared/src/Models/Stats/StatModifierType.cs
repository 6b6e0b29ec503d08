namespace Shared.Models.Stats;

/// <summary>
/// No member is zero, so an unset field of this type matches no named source.
/// </summary>
public enum StatModifierType
{
    // -> Item position based

    /// <summary>
    /// Every item in the character equip slot is a source of this modifier type.
    /// </summary>
    EquippedItem = 1,

    // -> Altar status effects

    /// <summary>
    /// Usually given by the god in the citizens vicinity.
    /// </summary>
    Aura = 2,
    /// <summary>
    /// Given by a god to a citizen on rare occasions. It decays if the citizen loses happiness.
    /// </summary>
    Blessing = 3,
    /// <summary>
    /// Among the altar sources with Aura and Blessing.
    /// </summary>
    Ordinance = 4,

    // -> Decoration (As close as possible but not too close)

    Decoration = 5, // Every decoration in town grants this modifier type.
    
    // -> Conditional

    Hunger = 6, // Happiness while hungry
    /// <summary>
    /// Values from 6 onwards are conditional sources; values are explicit, so new ones must take
    /// unused numbers.
    /// </summary>
    Happiness = 7, // Happiness while happy
    Traits = 8,
    Loyalty = 9,
    Food = 10,
    Biome = 11,
    Gift = 12,
    BuildingAppeal = 13,
    /// <summary>
    /// An aura given by a blessing, kept apart from the other auras.
    /// </summary>
    BlessingAura = 14
}
