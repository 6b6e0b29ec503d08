namespace Calratec.Data;

public enum SpringType
{
    EntityToEntity,
    // The same value under the name that the aura's visuals use (VfxSpringType).
    TetheredToApplier = EntityToEntity
}
