/*
 * Message wrapper carrying a single boss fight model.
 */
using ObteRa.Models.Boss;

namespace ObteRa.MessageModels.Bosses;

public class BossFightMessage
{
    public BossFightModel FightModel;
}
