/*
 * Draws debug checkboxes bound directly to the static cheat flags and, only while a player exists,
 * a 0 to 1 slider that writes straight into that player's gravity scale.
 */
namespace Calratec.DebugTools;
using ImGuiNET;
using Shared;

public static class CheatsImgui
{
    public static void CreateImgui()
    {
        ImGui.Checkbox("Instant Build", ref Cheats.InstantActions);
        ImGui.Checkbox("Ignore Placing Requirements", ref Cheats.IgnorePlacingRequirements);
        
        if (Globals.Game.Player != null)
        {
            ImGui.SetNextItemWidth(100);
            ImGui.SliderFloat("Player Gravity", ref Globals.Game.Player.System.General[Globals.Game.Player.Eid].GravityScale, 0, 1);
        }
    }
}
