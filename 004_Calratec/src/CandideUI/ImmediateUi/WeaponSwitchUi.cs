/*
 * While the player controller has a weapon switch queued, shows the icons of the secondary weapon
 * set below the screen center. A clenched fist appears when both hands are empty, two icons sit
 * side by side when both are set, and otherwise the single weapon is shown. The first frame of
 * each queued switch is skipped, so a switch that lasts only one frame draws nothing.
 */
using Calratec.CandideUI.Components;
using Calratec.Database;
using Calratec.GameModels;
using Calratec.GameModels.Helpers;
using DorleZa.Shared.Graphics;
using Microsoft.Xna.Framework;
using FontStashSharp;
using Microsoft.Xna.Framework.Graphics;
using Calratec.CalratecUI;

namespace Calratec.CandideUI.ImmediateUi;

public static class WeaponSwitchUi
{
    /// <summary>
    /// Set once the first frame of the current queued switch has passed, and cleared whenever no
    /// switch is queued.
    /// </summary>
    private static bool _firstFrameSkipped;
    
    public static void DrawUi(UiRenderContext context)
    {
        if (!Globals.Game.PlayerController.WeaponSwitchQueued)
        {
            _firstFrameSkipped = false;
            return;
        }

        if (!_firstFrameSkipped)
        {
            _firstFrameSkipped = true;
            return;
        }
        
        var mainHand = PlayerEquipmentHelper.GetSecondaryMainHandWeapon();
        var offHand = PlayerEquipmentHelper.GetSecondaryOffHandWeapon();
        // This overwrites the context's transform before drawing, and the change stays on the
        // context after this method returns.
        context.Transform = new Transform(new Vector2(0, 0), Vector2.Zero, new Vector2(1), 0);
        if (mainHand == null && offHand == null)
        {
            DrawSingle(context, "fist_clutched");
            return;
        }

        if (mainHand != null && offHand != null)
        {
            DrawDual(context, mainHand.Data.Icon, offHand.Data.Icon);
            return;
        }

        if (mainHand != null)
        {
            DrawSingle(context, mainHand.Data.Icon);
            return;
        }

        if (offHand != null)
        {
            DrawSingle(context, offHand.Data.Icon);
            return;
        }
    }

    private static void DrawSingle(UiRenderContext context, string iconId)
    {
        var icon = IconDataBase.GetIconOrMissing(iconId);
        
        var screenSize = new Vector2(Globals.Game.GraphicsDevice.Viewport.Width, Globals.Game.GraphicsDevice.Viewport.Height);
        var iconSize = ImmediateCandideIcon.Measure(IconFlag.None);
        // The icon is centered horizontally, with its top edge one icon height plus 8 pixels per
        // scale step below the screen center.
        var pos = screenSize/2 + new Vector2(-iconSize.X/2, iconSize.Y) + new Vector2(0, 8) * CandideUiSystem.Scale;
        ImmediateCandideIcon.Draw(context, icon, IconFlag.None, pos, Vector2.One, DrawStyle.DrawTopLeft);
    }

    private static void DrawDual(UiRenderContext context, string iconId1, string iconId2)
    {
        var icon1 = IconDataBase.GetIconOrMissing(iconId1);
        var icon2 = IconDataBase.GetIconOrMissing(iconId2);

        var screenSize = new Vector2(Globals.Game.GraphicsDevice.Viewport.Width, Globals.Game.GraphicsDevice.Viewport.Height);
        var iconSize = ImmediateCandideIcon.Measure(IconFlag.None);
        // The two icons meet at the horizontal center: the first ends there and the second starts
        // there, both at the same height as the single icon.
        var pos = screenSize/2 + new Vector2(-iconSize.X, iconSize.Y) + new Vector2(0, 8) * CandideUiSystem.Scale;
        var pos2 = screenSize/2 + new Vector2(0, iconSize.Y) + new Vector2(0, 8) * CandideUiSystem.Scale;
        ImmediateCandideIcon.Draw(context, icon1, IconFlag.None, pos, Vector2.One, DrawStyle.DrawTopLeft);
        ImmediateCandideIcon.Draw(context, icon2, IconFlag.None, pos2, Vector2.One, DrawStyle.DrawTopLeft);
    }
}
