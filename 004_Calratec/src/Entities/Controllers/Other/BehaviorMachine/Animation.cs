namespace Calratec.Entities.Controllers.Other.BehaviorMachine;

/// <summary>
/// The animation messages a behaviour-machine enemy's server sends, numbered as the other clients
/// of this folder read them (an attack is 3) and as the magi's servers number a death (7).
/// </summary>
public enum Animation : byte
{
    Attack = 3,
    Death = 7,
}
