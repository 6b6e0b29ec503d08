using System.Text.Json.Serialization;

namespace Shared.Models.Player;

/// <summary>
/// A struct copied by value; Id is null when left unset, whatever the slot type.
/// </summary>
public struct HotBarSaveModel
{
    /// <summary>
    /// The stored number follows the order of HotBarSlotType, so reordering that enum swaps items
    /// and spells.
    /// </summary>
    public HotBarSlotType Type; // 0 = Item, 1 = Spell
    public string Id;
}

public enum HotBarSlotType
{
    Item,
    Spell,
    // The same values under the names that the client uses.
    ITEM = Item,
    Undefined = Item,
    // Values that only the client tells apart.
    NULL = 2
}
