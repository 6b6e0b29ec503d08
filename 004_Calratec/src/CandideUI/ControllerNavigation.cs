/*
 * The four directions for moving through the UI with a controller.
 */
namespace Calratec.CandideUI
{
	public enum ControllerNavigation
	{
		Down,
		Up,
		Left,
		Right
	}
}
