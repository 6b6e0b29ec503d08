namespace Calratec.Entities.Controllers.Legacy;

/// <summary>
/// What the server tells a laser: switch on or off, set the length of its beams (Float), point
/// them (Float, a direction), or follow its entity's facing or not (Bool).
/// </summary>
public class LaserMessage
{
    public LaserMessageType Type;
    public float Float;
    public bool Bool;
}

public enum LaserMessageType : byte
{
    TurnOn,
    TurnOff,
    SetLengthInt,
    SetLengthDirectionFloat,
    SetAlignWithEntity,
}
