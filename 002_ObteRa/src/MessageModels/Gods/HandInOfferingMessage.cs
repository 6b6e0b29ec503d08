/*
 * Carries the required id of an altar building.
 */
namespace ObteRa.MessageModels.Gods;

public class HandInOfferingMessage
{
	public required Guid AltarBuildingId;
}
