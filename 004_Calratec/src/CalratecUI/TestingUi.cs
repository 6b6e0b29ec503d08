/*
 * Builds a layout test screen. It first closes everything on the desktop, then shows a centred
 * window 80 wide. The window holds a list of three toggle buttons, each showing an icon next to
 * centred translated text.
 */
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Buttons;
using Calratec.CandideUI.Containers;
using DorleZa;
using Calratec.Input;
using DorleZa.Shared.Graphics;
using FontStashSharp;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Text;
using Calratec.CandideUI;

namespace Calratec.CalratecUI
{
    public static class TestingUi
    {
        public static void CreateTestingUi(CandideDesktop desktop)
        {
            // Closing first leaves the test window as the only one on the desktop.
            desktop.CloseAll();

            var window = new CandideWindow()
            {
                HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Center,
                VerticalAlignment = Calratec.CandideUI.VerticalAlignment.Center,
                Width = 80,
            };

            var mainPanel = new CandideVerticalStackPanel()
            {
                HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Stretch,
                VerticalAlignment = Calratec.CandideUI.VerticalAlignment.Stretch
            };

            var listView = new CandideListView()
            {
                HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Stretch,
                VerticalAlignment = Calratec.CandideUI.VerticalAlignment.Stretch
            };

            // All three rows are identical, so any difference on screen comes from the list or
            // button layout rather than from the content.
            for (int i = 0; i < 3; i++)
            {
                // The first column is sized to the icon and the second takes the remaining width
                // for the text.
                var panel = new CandideGrid()
                {
                    ColumnsProportions = { Proportion.Auto, Proportion.Fill },
                    RowsProportions = { Proportion.Fill },
                    
                    Margin = new CandideThickness(3, 0, 2, 0),
                    HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Stretch
                };

                CandideIcon icon = new CandideIcon(IconFlag.None)
                {
                    GridColumn = 0,
                    Icon = "sam",
                    VerticalAlignment = Calratec.CandideUI.VerticalAlignment.Center
                };

                // The text height is set to the icon height so both are centred on the same line.
                var text = new TranslationCenteredTextLayout
                {
                    Width = null,
                    Height = (int)CandideIcon.GetIconSizeForFlags().Y,
                    GridColumn = 1,
                    HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Stretch,
                    TextAlign = TextHorizontalAlignment.Center,
                    VerticalAlignment = Calratec.CandideUI.VerticalAlignment.Center,
                    Padding = new(0, 0, 2, 2),
                    StringId = StringId.Ui_Cancel,
                };

                panel.AddChild(icon, false);
                panel.AddChild(text, false);

                // The top margin of 6 spaces the buttons apart inside the list.
                var button = new CandideToggleButton()
                {
                    Margin = new CandideThickness(0, 6, 0, 0),
                    HorizontalAlignment = Calratec.CandideUI.HorizontalAlignment.Stretch,
                    Padding = new CandideThickness(2, 2, 2, 2)
                };

                // Each grid becomes the content of its own toggle button, and the button is what
                // goes into the list.
                button.SetChild(panel);

                listView.AddItem(button, false);
            }

            mainPanel.AddChild(listView, false);

            window.SetChild(mainPanel);

            window.Show(desktop);
        }
    }
}
