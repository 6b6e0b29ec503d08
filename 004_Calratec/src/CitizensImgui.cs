/*
 * Builds a debug ImGui panel for the citizen simulation with a schedule debug toggle and buttons
 * that reset every citizen or force a task on every citizen. It can also draw building path nodes.
 * Each button action is wrapped in a closure and handed to DebugTool.DoBetweenServerUpdates,
 * instead of looping over citizens inside the UI call. Path nodes are drawn anew on every
 * CreateImGui call while their checkbox stays ticked.
 */
using Calratec.DebugTools;
using Calratec.GameModels;
using ObteRa;
using ObteRa.Citizens.Base;
using ObteRa.Entities;
using ImGuiNET;
using Shared.Helpers;
using static ObteRa.Entities.ScheduleSystem;
using ScheduleSystem;

public class CitizensImgui
{
    /// <summary>
    /// Static toggles. BuildingPathNodes is bound to a checkbox and read in CreateImGui.
    /// </summary>
    public static bool CitizenStateHistory;
    public static bool BuildingPathNodes;
    public static bool ServerBehaviorMachineImgui;

    public static void CreateImGui()
    {
        // Bound by ref, so ticking the box writes Schedule.Debug directly.
        ImGui.Checkbox("Debug Schedules", ref Schedule.Debug);

        ImGui.Spacing();
        
        if (ImGui.Button("Reset"))
        {
            // The loop runs when the deferred action runs, over whichever citizen controllers
            // exist at that moment.
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    citizen.Schedule.ResetCitizen();
                }
            });
        }
        
        ImGui.Spacing();
        
        ImGui.Text("Tasks");
        ImGui.Separator();
        ImGui.Spacing();
        
        // Each task button forces the same TaskType onto every citizen's schedule.
        if (ImGui.Button("Job"))
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    citizen.Schedule.ExecuteForcedDebugTask(TaskType.Job);
                }
            });
        }
        
        if (ImGui.Button("Food"))
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    citizen.Schedule.ExecuteForcedDebugTask(TaskType.Food );
                }
            });
        }
        
        if (ImGui.Button("Shop"))
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    citizen.Schedule.ExecuteForcedDebugTask(TaskType.Shop );
                }
            });
        }
        
        if (ImGui.Button("Wander"))
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    citizen.Schedule.ExecuteForcedDebugTask(TaskType.Wander);
                }
            });
        }
        
        if (ImGui.Button("Random Exterior Building"))
        {
            DebugTool.DoBetweenServerUpdates(() =>
            {
                foreach (var citizen in ServerRunState.CitizenSimulationControllers.Values)
                {
                    // The button labelled Random Exterior Building sends TaskType.Any.
                    citizen.Schedule.ExecuteForcedDebugTask(TaskType.Any);
                }
            });
        }
        
        ImGui.Spacing();

        ImGui.Text("Other");
        ImGui.Separator();
        ImGui.Spacing();
        
        ImGui.Checkbox("Draw Path Nodes", ref BuildingPathNodes);
        // With no current world the lookup falls back to OutsideWorldId. If no system is
        // registered for that id, nothing is drawn.
        if (BuildingPathNodes)
        {
            // render last world if exploring
            if (ServerEntitySystemManager.WorldIdToSystemMap.TryGetValue(GameState.CurrentWorld?.Id ?? GameState.OutsideWorldId,out var value))
            {
                DrawBuildingPathNodes(value.System);
            }
        }
    }

    public static void DrawBuildingPathNodes(Shared.Entity.EntitySystem system)
    {
        // In the outside world every building's exterior nodes are drawn. In any other world only
        // buildings whose InteriorWorldId equals the system's id draw interior nodes. Buildings
        // lacking the needed handler are skipped.
        if (system.WorldId == ServerRunState.OutsideWorld.Id)
        {
            foreach (var (_, building) in ServerGameState.Buildings)
            {
                if (building.TryGetExteriorPathNodeHandler(out var pathNodeExt))
                {
                    pathNodeExt.DebugDrawNodes(true, building.InstanceModel);
                }
            }
        }
        else
        {
            foreach (var (_, building) in ServerGameState.Buildings)
            {
                if (system.WorldId==building.InstanceModel.InteriorWorldId)
                {
                    if (building.TryGetInteriorPathNodeHandler(out var pathNodeInt))
                    {
                        pathNodeInt.DebugDrawNodes(false, building.InstanceModel);
                    }
                }
            }
        }
    }
    
    public static void CreateListenersImgui()
    {
        
        // ToArray copies the entries first, so the loop does not enumerate the live collection.
        // Only each entry's citizen id is printed.
        foreach (var (citizenId, players) in ServerRunState.CitizensPlayerListeners.ToArray())
        {
            ImGui.Text($"{citizenId}");
        }
    }
}
