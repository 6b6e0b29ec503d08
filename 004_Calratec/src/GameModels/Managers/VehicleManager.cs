/*
 * Turns a driver's two movement inputs into a vehicle update according to the vehicle mode, and
 * sends an UpdateVehicleMessage through VehicleService. For the go-kart and boat the inputs are
 * scaled and written into the vehicle controller's parameters before sending, and the message
 * carries the scaled values. Catapult inputs are sent unchanged.
 */
using Calratec.Entities.Controllers.Other;
using Calratec.GameModels.Services;
using DorleZa.Shared.Helpers;
using ObteRa.MessageModels.Vehicles;
using Shared.Entity;
using Shared.Models.Vehicles;
using System;
using System.Globalization;

namespace Calratec.GameModels.Managers
{
    public static class VehicleManager
    {
        // Call it with the same parameters as send to the other players
        public static void EnterVehicle(int playerId, EntityWrapper vehicleEntity, VehicleMode vehicleMode)
        {
        }

        // Call it with the same parameters as send to the other players
        public static void UsePrimary(int playerId, EntityWrapper vehicleEntity, VehicleMode vehicleMode)
        {
        }

        /// <summary>
        /// Dispatches on vehicleMode. None does nothing; a vehicle whose controller does not match
        /// its mode logs a warning and sends nothing; any value outside the listed cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void UpdateMovement(float value1, float value2, EntityWrapper driver, EntityWrapper vehicleEntity, VehicleMode vehicleMode)
        {
            switch (vehicleMode)
            {
                case VehicleMode.None:
                    {
                        break;
                    }
                // Nothing special to do with catapult - just send it
                case VehicleMode.Catapult:
                    {
                        // The type check catches a mismatch between mode and controller; the raw
                        // inputs go out as Value1 and Value2, with no local parameter change.
                        if (vehicleEntity.Controller is CatapultController catapultController)
                        {
                            VehicleService.Send_UpdateVehicle(new UpdateVehicleMessage
                            {
                                DriverEntityId = driver.Id,
                                EntityId = vehicleEntity.Id,
                                VehicleMode = vehicleMode,
                                Value1 = value1,
                                Value2 = value2,
                            });
                        }
                        else
                        {
                            WarningHelper.Warning("Vehicle mode is Catapult but we did not get CatapultController");
                        }
                        break;
                    }

                case VehicleMode.GoKart:
                    {
                        if (vehicleEntity.Controller is GoKartController goKartController)
                        {
                            // Speed is the first input negated and halved, and the turn rate is
                            // the second input tripled: inputs (1, -0.5) give speed -0.5 and turn
                            // -1.5.
                            var speedPercentageVelocity = value1 * -1*0.5f;
                            var angleRotationVelocity = (value2 * 3);

                            // The parameters are stored as strings, so the values are formatted
                            // with the invariant culture to keep a '.' decimal separator, giving
                            // "-0.5" rather than "-0,5" on comma locales.
                            goKartController.Parameters.Set("speed_percentage_velocity", speedPercentageVelocity.ToString(CultureInfo.InvariantCulture));
                            goKartController.Parameters.Set("angle_rotation_velocity", angleRotationVelocity.ToString(CultureInfo.InvariantCulture));
                            
                            
                            // Value1 and Value2 carry the scaled speed and turn rate just applied
                            // locally, not the raw inputs.
                            VehicleService.Send_UpdateVehicle(new UpdateVehicleMessage
                            {
                                DriverEntityId = driver.Id,
                                EntityId = vehicleEntity.Id,
                                VehicleMode = vehicleMode,                                
                                Value1 = speedPercentageVelocity,
                                Value2 = angleRotationVelocity
                            });

                        }
                        else
                        {
                            WarningHelper.Warning("Vehicle mode is GoKart but we did not get GoKartController");
                        }
                        break;
                    }
                
                case VehicleMode.Boat:
                    {
                        if (vehicleEntity.Controller is BoatController boatController)
                        {
                            // Same scaling as the GoKart case: an input of 0.8 gives speed -0.4,
                            // and an input of 0.2 gives turn 0.6.
                            var speedPercentageVelocity = value1 * -1*0.5f;
                            var angleRotationVelocity = (value2 * 3);

                            boatController.Parameters.Set("speed_percentage_velocity", speedPercentageVelocity.ToString(CultureInfo.InvariantCulture));
                            boatController.Parameters.Set("angle_rotation_velocity", angleRotationVelocity.ToString(CultureInfo.InvariantCulture));
                            
                            VehicleService.Send_UpdateVehicle(new UpdateVehicleMessage
                            {
                                DriverEntityId = driver.Id,
                                EntityId = vehicleEntity.Id,
                                VehicleMode = vehicleMode,  
                                Value1 = speedPercentageVelocity,
                                Value2 = angleRotationVelocity
                            });

                        }

                        else
                        {
                            WarningHelper.Warning("Vehicle mode is Boat but we did not get BoatController");
                        }

                        break;

                    }

                default:
                    // Reached by any enum value not handled above, including integers cast to
                    // VehicleMode that match no member.
                    throw new ArgumentOutOfRangeException(nameof(vehicleMode), vehicleMode, null);
            }
        }
    }
}
