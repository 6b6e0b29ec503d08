using ScheduleSystem;

namespace ObteRa.Entities;

/// <summary>
/// The citizens' schedules: what each citizen of the simulation does next.
/// </summary>
public static class ScheduleSystem
{
    /// <summary>
    /// A citizen's schedule: the task it is on, and a task forced on it next (for debugging).
    /// </summary>
    public class Schedule
    {
        /// <summary>
        /// Whether the schedules tell what they do (the citizens' debug window sets it).
        /// </summary>
        public static bool Debug;

        public TaskType? CurrentTask;
        public TaskType? ForcedTask;

        /// <summary>
        /// The citizen drops what it does and starts its day over.
        /// </summary>
        public void ResetCitizen()
        {
            CurrentTask = null;
            ForcedTask = null;
        }

        /// <summary>
        /// The citizen drops what it does; the task is the next it does.
        /// </summary>
        public void ExecuteForcedDebugTask(TaskType task)
        {
            CurrentTask = null;
            ForcedTask = task;
        }
    }
}
