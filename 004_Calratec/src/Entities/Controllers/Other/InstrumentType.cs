namespace Calratec.Entities.Controllers.Other;

/// <summary>
/// The instrument an instrument entity plays, set by its "instrument" parameter.
/// </summary>
public enum InstrumentType
{
    Drum,
    Lyre,
}
