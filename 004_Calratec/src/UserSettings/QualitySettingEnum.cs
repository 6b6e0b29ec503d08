/*
 * Quality levels with Disabled at minus one, so Low is zero and the default.
 */
namespace Calratec.UserSettings;

public enum QualitySettingEnum
{
    Disabled = -1,
    Low,
    Medium,
    High
}
