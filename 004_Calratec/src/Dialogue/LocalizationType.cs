/*
 * Two localisation kinds; YarnInternal, being zero, is the default value.
 */
namespace Calratec.Dialogue;

public enum LocalizationType
{
    YarnInternal,
    Unity
}
