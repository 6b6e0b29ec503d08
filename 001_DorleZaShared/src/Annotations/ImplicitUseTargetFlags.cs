/*
 * Combinable bit flags. Default equals Itself (1), and WithMembers is 3.
 */
using System;

namespace DorleZa.Shared.Annotations
{
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
        WithInheritors = 4
    }
}
