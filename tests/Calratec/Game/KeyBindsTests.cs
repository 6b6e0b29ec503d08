using System.Text.Json;
using Calratec.Input;
using Calratec.Toolkit;
using Calratec.UserSettings;
using Microsoft.Xna.Framework.Input;

namespace Tests.Calratec.Game;

public class KeyBindsTests
{
    [Fact]
    public void SavedBindingsLoadBackSlotForSlot()
    {
        var binds = new PlayerKeyBinds(displayForMouse: true, displayForGamePad: false);
        binds.AddBinding(Keys.E, 0);
        binds.AddBinding(MouseButtons.Right, 1);
        binds.AddBinding(Buttons.A, 2);

        var loaded = JsonSerializer.Deserialize<PlayerKeyBinds>(JsonSerializer.Serialize(binds))!;

        Assert.Equal([Keys.E, null, null], loaded.Keys);
        Assert.Equal([null, MouseButtons.Right, null], loaded.MouseButtons);
        Assert.Equal([null, null, Buttons.A], loaded.Buttons);
        Assert.True(loaded.DisplayForMouse);
        Assert.False(loaded.DisplayForGamePad);
    }

    [Fact]
    public void ASlotHoldingAKeyAndAMouseButtonCannotBeSaved()
    {
        var binds = new PlayerKeyBinds();
        binds.Keys[0] = Keys.E;
        binds.MouseButtons[0] = MouseButtons.Left;

        Assert.Throws<PlayerKeyBindsConverterException>(() => JsonSerializer.Serialize(binds));
    }
}
