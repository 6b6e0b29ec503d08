/*
 * Two spawn locations: in the world or inside.
 */
namespace Shared.Models.Buildings;

public enum SpawnLocation
{
    World,
    Inside
}
