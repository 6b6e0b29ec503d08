/*
 * Defines the form object behind each entity field: it edits a value, resets to a default,
 * converts to and from text, and reads and writes the value in binary.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;

namespace DorleZa.Shared.Forms;

public interface IEntityForm : INotifyPropertyChanged
{
    object GetValue();
    void SetValue(object value);
    void SetDefault();
    void Write(ExtendedBinaryWriter writer, object value);
    object Read(ExtendedBinaryReader reader);
    void SetValueFromString(string value);
    /// <summary>
    /// Formats with the invariant culture so the text does not depend on the machine's locale.
    /// </summary>
    string GetValueAsString() => Convert.ToString(GetValue(), CultureInfo.InvariantCulture);
    /// <summary>
    /// Resolves to the static object.Equals, which handles nulls and otherwise calls the first
    /// value's Equals override.
    /// </summary>
    bool ValueEquals(object value, object otherValue) => Equals(value, otherValue);
}
