/*
 * Keeps one shared pause menu window. It builds a new one whenever the requested main-menu mode
 * differs from the current one, and reopens it with the localization or display section toggled.
 * Created windows are centred and cannot be dragged.
 */
using Calratec.CalratecUI.Containers;
using Calratec.CandideUI.PauseMenuUi;
using Microsoft.Xna.Framework;
using Calratec.CandideUI;

namespace Calratec.CalratecUI
{
    public static class PauseUi
    {
        public static PauseMenuWindow PauseMenuWindow;
        
        public static void Initialize(CandideDesktop desktop)
        {
            desktop.ResolutionChangedHandle = DesktopOnResolutionChanged;
            // Black at half opacity, drawn behind the pause UI.
            desktop.Background = new Color(Color.Black, 0.5f);
        }

        private static void DesktopOnResolutionChanged(CandideDesktop desktop)
        {
        }

        public static void ReopenLocalizationSettings(CandideDesktop desktop, bool fromMainMenu)
        {
            // From the main menu, the window is only closed and dropped, with no rebuild.
            if (fromMainMenu)
            {
                PauseMenuWindow?.Close();
                PauseMenuWindow = null;
            }
            else
            {
                if (PauseMenuWindow != null)
                {
                    // ResumeAction is cleared before Close, which keeps the close from being
                    // treated as a resume while the window is rebuilt.
                    PauseMenuWindow.ResumeAction = null;
                    PauseMenuWindow?.Close();
                    // The rebuilt window is stored but not shown here.
                    PauseMenuWindow = CreateWindow(fromMainMenu);
                    PauseMenuWindow.LocalizationSettings.IsToggled = true;
                }
            }
        }

        public static void ReopenDisplaySettings(CandideDesktop desktop, PauseMenuWindow window = null)
        {
            // Prefers the stored window. The passed window is used only when none is stored.
            if (PauseMenuWindow != null)
            {
                PauseMenuWindow.Show(desktop);
                PauseMenuWindow.DisplaySettings.IsToggled = true;
            }
            else if (window != null)
            {
                window.Show(desktop);
                window.DisplaySettings.IsToggled = true;
            }
        }

        public static PauseMenuWindow GetWindow(bool fromMainMenu)
        {
            // A window built for the other mode is replaced rather than reused.
            if (PauseMenuWindow == null || PauseMenuWindow.FromMainMenu != fromMainMenu)
            {
                PauseMenuWindow = CreateWindow(fromMainMenu);
            }

            return PauseMenuWindow;
        }

        public static void CloseAll()
        {
            // While this flag is set, the window stays open and the reference is kept.
            if (SettingsMainPanel.IgnoreAutoResetOnClose)
                return;
            PauseMenuWindow?.Close();
            PauseMenuWindow = null;
        }

        private static PauseMenuWindow CreateWindow(bool fromMainMenu)
        {
            return new PauseMenuWindow(fromMainMenu)
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                DragDirection = DragDirection.None,
            };
        }
    }
}
