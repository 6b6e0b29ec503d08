namespace Calratec.Entities.PlayerState;

public enum BowAttackVariant
{
    Normal,
    FullyCharged,
    Cone
}
