namespace Shared.Models.Citizens;

/// <summary>
/// How a citizen looks: skin part and palette indices, and the display ids of the gear it wears.
/// </summary>
public class CitizenAppearance
{
    public byte Hair;
    public byte HairColor;
    public byte EyeColor;
    public byte BodyColor;
    public bool IsMale;
    public byte Tunic;
    public byte TunicColor;
    public byte ShoeColor;
    public List<string>? DisplayIds;
}
