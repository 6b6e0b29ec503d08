/*
 * Boss id strings, each made of "boss:" and a lower-case name; Cyclops and CyclopsEye are separate
 * ids.
 */
namespace Shared.Data;

public static class BossIds
{
    public const string MinervasOwl = "boss:minervas_owl";
    public const string Medusa = "boss:medusa";
    public const string CyclopsEye = "boss:cyclops_eye";
    public const string Cyclops = "boss:cyclops";
    public const string DiInferi = "boss:di_inferi";
    public const string Vulcan = "boss:vulcan";
    /// <summary>
    /// The value leaves out "volcanic": the id is "boss:phoenix".
    /// </summary>
    public const string VolcanicPhoenix = "boss:phoenix";
    public const string SatyrBoss = "boss:satyrboss";
    public const string Talos = "boss:talos";
}
