/*
 * Builds a fixed panel that explains the controller hotkeys. A text label sits on top. Below it is
 * a 120-pixel square that shows the four hotkey bindings in a diamond, with the icons of the first
 * four hot bar slots placed outside them. The icons are read from PlayerGameState.HotBar once in
 * the constructor, and nothing here refreshes them afterwards.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CandideUI.Containers;
using Calratec.GameModels;
using static Calratec.GameModels.GameState;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using Shared.Text;

namespace Calratec.CandideUI.UserControls
{
    public class ControllerHotKeyBindingUserControl : CandidePanel
    {

        public ControllerHotKeyBindingUserControl()
        {
            CandideVerticalStackPanel stackPanel = new CandideVerticalStackPanel();

            stackPanel.AddChild(new CandideTextLabel()
            {
                Margin = new CandideThickness(6),
                StringId = (StringId)"Ui_ControllerHotkeyInfo",
                TextStyle = CandideTextStyle.Main,
            });

            var panelImage = new CandidePanel
            {
                Height = 120,
                Width = 120,
                Padding = new CandideThickness(4, 4, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // A single null background shared by all four keybind displays.
            Microsoft.Xna.Framework.Color? backgroundColor = null;
            // The offsets form a diamond: HotKey1 at the top, HotKey2 on the left, HotKey3 on the
            // right and HotKey4 at the bottom. This matches hot bar slots 0 to 3 below.
            var hotKey1 = new CandideKeybindDisplay(Keybinds.HotKey1) { Top_Pixels = 24, Left_Pixels = 48, Background = backgroundColor };
            var hotKey2 = new CandideKeybindDisplay(Keybinds.HotKey2) { Top_Pixels = 48, Left_Pixels = 24, Background = backgroundColor };
            var hotKey3 = new CandideKeybindDisplay(Keybinds.HotKey3) { Top_Pixels = 48, Left_Pixels = 72, Background = backgroundColor };
            var hotKey4 = new CandideKeybindDisplay(Keybinds.HotKey4) { Top_Pixels = 72, Left_Pixels = 48, Background = backgroundColor };

            // Each icon sits beyond its keybind display on the same axis. For example, HotKey1 is
            // at Top 24 and the up icon is at Top -4, so slot 0's icon appears above the top key.
            // An empty hot bar slot gives a null icon through the null-conditional call.
            var iconUp = new CandideIcon(IconFlag.Item)
            {
                Icon = PlayerGameState.HotBar[0]?.GetHotBarIcon(),
                Top_Pixels = -4,
                Left_Pixels = 44
            };
            var iconLeft = new CandideIcon(IconFlag.Item)
            {
                Icon = PlayerGameState.HotBar[1]?.GetHotBarIcon(),
                Top_Pixels = 44,
                Left_Pixels = -4
            };
            var iconRight = new CandideIcon(IconFlag.Item)
            {
                Icon = PlayerGameState.HotBar[2]?.GetHotBarIcon(),
                Top_Pixels = 44,
                Left_Pixels = 92
            };
            var iconBottom = new CandideIcon(IconFlag.Item)
            {
                Icon = PlayerGameState.HotBar[3]?.GetHotBarIcon(),
                Top_Pixels = 92,
                Left_Pixels = 44
            };


            // The keybind displays are added before the icons, so the icons come later in the
            // child order.
            panelImage.AddChild(hotKey1);
            panelImage.AddChild(hotKey2);
            panelImage.AddChild(hotKey3);
            panelImage.AddChild(hotKey4);
            panelImage.AddChild(iconUp);
            panelImage.AddChild(iconLeft);
            panelImage.AddChild(iconRight);
            panelImage.AddChild(iconBottom);

            stackPanel.AddChild(panelImage);
            AddChild(stackPanel);
        }
    }
}
