using System;

namespace DorleZa.Shared.Serialization.Attributes;

/// <summary>
/// This class should not be serialized.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class DoNotSerialize : Attribute
{
}
