namespace DorleZa.Shared.Annotations;

/// <summary>
/// Marks a symbol that is used without a direct reference (by reflection or by inheritors).
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags) : Attribute
{
    public ImplicitUseTargetFlags TargetFlags { get; } = targetFlags;
}
