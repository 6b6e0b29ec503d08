/*
 * Holds three gameplay toggles; only throw aim assist starts on.
 */
namespace Calratec.UserSettings;

public class GameplaySettings
{
    public bool ThrowAimAssist = true;

    public bool DashTowardsMouse;
    public bool HighlightItems;
}
