/*
 * Holds one int, one float and a static flag for a world flag.
 */
using Shared.Text;

namespace Shared.Models;

public struct WorldFlag
{
    public int IntValue1;
    public float FloatValue1;
    public bool IsStatic;
}
