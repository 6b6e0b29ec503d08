/*
 * Keeps track of who drives which vehicle on the server, and steers or triggers actions on a
 * vehicle on its driver's behalf. Driver state lives in ServerRunState.VehicleStates, keyed by the
 * vehicle entity's id. Entering and leaving keep three copies of the driver in step: the state
 * record, the entity's DriverId and the controller's "vehicle_driver" parameter, which is
 * broadcast to all. Steering input and actions are accepted only from the driver in the record, so
 * TryEnterVehicle must succeed before UpdateVehicle or UseVehicleAction has any effect. The
 * availability checks need the entity to have the Physics component before they look at driver
 * state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DorleZa.Shared.Helpers;
using ObteRa.Entities;
using ObteRa.Entities.ControllerSets.Catapult;
using ObteRa.Helpers;
using ObteRa.MessageModels.Entities;
using ObteRa.Models;
using ObteRa.ServerServices;
using ObteRa.SyncStrategies;
using Shared.Entity.Base;
using Shared.Entity.Components;
using Shared.Models.Vehicles;

namespace ObteRa.ServerManagers;

public static class VehicleServerManager
{
    /// <summary>
    /// Applies one steering input from the driver. The two floats mean different things per mode:
    /// an aim position for Siege, and speed and turn rate for Tricycle and Boat.
    /// </summary>
    public static void UpdateVehicle(
        Guid vehicleId,
        Guid driverId,
        float value1,
        float value2,
        VehicleMode mode)
    {
        // A vehicle that has never been entered has no state record, so its input is dropped
        // without a warning.
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleId, out VehicleStateModel m))
        {
            return;
        }

        if (m.DriverEntityId == null)
        {
            ServerWarningHelper.Warning("Vehicle '" + vehicleId + "' does not have a driver ID set");
            return;
        }

        // Input from anyone other than the recorded driver is rejected and logged, so clients
        // cannot steer a vehicle that someone else is driving.
        if (m.DriverEntityId != driverId)
        {
            ServerWarningHelper.Warning("Vehicle '" + vehicleId + "' is not driven by '" + driverId + "'");
            return;
        }

        if (!ServerGameState.TryGetServerEntity(vehicleId, out ServerEntityModel entity))
        {
            return;
        }

        switch (mode)
        {
            case VehicleMode.Siege:
            {
                // Siege input is dropped without a warning unless the entity's controller is a
                // ServerCatapultController.
                if (entity.EntityWrapper?.Controller is not ServerCatapultController catapultSiegeController)
                {
                    return;
                }

                catapultSiegeController.SetAimPosition(value1, value2);
                break;
            }
            case VehicleMode.Tricycle:
            {
                // Tricycle and Boat send the same two parameters. The values are written with the
                // invariant culture so that 0.5 becomes "0.5" and never "0,5". The current player
                // is skipped when these are synced.
                EntityServerManager.UpdateEntityParameters(
                    entity,
                    new Dictionary<string, string>
                    {
                        {
                            "speed_percentage_velocity",
                            value1.ToString(CultureInfo.InvariantCulture)
                        },
                        {
                            "angle_rotation_velocity",
                            value2.ToString(CultureInfo.InvariantCulture)
                        }
                    },
                    SyncStrategy.SkipPlayer(ServerGlobals.CurrentPlayer.Id));
                break;
            }
            case VehicleMode.Boat:
            {
                EntityServerManager.UpdateEntityParameters(
                    entity,
                    new Dictionary<string, string>
                    {
                        {
                            "speed_percentage_velocity",
                            value1.ToString(CultureInfo.InvariantCulture)
                        },
                        {
                            "angle_rotation_velocity",
                            value2.ToString(CultureInfo.InvariantCulture)
                        }
                    },
                    SyncStrategy.SkipPlayer(ServerGlobals.CurrentPlayer.Id));
                break;
            }
            // None means no steering mode is active, so the input is ignored without an error. Any
            // other mode value throws.
            case VehicleMode.None:
            {
                return;
            }
            default:
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Makes an entity the driver of a vehicle. It returns false if the vehicle entity or its
    /// controller is missing, or if the vehicle already has a live driver.
    /// </summary>
    public static bool TryEnterVehicle(
        Guid vehicleEntityId,
        Guid enteringEntityId)
    {
        if (!ServerGameState.TryGetServerEntity(vehicleEntityId, out ServerEntityModel vehicleEntity))
        {
            return false;
        }

        AbstractController? vehicleController = vehicleEntity.EntityWrapper?.Controller;
        if (vehicleController == null)
        {
            return false;
        }

        // On the first entry a state record is created with the entering entity as driver and mode
        // None, so the later lines write the same id again.
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleEntityId, out VehicleStateModel vehicleState))
        {
            vehicleState = new VehicleStateModel
            {
                VehicleId = vehicleEntityId,
                DriverEntityId = enteringEntityId,
                Mode = VehicleMode.None
            };

            ServerRunState.VehicleStates[vehicleEntityId] = vehicleState;
        }
        else if (vehicleState.DriverEntityId != null && ServerGameState.TryGetServerEntity(vehicleState.DriverEntityId.Value, out _)) // The vehicle driver must be null or non-existent for driver to enter
        {
            // The vehicle counts as taken only if its recorded driver id still resolves to an
            // entity on the server. A driver whose entity is gone is replaced without a warning.
            ServerWarningHelper.Warning("Entity '" + enteringEntityId + "' failed to enter vehicle '" +
                                        vehicleEntityId + "', it is already driven by '" + vehicleState.DriverEntityId + "'");
            return false;
        }

        // All three copies of the driver are set before the broadcast, so the message agrees with
        // the server's state.
        vehicleEntity.DriverId = enteringEntityId;
        vehicleState.DriverEntityId = enteringEntityId;
        vehicleController.Parameters.Set("vehicle_driver", enteringEntityId);

        // Sent to all, with the vehicle's position and world, so that every client sees who now
        // drives it.
        EntityServerService.Send_UpdateEntityParameter(
            new UpdateEntityParameterMessage
            {
                EntityId = vehicleEntityId,
                State = vehicleController.State,
                Key = "vehicle_driver",
                Value = enteringEntityId.ToString()
            },
            vehicleEntity.Position.ToVector2(),
            vehicleEntity.WorldId,
            SyncStrategy.SendToAll
        );
        return true;
    }

    /// <summary>
    /// Undoes TryEnterVehicle for the recorded driver. Anyone else gets false and a warning.
    /// </summary>
    public static bool TryLeaveVehicle(
        Guid vehicleId,
        Guid leavingEntityId)
    {
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleId, out VehicleStateModel vehicle))
        {
            return false;
        }

        if (vehicle.DriverEntityId != leavingEntityId) // The leaving entity must be the driver
        {
            ServerWarningHelper.Warning("Entity '" + leavingEntityId + "' trying to leave vehicle '" +
                                        vehicleId + "' is not the driver '" + vehicle.DriverEntityId + "'");
            return false;
        }

        if (!ServerGameState.TryGetServerEntity(vehicle.VehicleId, out ServerEntityModel entity))
        {
            return false;
        }

        AbstractController? controller = entity.EntityWrapper?.Controller;
        if (controller == null)
        {
            return false;
        }

        entity.DriverId = null;
        vehicle.DriverEntityId = null;
        // An empty string stands for "no driver" both in the controller parameter and in the
        // broadcast value.
        controller.Parameters.Set("vehicle_driver", string.Empty);
        // The current action is cleared along with the driver, so the next driver can start any
        // action, including the one that was running.
        vehicle.Action = null;

        EntityServerService.Send_UpdateEntityParameter(
            new UpdateEntityParameterMessage
            {
                EntityId = vehicleId,
                State = controller.State,
                Key = "vehicle_driver",
                Value = string.Empty
            },
            entity.Position.ToVector2(),
            entity.WorldId,
            SyncStrategy.SendToAll
        );
        return true;
    }
    
    /// <summary>
    /// Starts a numbered vehicle action for the driver. Nothing is returned, and each failed check
    /// simply stops.
    /// </summary>
    public static void UseVehicleAction(Guid vehicleId, Guid entityTryingToUseAction, int action, object? args)
    {
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleId, out VehicleStateModel vehicle)) // The vehicle must be driven to use its action
        {
            return;
        }

        if (vehicle.DriverEntityId != entityTryingToUseAction) // The entity using the action must be the driver
        {
            ServerWarningHelper.Warning("Entity '" + entityTryingToUseAction + "' trying to use vehicle '" +
                                        vehicleId + "' is not the driver '" + vehicle.DriverEntityId + "'");
            return;
        }

        // Asking again for the action that is already set is ignored with a warning. For example,
        // with Action 2 set, another request for 2 is dropped, while a request for 3 goes through.
        if (vehicle.Action == action) // The vehicle must not already be performing this action
        {
            ServerWarningHelper.Warning("Already got action '" + action + "' set for vehicle '" +
                                        vehicleId + "'");
            return;
        }

        if (!ServerGameState.TryGetServerEntity(vehicle.VehicleId, out ServerEntityModel entity))
        {
            return;
        }

        AbstractController? controller = entity.EntityWrapper?.Controller;
        if (controller == null)
        {
            return;
        }

        // The action is recorded before the controller runs it.
        vehicle.Action = action;
        controller.PerformVehicleAction(action, args);
    }
    
    /// <summary>
    /// True when the entity has Physics and either has no state record or has no driver recorded.
    /// Unlike TryEnterVehicle, this does not check whether the recorded driver still exists.
    /// </summary>
    public static bool IsVehicleAvailable(Shared.Entity.EntityWrapper vehicleEntity)
    {
        if (vehicleEntity == null)
        {
            return false;
        }

        if (!vehicleEntity.Mask.HasFlags(Shared.Entity.Components.Component.Physics))
        {
            return false;
        }
        
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleEntity.Id, out VehicleStateModel vehicleState))
        {
            return true;
        }

        return vehicleState.DriverEntityId == null;        
    }
    
    /// <summary>
    /// True only if a state record exists and names this driver. A vehicle that has never been
    /// entered gives false.
    /// </summary>
    public static bool IsEntityDrivingVehicle(Shared.Entity.EntityWrapper vehicleEntity, Guid driverId)
    {
        if (vehicleEntity == null)
        {
            return false;
        }

        if (!vehicleEntity.Mask.HasFlags(Shared.Entity.Components.Component.Physics))
        {
            return false;
        }
        
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleEntity.Id, out VehicleStateModel vehicleState))
        {
            return false;
        }

        return vehicleState.DriverEntityId == driverId;
    }
    
    /// <summary>
    /// Combines the two checks above: true for a vehicle with Physics that is either free or
    /// already driven by this entity.
    /// </summary>
    public static bool IsEntityDrivingVehicleOrVehicleAvailable(Shared.Entity.EntityWrapper vehicleEntity, Guid driverId)
    {
        if (vehicleEntity == null)
        {
            return false;
        }

        if (!vehicleEntity.Mask.HasFlags(Shared.Entity.Components.Component.Physics))
        {
            return false;
        }
        
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleEntity.Id, out VehicleStateModel vehicleState))
        {
            return true;
        }

        return vehicleState.DriverEntityId == driverId || vehicleState.DriverEntityId == null;
    }
    
    /// <summary>
    /// Sets or clears (null) the current action without running it or checking the driver. It does
    /// nothing for a vehicle with no state record.
    /// </summary>
    public static void VehicleSetOwnAction(Guid vehicleId, int? action)
    {
        if (!ServerRunState.VehicleStates.TryGetValue(vehicleId, out VehicleStateModel vehicleState))
        {
            return;
        }

        vehicleState.Action = action;
    }

}
