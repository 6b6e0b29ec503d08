/*
 * Routes player movement input to a vehicle while one is active. Activate configures the shared
 * singleton, makes it the current controller and blocks player keybinds. Each Update passes the
 * movement delta and frame seconds to the stored callback, and Deactivate lifts the block.
 */
using System;
using Calratec.DebugTools;
using Calratec.Input;
using Calratec.World;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Calratec.Input
{
    public class VehiclePlayerInputController : IInputController
    {
	    private Shared.Models.Vehicles.VehicleMode _vehicleMode;

        /// <summary>
        /// No-op default, so Update before Activate does nothing.
        /// </summary>
        private Action<Vector2, float> _onUpdate = (_, _) => {   };
        private static readonly VehiclePlayerInputController Instance = new();

        public static void Activate(Shared.Models.Vehicles.VehicleMode vehicleMode, Action<Vector2, float> onUpdate)
        {
            Instance._vehicleMode = vehicleMode;
            Instance._onUpdate = onUpdate;
            PlayerInputControllerManager.CurrentController = Instance;
            // The blocker is keyed by the class name, and Deactivate removes that same key.
            PlayerControllerKeyBinds.InputBlockers.Add(nameof(VehiclePlayerInputController));

            if (!Globals.GameProperties.OverrideCamera)
                Globals.Game.Camera.FollowTarget(null);
        }

        public void Deactivate()
        {
	        PlayerControllerKeyBinds.InputBlockers.Remove(nameof(VehiclePlayerInputController));
        }

        public void Update(GameTime gameTime)
        {
	        var movementDelta = RtsPlayerInputController.GetMovementDelta();
			_onUpdate.Invoke(movementDelta, (float)gameTime.ElapsedGameTime.TotalSeconds);
        }
    }
}
