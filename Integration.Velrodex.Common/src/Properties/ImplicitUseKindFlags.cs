/*
 * Bit flags combinable with |; Default is Access, Assign and
 * InstantiatedWithFixedConstructorSignature, value 1|2|4 = 7.
 */
using System;

namespace Integration.Velrodex.Common.Properties
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }
}
