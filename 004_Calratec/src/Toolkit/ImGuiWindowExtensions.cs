/*
 * Defines ImGuiWindow subclasses that pass no callback and instead override CreateWindow to draw
 * their own body. Most of that body is checkboxes bound by ref to static debug flags, so a click
 * changes the flag directly. Each subclass passes Enabled by ref to Begin, so its close button
 * also unticks it in the control panel. The string given to Begin is the ImGui title and can
 * differ from Name, which only labels the checkbox: TerminalWindow, for example, is listed as
 * "Commands window" but titled "Console".
 */
using ImGuiNET;
using Calratec.Graphics;
using Calratec.Graphics.Fonts;
using Calratec.World;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Services;
using Calratec.Multiplayer.Network;
using ObteRa.Server;
using System.Text;

namespace Calratec.Toolkit
{
    public class DemoWindow : ImGuiWindow
    {
        public DemoWindow() : base("ImGui Demo", null) { }


        public override  void CreateWindow()
        {
            // Hands everything to ImGui's built-in demo window, which issues its own Begin/End and
            // clears Enabled when that window is closed.
            ImGui.ShowDemoWindow(ref Enabled);
        }
    }

    public class TerminalWindow : ImGuiWindow
    {
        public TerminalWindow() : base("Commands window", null) { }

        public override  void CreateWindow()
        {
            // Begin's return value is not checked, so the widgets below are submitted even while
            // the window is collapsed.
            ImGui.Begin("Console", ref Enabled);
            ImGui.Checkbox("Show console", ref Globals.Game.Terminal.Active);

            // Each registered command gets one collapsible tree node, and each button inside it
            // runs the command with the suggestion appended after a space: key "k" with suggestion
            // "s" runs "k s".
            foreach (var kvp in Globals.Game.Terminal.Commands)
            {
                if (ImGui.TreeNode(kvp.Key))
                {
                    // Suggestion takes precedence. Suggestion2, called with the argument 1, is
                    // used only when Suggestion is null, and a command with neither shows an empty
                    // node.
                    if (kvp.Value.Suggestion != null)
                    {
                        foreach (var suggestion in kvp.Value.Suggestion())
                        {
                            if (ImGui.Button(suggestion))
                            {
                                Globals.Game.Terminal.DoCommand(kvp.Key + " " + suggestion);
                            }
                        }
                    }
                    else if (kvp.Value.Suggestion2 != null)
                    {
                        foreach (var suggestion in kvp.Value.Suggestion2(1))
                        {
                            if (ImGui.Button(suggestion))
                            {
                                Globals.Game.Terminal.DoCommand(kvp.Key + " " + suggestion);
                            }
                        }
                    }
                    // TreePop must pair with a TreeNode that returned true, which is why it sits
                    // inside the if.
                    ImGui.TreePop();
                }
            }

            ImGui.End();
        }
    }

    public class GamePropertiesWindow : ImGuiWindow
    {
        public GamePropertiesWindow() : base("Game properties", null) { }
        public override  void CreateWindow()
        {
            ImGui.Begin("GameProperties", ref Enabled);
            ImGui.Checkbox("Render HitBoxes", ref Globals.GameProperties.showHitBoxes);
            ImGui.Checkbox("Render Point Light Sources", ref Globals.GameProperties.showPointLightSources);
            ImGui.Checkbox("Render Tile Grid", ref Globals.GameProperties.drawTileGrid);

            ImGui.End();
        }
    }

    public class DebugWindow : ImGuiWindow
    {
        public DebugWindow() : base("Debug toggles", null) { }
        public override  void CreateWindow()
        {
            ImGui.Begin("Debug toggles", ref Enabled);
            ImGui.Checkbox("General", ref Globals.Debug);
            ImGui.Checkbox("Graphics", ref DeferredRenderer.DebugMode);
            ImGui.Checkbox("Sound", ref Globals.SoundDebug);
            ImGui.Checkbox("Window", ref Globals.WindowDebug);
            ImGui.Checkbox("Memory", ref Globals.MemoryDebug);
            ImGui.Checkbox("Tiles", ref Globals.TileDebug);
            ImGui.Checkbox("Crops", ref Globals.CropDebug);
            ImGui.Checkbox("Action in progress", ref Globals.ActionInProgressDebug);
            ImGui.Checkbox("Movement Speed", ref Globals.MovementSpeedDebug);
            ImGui.Checkbox("Time", ref TimeSystem.Debug);
            ImGui.Checkbox("Chunks", ref ExteriorWorldHandler.Debug);
            
            // Mode is an enum, so it is copied into an int for the slider, limited to 0 to 2 and
            // labelled with the enum's name. The result is cast back every frame, whether or not
            // the slider moved.
            var worldModeRef = (int)WorldHandler.Mode;
            ImGui.SliderInt("World Mode", ref worldModeRef, 0, 2, ((WorldHandler.WorldMode)worldModeRef).ToString());
            WorldHandler.Mode = (WorldHandler.WorldMode)worldModeRef;
            ImGui.Checkbox("PlayerNetState", ref PlayerActionService.DebugPlayerSendActionsAndState);
            ImGui.Checkbox("Disable Game Rendering", ref Globals.DisableGameRendering);
            ImGui.Checkbox("Neutralise Lighting", ref Globals.GameProperties.neutraliseLighting);
            ImGui.End();
        }
    }

    public class UiPropertiesWindow : ImGuiWindow
    {
        private static readonly string[] FontStyles = new[] { "Pixel", "Smooth", "Dyslexic" };

        public UiPropertiesWindow() : base("UI properties", null) { }
        public override void CreateWindow()
        {
            ImGui.Begin("UI properties", ref Enabled);
            ImGui.Checkbox("Upscale text", ref FontManager.UpscaleText);
            ImGui.End();
        }
    }

    public class NetworkStatsWindow : ImGuiWindow
    {
        private StringBuilder _stringBuilder = new StringBuilder();
        public NetworkStatsWindow() : base("Network stats", null) { }
        public override  void CreateWindow()
        {
            ImGui.Begin("Network Stats", ref Enabled);
            // The buttons shown depend on NetworkManager.LogNetworkStats. Every action is applied
            // to both NetworkManager and BaseServer.Instance, so the two sets of stats start,
            // pause and reset together.
            if(NetworkManager.LogNetworkStats == false)
            {
                if (ImGui.Button("Start Logging"))
                {
                    NetworkManager.EnableNetworkStats();
                    BaseServer.Instance.EnableNetworkStats();
                }
            }
            else
            {
                if (ImGui.Button("Pause Logging"))
                {
                    NetworkManager.DisableNetworkStats();
                    BaseServer.Instance.DisableNetworkStats();
                }

                ImGui.SameLine();
                if (ImGui.Button("Reset Logging"))
                {
                    NetworkManager.ResetNetworkStats();
                    BaseServer.Instance.ResetNetworkStats();
                }
            }
            // The builder is reused from frame to frame and cleared first; the returned text is
            // split on newlines and drawn with one ImGui.Text call per line.
            _stringBuilder.Clear();
            foreach (var line in NetworkManager.GetNetworkStatsText(_stringBuilder).Split('\n'))
            {
                ImGui.Text(line);
            }
            ImGui.End();
        }
    }



}
