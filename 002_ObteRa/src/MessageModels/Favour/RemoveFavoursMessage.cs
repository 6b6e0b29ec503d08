/*
 * Names a character and a list of favour id strings to remove; the list is not required and may be
 * null.
 */
namespace ObteRa.MessageModels.Favour;

public class RemoveFavoursMessage
{
	public Guid CharacterId;
	public List<string> RemovedFavourIds;
}
