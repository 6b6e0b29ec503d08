namespace Calratec.Data;

public enum SpringType
{
    EntityToEntity
}
