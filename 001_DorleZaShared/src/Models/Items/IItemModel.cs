/*
 * Contract for item models: each exposes a read-only string ItemId.
 */
namespace DorleZa.Shared.Models.Items;

public interface IItemModel
{
    string ItemId { get; }
}
