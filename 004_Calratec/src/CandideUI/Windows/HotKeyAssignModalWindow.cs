using Calratec.GameModels.Managers;
using Calratec.Input;
using Shared.Models.Items;

namespace Calratec.CandideUI.Windows;

/// <summary>
/// Modal that waits for one of the four hot keys and assigns the item to that quick-access slot,
/// then closes.
/// </summary>
public class HotKeyAssignModalWindow : CandideModalWindow
{
    private readonly ItemInstanceModel _itemInstance;

    public HotKeyAssignModalWindow(ItemInstanceModel itemInstance)
    {
        _itemInstance = itemInstance;
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        var hotKeys = new[] { Keybinds.HotKey1, Keybinds.HotKey2, Keybinds.HotKey3, Keybinds.HotKey4 };
        for (var index = 0; index < hotKeys.Length; index++)
        {
            if (!hotKeys[index].Pressed())
                continue;
            hotKeys[index].PressConsumed = true;
            HotBarManager.AssignSlot(index, _itemInstance);
            Close();
            return;
        }
    }
}
