using System;
using System.ComponentModel;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Storage;

namespace Shared.Entity.Loading;

public class ControllerSelectFormReader : IEntityForm
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private readonly ControllerFormValue _default = new("<none>", new Parameters(16));
    private ControllerFormValue? _lastValue;

    public ControllerSelectFormReader()
    {
        _lastValue = _default;
    }

    public object? GetValue() => _lastValue;
    
    public void SetDefault()
    {
    }

    public void SetValue(object? value)
    {
        // Anything that is not a ControllerFormValue is stored as null.
        _lastValue = value as ControllerFormValue;
    }

    public void Write(ExtendedBinaryWriter writer, object? value)
    {
        throw new Exception("No, this is way out of scope");
    }

    public object? Read(ExtendedBinaryReader reader)
    {
        // An empty name means no selection: null is returned and no parameters are read, so the
        // stream holds parameters only after a non-empty name.
        var selected = reader.ReadString();
        if (selected.Length == 0) return null;
        return new ControllerFormValue(selected, reader.ReadParameters());
    }

    public void SetValueFromString(string value)
    {
        throw new Exception("No, this is way out of scope");
    }
    
    public bool ValueEquals(object? value, object? otherValue)
    {
        // Two values are equal when both are ControllerFormValue with the same name and every key
        // present in both parameter sets has equal values. A key found in only one set is not
        // compared, so {a:1} and {a:1,b:2} count as equal.
        if (value is not ControllerFormValue controllerForm) return false;
        if (otherValue is not ControllerFormValue otherControllerForm) return false;
        if (controllerForm.Name != otherControllerForm.Name) return false;
        foreach (var (key, parameterValue) in controllerForm.Parameters.Dictionary)
        {
            if (otherControllerForm.Parameters.Dictionary.TryGetValue(key, out var otherParameterValue))
            {
                if (parameterValue != otherParameterValue)
                    return false;
            }
        }

        return true;
    }
}
