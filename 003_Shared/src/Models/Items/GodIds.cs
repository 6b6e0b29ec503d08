/*
 * Lower-case god id strings that match the god segment of most RewardIds values; All holds
 * "*all*", which names no single god.
 */
namespace Shared.Models.Items;

public static class GodIds
{
    public const string Minerva = "minerva";
    public const string Ceres = "ceres";
    public const string Diana = "diana";
    public const string Mars = "mars";
    public const string Mercury = "mercury";
    public const string Venus = "venus";
    public const string Vulcan = "vulcan";
    public const string All = "*all*";
}
