namespace DorleZa.Shared.Attributes;

/// <summary>
/// Declares a parameter that a controller reads through its Parameters, with its type and the
/// value it takes when the entity does not set it. Without a type, the default value's type is
/// used.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class ControllerParameterAttribute : Attribute
{
    public string Name { get; }
    public Type? Type { get; }
    public object? DefaultValue { get; set; }

    public ControllerParameterAttribute(string name, params object[] defaultValue)
        : this(null, name, defaultValue)
    {
    }

    public ControllerParameterAttribute(Type? type, string name, params object[] defaultValue)
    {
        Name = name;
        DefaultValue = defaultValue.Length > 0 ? defaultValue[0] : null;
        Type = type ?? DefaultValue?.GetType();
    }
}
