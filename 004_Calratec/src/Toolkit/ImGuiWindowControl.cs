/*
 * Builds a fixed list of debug windows once and draws a "Window Control" panel with one checkbox
 * per window. The static constructor fills the list and applies the colour theme the first time
 * the class is touched, so an ImGui context must already exist by then. CreateWindows draws the
 * panel and then each ticked window while the panel's Begin/End pair is still open. Checkbox
 * labels come from each window's Name, which is also the title for the plain ImGuiWindow entries,
 * while subclasses may pass a different title to Begin.
 */
using System.Collections.Generic;
using System.Numerics;
using Calratec.Combat;
using Calratec.Data;
using Calratec.DebugTools;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.Multiplayer;
using Calratec.Multiplayer.Services;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Systems;
using Calratec.GameModels.Systems.Weather;
using Calratec.CalratecUI;
using Calratec.GameModels.Controllers;
using Calratec.Sound;
using Calratec.Sound.MusicAmbienceSystems;
using Calratec.World;
using ImGuiNET;
using Calratec.CandideUI;
using Vector4 = System.Numerics.Vector4;

namespace Calratec.Toolkit
{
    public static class ImGuiWindowControl
    {
        /// <summary>
        /// Insertion order is the order of the checkboxes in the panel; entries are only ever added
        /// here, and each keeps its own Enabled flag from one frame to the next.
        /// </summary>
        private static readonly List<ImGuiWindow> ImGuiWindows = new();

