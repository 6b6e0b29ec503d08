/*
 * Four parameterless callbacks for an activate, fade and deactivate cycle.
 */
namespace Calratec.Ambience
{
	public interface IFadeListener
	{
		void OnActivate();

		void OnFadedIn();

		void OnFadingOut();

		void OnDeactivate();
	}
}
