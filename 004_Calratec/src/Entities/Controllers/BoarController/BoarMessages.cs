namespace ObteRa.Entities.Controllers.Enemies;

/// <summary>
/// What a boar's server tells its clients through a controller message.
/// </summary>
public class BoarMessage
{
    public BoarMessageType Type;
}

/// <summary>
/// A boar's charge starting (its dust shows) or ending.
/// </summary>
public enum BoarMessageType
{
    StartCharge,
    EndCharge,
}

/// <summary>
/// The effects a boar's server sends: the boar stunned.
/// </summary>
public enum BoarVfx : byte
{
    Stun,
}

/// <summary>
/// The animations a boar's server has its head play: the charge and the attack.
/// </summary>
public enum BoarMessageAnim : byte
{
    Charge,
    Attack,
}
