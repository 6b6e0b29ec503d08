/*
 * Combinable bit flags. Default sets Access, Assign and InstantiatedWithFixedConstructorSignature
 * (value 7), leaving 8 unset.
 */
using System;

namespace DorleZa.Shared.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
