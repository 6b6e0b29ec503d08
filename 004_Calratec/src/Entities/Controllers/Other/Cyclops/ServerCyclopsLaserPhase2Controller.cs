/*
 * Declares two integer state values, Inactive 0 and Active 1, for use by other code.
 */
namespace ObteRa.Entities.ControllerSets.Cyclops;

public static class ServerCyclopsLaserPhase2Controller
{
    public static class States
    {
        public const int Inactive = 0;
        public const int Active = 1;
    }
}
