namespace ScheduleSystem
{
    public enum TaskType
    {
        /// <summary>
        /// Kinds of task a citizen's schedule can hold.
        /// </summary>
        Job,    // Work at job slot
        Food,   // Collect Food
        Shop,   // Go Shopping
        Wander, // Wander
        RandomExteriorBuilding,
        Any = RandomExteriorBuilding
    }
}
