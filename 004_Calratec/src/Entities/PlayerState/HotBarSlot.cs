/*
 * Hot bar slot that holds a slot type and an id. GetHotBarIcon looks up the item icon for ITEM
 * slots, returns null for NULL slots, and throws ArgumentOutOfRangeException for any other type.
 */
using Shared.Data;
using Shared.Models.Player;

namespace Calratec.Entities.PlayerState;

public class HotBarSlot(HotBarSlotType type, string id) {
    public string          Id   = id;
    public HotBarSlotType  Type = type;

    public string GetHotBarIcon() {
        switch (Type) {
            case HotBarSlotType.ITEM:
                return ItemDataBase.GetItemDataOrMissing(Id).Icon;
            case HotBarSlotType.NULL:
                return null;
            default: throw new ArgumentOutOfRangeException();
        }
    }
}
