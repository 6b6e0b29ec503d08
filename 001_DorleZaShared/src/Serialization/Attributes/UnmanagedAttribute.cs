/*
 * Marker attribute for properties and fields; it carries no data.
 */
using System;

namespace DorleZa.Shared.Serialization.Attributes;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class UnmanagedAttribute : Attribute
{
}
