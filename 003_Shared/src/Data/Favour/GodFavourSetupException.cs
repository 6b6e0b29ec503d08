/*
 * Thrown by GodFavourSetup.Setup when an UnlocksId names no favour in its own column.
 */
namespace Shared.Data.Favour;

public class GodFavourSetupException : Exception
{
	public GodFavourSetupException(string s)
		: base(s)
	{
	}
}
