/*
 * Immutable spacing value for the left, top, right and bottom sides. Every constructor ends in the
 * four-int one: one value fills all four sides, and two values give horizontal then vertical. The
 * float overloads cast to int first, which truncates toward zero, so 2.9 becomes 2 and -1.5
 * becomes -1.
 */
namespace Calratec.CandideUI;

/// <summary>
/// Space around the four sides of an element, in whole interface pixels (fractions given are
/// dropped).
/// </summary>
public readonly record struct CandideThickness
{
    public static readonly CandideThickness Zero = new(0);

    public int Left { get; init; }
    public int Top { get; init; }
    public int Right { get; init; }
    public int Bottom { get; init; }

    public CandideThickness(int all) : this(all, all, all, all)
    {
    }

    /// <summary>
    /// Horizontal fills Left and Right, and vertical fills Top and Bottom, so new
    /// CandideThickness(0, 4) gives 0, 4, 0, 4.
    /// </summary>
    public CandideThickness(int horizontal, int vertical) : this(horizontal, vertical, horizontal, vertical)
    {
    }

    public CandideThickness(float all) : this((int)all)
    {
    }

    public CandideThickness(float horizontal, float vertical) : this((int)horizontal, (int)vertical)
    {
    }

    public CandideThickness(float left, float top, float right, float bottom) : this((int)left, (int)top, (int)right, (int)bottom)
    {
    }

    /// <summary>
    /// The zero defaults let a caller set only some sides by name, for example new
    /// CandideThickness(top: 3).
    /// </summary>
    public CandideThickness(int left = 0, int top = 0, int right = 0, int bottom = 0)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
}
