/*
 * Declares the IsRed parameter key as a constant string for use by other code.
 */
namespace ObteRa.Entities.ControllerSets.SatyrBoss;

public static class ServerPyzifaxController
{
    public static class ParameterKeys
    {
        public const string IsRed = "is_red";
    }
}
