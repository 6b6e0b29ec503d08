using Calratec.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Calratec.DebugTools;

/// <summary>
/// Switches for recording the game's cinematic scenes: the building fires that the cinema tool
/// turns on, and the owl shadow's flight, which O starts and stops while recording. It draws
/// nothing over the world of its own.
/// </summary>
public static class SamuelsCinematicHelper
{
    public static bool TurnOnBuildingFires;
    public static bool StartOwlMovement;

    public static void Initialize()
    {
        TurnOnBuildingFires = false;
        StartOwlMovement = false;
    }

    public static void Update(GameTime gameTime)
    {
        if (Globals.RecordingMode && InputManager.Pressed(Keys.O))
        {
            StartOwlMovement = !StartOwlMovement;
        }
    }

    public static void Draw(SpriteBatch batch)
    {
    }
}
