/*
 * Flags naming which network libraries are in use, with preset values that, as a record struct,
 * compare by their field values.
 */
namespace ObteRa.Server;
public record struct NetworkLib
{
    public bool UsingLiteNetLib;
    public bool UsingRiptide;
    public bool UsingSteam;

    public static readonly NetworkLib LiteNetLib = new() { UsingLiteNetLib = true };
    public static readonly NetworkLib Riptide = new() { UsingRiptide = true };
    public static readonly NetworkLib RiptideSteam = new() { UsingRiptide = true, UsingSteam = true };
}
