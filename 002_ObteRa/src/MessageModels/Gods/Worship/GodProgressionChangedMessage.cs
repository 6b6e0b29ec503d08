/*
 * Reports worship points together with string-keyed dictionaries of progression deltas, full
 * progression and offered item amounts; the sacrificed citizen id and offering player id are
 * nullable and stay null when absent.
 */
using Shared.Models.Gods;

namespace ObteRa.MessageModels.Gods.Worship;

public class GodProgressionChangedMessage
{
	public int WorshipPoints;
	public Dictionary<string, GodProgressionDelta> DeltaWorship;
	public Dictionary<string, GodProgression> GodProgression;
	public Dictionary<string, int> OfferedItemAmounts;
	public Guid? SacrificedCitizenId;
	public Guid? OfferingPlayerId;
}
