namespace Calratec.CandideUI;

/// <summary>
/// How a grid row or column takes its size: from its content (Auto), a share of the space left
/// (Part, Fill), or a fixed number of interface pixels (Pixels).
/// </summary>
public class Proportion
{
    public static Proportion Auto => new(ProportionType.Auto);
    public static Proportion Fill => new(ProportionType.Fill);
    public static Proportion GridDefault => new(ProportionType.Part);

    public ProportionType Type { get; set; }
    public float Value { get; set; }

    public Proportion(ProportionType type, float value = 1f)
    {
        Type = type;
        Value = value;
    }
}
