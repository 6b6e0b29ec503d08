using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Calratec;
using Calratec.Entities.PlayerState;
using Calratec.GameModels;
using Calratec.Input;
using Calratec.PlayerMode;
using Calratec.Toolkit;
using Calratec.UserSettings;
using DorleZa.Shared;
using ImGuiNET;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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

    /// <summary>
    /// The game's engine with its local player's controller as it makes them, ImGui's context for
    /// the standard mode's hover check, the default controls, and a blank default texture for the
    /// cursors' sheets (with no graphics device).
    /// </summary>
    internal static PlayerController StartStandardMode()
    {
        Content.DefaultTexture = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
        var engine = (CandideEngine)RuntimeHelpers.GetUninitializedObject(typeof(CandideEngine));
        engine.InitEntities();
        Globals.Game = engine;
        if (ImGui.GetCurrentContext() == IntPtr.Zero)
            ImGui.SetCurrentContext(ImGui.CreateContext());
        new ControlsUserSettings().ApplySettings();
        return engine.PlayerController;
    }

    /// <summary>
    /// One frame of the standard mode's keys, with this key just pressed (the mode without its
    /// desktop, whose render context needs a graphics device).
    /// </summary>
    internal static void Frame(Keys key)
    {
        typeof(InputManager).GetField("_oldKeyboardState", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, new KeyboardState());
        typeof(InputManager).GetField("_newKeyboardState", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, new KeyboardState(key));
        ((StandardModeManager)RuntimeHelpers.GetUninitializedObject(typeof(StandardModeManager))).Update(new GameTime());
    }

    /// <summary>
    /// A cancel (placing left, an action cancelled) rests the standard mode's keys for the next
    /// frame only (its mark was never taken down, and Escape, Tab and R stayed dead).
    /// </summary>
    [Fact]
    public void TheStandardModesKeysRestOnlyTheFrameAfterACancel()
    {
        var controller = StartStandardMode();
        try
        {
            // As placing's Escape leaves it (the player's states need their animations' graphics).
            controller.JustCancelledAction = true;
            Frame(Keys.R);
            Assert.False(GameState.FurnitureMode);

            Frame(Keys.R);
            Assert.True(GameState.FurnitureMode);
        }
        finally
        {
            (Globals.Game, GameState.FurnitureMode, Content.DefaultTexture) = (null, false, null);
        }
    }
}
