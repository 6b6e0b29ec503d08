namespace Calratec.Entities.PlayerState;

public enum SledgehammerAttackVariant
{
    Normal,
    FullyCharged
}
