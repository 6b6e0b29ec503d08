/*
 * Animation kinds for a holder; Fire is the only value.
 */
namespace Calratec.CandideUI
{
	public enum HolderAnimationType
	{
		Fire,
	}
}
