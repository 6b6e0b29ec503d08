/*
 * Names the vehicle entity and the entity that enters it.
 */
namespace ObteRa.MessageModels.Vehicles;

public class EnterVehicleMessage
{
    public Guid VehicleEntityId;
    public Guid EnterringEntityId;
}