        /// <summary>
        /// Runs once, before the first use of the class; every window starts unticked because
        /// Enabled defaults to false, except the two ImGuiWindowRefEnabled entries, whose
        /// constructors read their starting state from the outside flag.
        /// </summary>
        static ImGuiWindowControl()
        {
            ImGuiWindows.Add(new ImGuiWindow(name: "Entities", windowCreate: WorldHandlerImgui.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "3D Graphics", windowCreate: DeferredRenderer.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Hot Reload", windowCreate: ClientDataSetup.CreateImGui));
            // The lambda looks up the player controller on every draw and draws nothing while it
            // is null, so the window can be listed before a player exists.
            ImGuiWindows.Add(new ImGuiWindow(name: "Player", windowCreate: () => Globals.Game.PlayerController?.CreatePlayerImGui()));
            ImGuiWindows.Add(new ImGuiWindow(name: "Players", windowCreate: PlayerHelper.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Citizens", windowCreate: CitizensImgui.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Citizen Listeners", windowCreate: CitizensImgui.CreateListenersImgui));
            // Subclass entries pass no callback and draw their own content in an overridden
            // CreateWindow.
            ImGuiWindows.Add(new TerminalWindow());
            ImGuiWindows.Add(new GamePropertiesWindow());
            ImGuiWindows.Add(new UiPropertiesWindow());
            ImGuiWindows.Add(new ImGuiWindow(name: "World chunks", windowCreate: ExteriorWorldHandler.CreateImgui));
            ImGuiWindows.Add(new DebugWindow());
            // While this window is being drawn, its Enabled and ConnectService.UiOpen are kept in
            // step in both directions.
            ImGuiWindows.Add(new ImGuiWindowRefEnabled(name: "Multiplayer",
                windowCreate: ConnectService.CreateImgui,
                getEnabled: () => ConnectService.UiOpen,
                setEnabled: enabled => ConnectService.UiOpen = enabled));
            ImGuiWindows.Add(new NetworkStatsWindow());
            ImGuiWindows.Add(new ImGuiWindow(name: "Music and Sound", windowCreate: SoundImGuiTestSuite.CreateImGui));
            // Uses the same two-way binding, here with VisualExplosionHelper.DebugEnabled.
            ImGuiWindows.Add(new ImGuiWindowRefEnabled(name: "Explosions",
                windowCreate: VisualExplosionHelper.CreateImGui,
                getEnabled: () => VisualExplosionHelper.DebugEnabled,
                setEnabled: b => VisualExplosionHelper.DebugEnabled = b));
            ImGuiWindows.Add(new ImGuiWindow(name: "Buildings", windowCreate: BuildingsManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Town overview", windowCreate: BuildingsManager.CreateOverviewImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "GameState", windowCreate: BuildingsManager.CreateGameStateOverview));
            ImGuiWindows.Add(new ImGuiWindow(name: "ServerGameState", windowCreate: BuildingsManager.CreateServerGameStateOverview));
            ImGuiWindows.Add(new ImGuiWindow(name: "InternalResourceStorages (Client)", windowCreate: InternalResourceStorageManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "InternalResourceStorages (Server)", windowCreate: InternalResourceStorageManager.CreateImGuiServer));
            ImGuiWindows.Add(new ImGuiWindow(name: "TradeRoutes (Client)", windowCreate: TradeRouteManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "TradeRoutes (Server)", windowCreate: TradeRouteManager.CreateImGuiServer));
            ImGuiWindows.Add(new ImGuiWindow(name: "Decorations", windowCreate: DecorationsManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Logistics", windowCreate: LogisticsManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Fonts", windowCreate: FontDebugManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "WorldItems", windowCreate: WorldItemManager.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "UI", windowCreate: CandideUiSystem.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Cinema", windowCreate: CinemaTool.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Weather", windowCreate: WeatherSystem.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Favour", windowCreate: FavourManager.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Worship", windowCreate: WorshipManager.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Cheats", windowCreate: CheatsImgui.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Dead Reckoning", windowCreate: DeadReckoningSystem.CreateImgui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Wild citizens", windowCreate: WildCitizensController.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Server citizens", windowCreate: CitizenController.CreateServerGameStateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Player skins", windowCreate: PlayerSkinImgui.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Pathfinding", windowCreate: PathFindImgui.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Boss", windowCreate: BossSystem.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Ambience Sound System", windowCreate: AmbienceSoundSystem.CreateImGui));
            ImGuiWindows.Add(new ImGuiWindow(name: "Music Sound System", windowCreate: MusicSoundSystem.CreateImGui));

            // Styling runs after the list is built, inside the same one-time constructor, so the
            // theme is applied once per process.
            SetImGuiStyle();
        }

        /// <summary>
        /// Overwrites selected entries of the current ImGui style's colour table in place; each
        /// Vector4 is red, green, blue and alpha in the 0 to 1 range, and entries not listed keep
        /// whatever value they already had.
        /// </summary>
        private static void SetImGuiStyle()
        {
            // Colors is indexed by the ImGuiCol enum cast to int, and the writes go straight into
            // the live style, so they affect every window drawn afterwards.
            var colors = ImGui.GetStyle().Colors;
            colors[(int)ImGuiCol.Text] = new Vector4(0.85f, 0.79f, 0.65f, 1.00f); // slightly more yellow
            colors[(int)ImGuiCol.WindowBg] = new Vector4(0.05f, 0.09f, 0.12f, 0.80f);
            colors[(int)ImGuiCol.ChildBg] = new Vector4(0.04f, 0.07f, 0.09f, 0.94f);
            colors[(int)ImGuiCol.PopupBg] = new Vector4(0.08f, 0.09f, 0.11f, 0.94f);
            colors[(int)ImGuiCol.Border] = new Vector4(0.18f, 0.30f, 0.46f, 0.50f);
            colors[(int)ImGuiCol.FrameBg] = new Vector4(0.26f, 0.33f, 0.35f, 0.54f);
            colors[(int)ImGuiCol.FrameBgHovered] = new Vector4(0.35f, 0.50f, 0.56f, 0.40f);
            colors[(int)ImGuiCol.FrameBgActive] = new Vector4(0.54f, 0.82f, 0.88f, 0.67f);
            colors[(int)ImGuiCol.TitleBg] = new Vector4(0.18f, 0.20f, 0.22f, 0.50f);
            colors[(int)ImGuiCol.TitleBgActive] = new Vector4(0.25f, 0.37f, 0.40f, 0.67f);
            colors[(int)ImGuiCol.TitleBgCollapsed] = new Vector4(0.09f, 0.11f, 0.12f, 0.67f);
            colors[(int)ImGuiCol.ScrollbarBg] = new Vector4(0.21f, 0.24f, 0.25f, 0.53f);
            colors[(int)ImGuiCol.CheckMark] = new Vector4(0.13f, 0.9f, 1.0f, 1.00f);
            colors[(int)ImGuiCol.SliderGrab] = new Vector4(0.32f, 0.43f, 0.51f, 1.00f);
            colors[(int)ImGuiCol.SliderGrabActive] = new Vector4(0.13f, 0.9f, 1.0f, 1.0f);
            colors[(int)ImGuiCol.Button] = new Vector4(0.17f, 0.85f, 1.0f, 0.40f);
            colors[(int)ImGuiCol.ButtonHovered] = new Vector4(0.82f, 0.97f, 1.0f, 0.40f);
            colors[(int)ImGuiCol.ButtonActive] = new Vector4(0.33f, 0.92f, 1.0f, 1.00f);

            // Header, separator, resize-grip, tab, docking and navigation colours; alpha below 1
            // lets whatever is behind show through.
            colors[(int)ImGuiCol.Header] = new Vector4(0.36f, 0.78f, 0.85f, 0.31f);
            colors[(int)ImGuiCol.HeaderHovered] = new Vector4(0.52f, 0.86f, 0.87f, 0.8f);
            colors[(int)ImGuiCol.HeaderActive] = new Vector4(0.67f, 0.92f, 1.0f, 1.00f);
            colors[(int)ImGuiCol.SeparatorHovered] = new Vector4(0.41f, 0.98f, 0.97f, 0.78f);
            colors[(int)ImGuiCol.SeparatorActive] = new Vector4(0.27f, 0.82f, 0.97f, 1.00f);
            colors[(int)ImGuiCol.ResizeGrip] = new Vector4(0.37f, 0.61f, 0.65f, 0.20f);
            colors[(int)ImGuiCol.ResizeGripHovered] = new Vector4(0.26f, 0.85f, 0.98f, 0.67f);
            colors[(int)ImGuiCol.ResizeGripActive] = new Vector4(0.92f, 0.98f, 0.98f, 0.95f);
            colors[(int)ImGuiCol.Tab] = new Vector4(0.14f, 0.30f, 0.38f, 0.86f);
            colors[(int)ImGuiCol.TabHovered] = new Vector4(0.37f, 0.71f, 0.75f, 0.80f);
            colors[(int)ImGuiCol.TabActive] = new Vector4(0.23f, 0.55f, 0.53f, 1.00f);
            colors[(int)ImGuiCol.TabUnfocusedActive] = new Vector4(0.26f, 0.41f, 0.46f, 1.00f);
            colors[(int)ImGuiCol.DockingPreview] = new Vector4(1.00f, 0.96f, 0.7f, 0.70f);
            colors[(int)ImGuiCol.TextSelectedBg] = new Vector4(0.15f, 0.43f, 0.44f, 0.35f);
            colors[(int)ImGuiCol.NavHighlight] = new Vector4(0.26f, 0.98f, 0.94f, 1.00f);
        }

        /// <summary>
        /// Must run inside an ImGui frame, since it issues Begin/End calls for the panel and for
        /// every ticked window.
        /// </summary>
        public static void CreateWindows()
        {
            // Passing Globals.ImGuiEnabled by ref lets the panel's close button clear that global
            // flag. The loop sits inside the if, so collapsing the panel also stops every debug
            // window from being drawn, while End is called either way, as ImGui requires.
            if (ImGui.Begin(name: "Window Control", ref Globals.ImGuiEnabled))
            {
                foreach (var window in ImGuiWindows)
                {
                    // The state is captured before the checkbox can flip it. A newly ticked box
                    // therefore shows its window from the next call, and unticking still runs
                    // CreateWindow once with Enabled already false, which lets
                    // ImGuiWindowRefEnabled push the close out to its setter.
                    var lastEnabledState = window.Enabled;
                    ImGui.Checkbox($"{window.Name}", ref window.Enabled);
                    if (lastEnabledState)
                    {
                        window.CreateWindow();
                    }
                }
            }
            ImGui.End();
        }
    }
}
