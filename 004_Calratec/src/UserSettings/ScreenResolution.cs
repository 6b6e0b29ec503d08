/*
 * Wraps one Point as a screen resolution.
 */
using Microsoft.Xna.Framework;

namespace Calratec.UserSettings;

public struct ScreenResolution
{
    public Point Resolution;
}
