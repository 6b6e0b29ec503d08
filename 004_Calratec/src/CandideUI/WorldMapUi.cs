/*
 * Keeps one lazily created, full-screen world overview window in a static field. GetWindow builds
 * it on first use with stretch alignment and no dragging. CloseAll closes the window and clears
 * the field, so the next GetWindow creates a fresh one.
 */
using Calratec.CandideUI.WorldOverview;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using DorleZa.Shared.Graphics;
using Shared.Data;
using Shared.Helpers;
using Shared.Text;

namespace Calratec.CandideUI;

public static class WorldMapUi
{
    public static WorldOverviewWindow? WorldMenuWindow;

    public static void Initialize(CandideDesktop desktop)
    {
    }

    public static WorldOverviewWindow GetWindow()
    {
        if (WorldMenuWindow == null)
            WorldMenuWindow = new WorldOverviewWindow
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                DragDirection = DragDirection.None,
            };

        return WorldMenuWindow;
    }

    public static void CloseAll()
    {
        WorldMenuWindow?.Close();
        WorldMenuWindow = null;
    }
}
