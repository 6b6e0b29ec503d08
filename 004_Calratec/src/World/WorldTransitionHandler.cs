using Calratec.Graphics.Effects;
using Calratec.Sound;
using Calratec.UI;
using Calratec.World.AutoTile;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Shared.Models;
using System.Data.Common;
using System.Linq;
using System.Reflection.Metadata;
using System.Runtime.Intrinsics;
using static System.Net.Mime.MediaTypeNames;

namespace Calratec.World
{
/// <summary>
/// A class that handles an animation that shows when transition between the top down world and the iso world.
/// </summary>
public static class WorldTransitionHandler
{
    public static readonly HoleTransitionEffect TransitionEffect = 
        new HoleTransitionEffect();

    public static bool Transitioning;
    public static float TransitioningTime;

    public static WorldHandler.WorldMode StartWorldMode;
    public static WorldHandler.WorldMode EndWorldMode;


    /// <summary>
    /// A method to start up an animation to transition between the two worldModes, from the top-down to isometric view, or other way around.
    /// </summary>
    public static void StartTransition(WorldHandler.WorldMode startMode,  WorldHandler.WorldMode endMode)
    {
        StartWorldMode = startMode;
        EndWorldMode = endMode;
        // The mode switches at once; the animation only covers the change visually.
        WorldHandler.Mode = endMode;
        Transitioning = true;
        TransitioningTime = 0;

        // Start effect
        Globals.Game.PostProcess.Clear();
        Globals.Game.PostProcess.AddEffect(TransitionEffect);

        TransitionEffect.Start();

        SoundPlayer.PlayEventOneShot("event:/player/interact/map_transition", 1f, 1f);
    }

    /// <summary>
    /// The transition ends once the world reports loaded, not after a set time; TransitioningTime
    /// only counts up.
    /// </summary>
    public static void Update(float dt)
    {
        if (!Transitioning)
            return;

        TransitioningTime += dt;

        if (WorldHandler.IsWorldLoaded())
        {
            Transitioning = false;
            // Tells the effect the world is ready so it can finish its animation.
            TransitionEffect.Loaded = true;
        }
    }

    public static void Draw(GraphicsDevice graphics, SpriteBatch batch)
    {
        if (!Transitioning) return;
    }
}
}
