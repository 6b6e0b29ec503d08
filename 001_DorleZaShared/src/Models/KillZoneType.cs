/*
 * Kill zone kinds: Generic (0), Water, Pit and Fire.
 */
namespace DorleZa.Shared.Models
{
    public enum KillZoneType
    {
        Generic,
        Water,
        Pit,
        Fire
    }
}
