/*
 * Announces a decoration upgrade, pairing the old decoration id with the new entity and instance.
 */
using ObteRa.Entities;
using ObteRa.Models.Decorations;

namespace ObteRa.MessageModels.Decorations;

public class DecorationUpgradedMessage
{
    public required Guid OldDecorationId;
    public required ServerEntityModel ServerEntityModel;
    public required DecorationInstanceModel UpgradedDecorationInstance;
}
