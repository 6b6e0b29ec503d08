/*
 * Response type with no fields; it carries nothing beyond its type.
 */
namespace ObteRa.MessageModels.Buildings;

public class TryUpgradeBuildingResponse
{
}
