/*
 * Draws the path search controls each time it is called. The step size and the start and end
 * points are written straight into ClientPathFindManager, two buttons copy the player's position
 * into either point, and a third runs FindPath. The outcome and the filled point list live in
 * static fields, so the last result stays on screen across frames until the next search.
 */
using ImGuiNET;
using NumericsVector2 = System.Numerics.Vector2;

namespace Calratec.GameModels.Managers;

/// <summary>
/// Debug window for the client's path finding: the step size, the start and end of a search (or
/// the player's position), and the result of running it.
/// </summary>
public static class PathFindImgui
{
    /// <summary>
    /// FindPath fills this list. It is cleared only when a new search starts, so its count keeps
    /// describing the last search.
    /// </summary>
    private static readonly List<Vector2> ReversePath = [];
    private static bool _found;
    private static bool _searched;

    public static void CreateImGui()
    {
        // Edits StepSize in place by reference, one unit per pixel dragged, clamped to 1 to 64.
        ImGui.DragFloat("Step size", ref ClientPathFindManager.StepSize, 1f, 1f, 64f);

        var start = new NumericsVector2(ClientPathFindManager.StartPos.X, ClientPathFindManager.StartPos.Y);
        // ImGui works on System.Numerics vectors, so the point is copied out and written back only
        // when the drag reports a change.
        if (ImGui.DragFloat2("Start", ref start))
        {
            ClientPathFindManager.StartPos = new Vector2(start.X, start.Y);
        }
        var end = new NumericsVector2(ClientPathFindManager.EndPos.X, ClientPathFindManager.EndPos.Y);
        if (ImGui.DragFloat2("End", ref end))
        {
            ClientPathFindManager.EndPos = new Vector2(end.X, end.Y);
        }

        if (ImGui.Button("Start at player"))
        {
            ClientPathFindManager.StartPos = Globals.Game.Player.Position2;
        }
        ImGui.SameLine();
        if (ImGui.Button("End at player"))
        {
            ClientPathFindManager.EndPos = Globals.Game.Player.Position2;
        }

        if (ImGui.Button("Find path"))
        {
            ReversePath.Clear();
            _found = ClientPathFindManager.FindPath(ClientPathFindManager.StartPos, ClientPathFindManager.EndPos, ReversePath);
            _searched = true;
        }

        // Nothing is shown before the first search, and the point count is shown whether a path
        // was found or not.
        if (_searched)
        {
            ImGui.Text(_found ? $"Path found: {ReversePath.Count} points" : $"No path; {ReversePath.Count} points toward the closest node");
        }
    }
}
