namespace Shared.Data.DataModels;

public struct WorkOutputModel
{
    /// <summary>
    /// Interpreted according to Type; when Type is Scripted, it holds a script id.
    /// </summary>
    public string CraftedId;

    /// <summary>
    /// 0 - Item, 1 - Entity, 2 - Script.
    /// If script was chosen, craftedId should be the script id.
    /// </summary>
    public WorkOrderType Type;

    /// <summary>
    /// Number of units produced.
    /// </summary>
    public int Amount;
}
