using ImGuiNET;

namespace Calratec;

/// <summary>
/// Stand-in for ImGui.SeparatorText, which Dear ImGui 1.89.4 added and the served ImGui.NET
/// 1.89.1 lacks: the label, then a separator line under it.
/// </summary>
public static class ImGuiSeparatorText
{
    extension(ImGui)
    {
        public static void SeparatorText(string label)
        {
            ImGui.Text(label);
            ImGui.Separator();
        }
    }
}
