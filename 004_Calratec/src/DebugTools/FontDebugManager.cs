using Calratec.Graphics.Fonts;
using ImGuiNET;

namespace Calratec.DebugTools;

/// <summary>
/// The fonts debug window: the font scale (a change rebuilds every font) and the fonts that the
/// last rebuild registered.
/// </summary>
public static class FontDebugManager
{
    public static void CreateImGui()
    {
        int fontScale = FontManager.FontScale;
        if (ImGui.SliderInt("Font scale", ref fontScale, 1, 4))
        {
            FontManager.FontScale = fontScale;
        }

        foreach (var (name, _) in FontManager.GetFontsList)
        {
            ImGui.Text(name);
        }
    }
}
