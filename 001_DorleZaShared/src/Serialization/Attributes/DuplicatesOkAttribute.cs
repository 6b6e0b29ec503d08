/*
 * Marker attribute for classes only; it is not inherited and may appear once.
 */
using System;

namespace DorleZa.Shared.Serialization.Attributes;

[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public class DuplicatesOkAttribute : Attribute
{
}
