using Shared.Models.Items;

namespace Calratec.GameModels.Models.Items;

/// <summary>
/// An inventory the client is listening to. The object stays the same across server updates, only
/// its Model is replaced, so the UI can keep a reference to it.
/// </summary>
public class SimpleInventory
{
    public SharedInventoryModel Model;

    /// <summary>
    /// Slots changed by the server that the UI should highlight until it clears them.
    /// </summary>
    public readonly HashSet<int> HighlightedIndices = new();

    /// <summary>
    /// A slot the UI highlights for the current frame only.
    /// </summary>
    public int? UiImmediateHighlightIndex;

    public void UpdateFromInventoryModel(SharedInventoryModel model)
    {
        Model = model;
    }
}
