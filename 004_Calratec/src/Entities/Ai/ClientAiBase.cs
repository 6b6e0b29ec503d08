/*
 * Gives client-side AIs a debug panel that lists every parameter key and value inside a fixed 210
 * by 200 child window, skipped when there are no parameters.
 */
using ImGuiNET;
using Shared.Entity.Base;
using System.Numerics;
using Vector2 = System.Numerics.Vector2;

namespace Calratec.Entities.Ai;

public abstract class ClientAiBase : AbstractAi
{
    public override void CreateImGui()
    {
        if (Parameters.Dictionary.Count > 0)
        {
            ImGui.BeginChild("parameters", new Vector2(210, 200));
            foreach (var kv in Parameters.Dictionary)
            {
                ImGui.Text(kv.Key + ": " + kv.Value);
            }
            ImGui.EndChild();
        }
    }
}
