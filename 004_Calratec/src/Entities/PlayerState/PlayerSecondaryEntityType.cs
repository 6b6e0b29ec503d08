/*
 * Three kinds: a carried entity, a chair, or Unknown; CarriedEntity is the default.
 */
namespace Calratec.Entities.PlayerState;

public enum PlayerSecondaryEntityType
{
    CarriedEntity,
    Chair,
    Unknown
}
