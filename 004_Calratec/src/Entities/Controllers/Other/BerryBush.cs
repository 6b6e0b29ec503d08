namespace Calratec.Entities.Controllers.Other;

public static class BerryBush
{
    /// <summary>
    /// The berry a bush carries, set by its "berry" parameter. The value is the bush's sprite row;
    /// row 0 is the bare bush.
    /// </summary>
    public enum BerryType
    {
        Empty,
        Blackberry,
    }
}
