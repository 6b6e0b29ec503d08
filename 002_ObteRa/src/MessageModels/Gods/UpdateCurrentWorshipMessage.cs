/*
 * Carries a single integer worship value, which is zero when not set.
 */
namespace ObteRa.MessageModels.Gods;

public class UpdateCurrentWorshipMessage
{
	public int Worship;
}
