/*
 * Key names for vehicle parameters: the driver Guid and the action.
 */
namespace DorleZa.Shared
{
    public static class VehicleConstants
    {
        public const string VehicleDriverGuidParameterName = "vehicle_driver";

        public const string VehicleActionParameterName = "vehicle_action";
    }
}
