/*
 * Tracks whether the player is using a gamepad or keyboard and mouse. Update flips the mode when
 * the other device sends input, and the setter copies each real change into the UI system's
 * controller flag and the input manager's mouse flag.
 */
using Calratec.CandideUI;
using Calratec.Input;

namespace Calratec.Accessibility
{
	public static class ControllerInputManager
	{
		private static bool _isUsingController;

		public static bool IsUsingController
		{
			get => _isUsingController;
			set
			{
				// Writing the same value returns early, so the UI and mouse flags are only touched
				// on an actual switch.
				if (_isUsingController == value)
					return;

				_isUsingController = value;

				CandideUiSystem.ControllerEnabled = _isUsingController;
				InputManager.MouseActive = !IsUsingController;
			}
		}


		public static void Update()
		{
			if(IsUsingController)
			{
				if(InputManager.AnythingPressedOnKeyboard() || InputManager.NewMouseState.IsAnythingPressed())
				{
					IsUsingController = false;
					return;
				}
			}
			else
			{
				// Gamepad input is ignored while no controller is connected.
				if(!Globals.IsControllerConnected())
					return;

				if(InputManager.AnythingPressedOnGamePad())
				{
					IsUsingController = true;
				}
			}

			
		}
	}
}
