/*
 * Caches per-field facts taken once from reflection, so handlers can choose how to treat each
 * field without querying its type again.
 */
using System.Reflection;
using DorleZa.Shared.Serialization.Attributes;

namespace DorleZa.Shared.Serialization;

public class FieldHandler
{
    public readonly FieldInfo Field;
    public readonly bool IsValueType;
    public readonly bool IsPureValueType;
    public readonly bool IsManaged;

    public FieldHandler(FieldInfo info)
    {
        Field = info;
        IsValueType = info.FieldType.IsValueType;
        // Only one level is checked: a struct whose own fields are all value types counts as pure,
        // but a struct with a string field does not.
        IsPureValueType = info.FieldType.IsPrimitive || (IsValueType && info.FieldType.GetFields(
            BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).All(f => f.FieldType.IsValueType));
        // Managed by default; it turns false for a field of exactly its declaring type, for one
        // marked [Unmanaged], and for any delegate.
        IsManaged = true;

        // recursive fields.
        if (info.FieldType == info.DeclaringType)
        {
            IsManaged = false;
        }

        // hard marked as not managed.
        if (info.GetCustomAttribute<UnmanagedAttribute>() != null)
        {
            IsManaged = false;
        }

        // is a delegate.
        if (typeof(Delegate).IsAssignableFrom(info.FieldType))
        {
            IsManaged = false;
        }
    }
}
