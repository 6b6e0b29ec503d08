namespace DorleZa.Shared.Undo;

/// <summary>
/// Represents an undoable/redoable operation
/// </summary>
public interface IUndo
{
    /// <summary>
    /// Undoes the operation
    /// </summary>
    /// <returns><see langword="true"/> when undo succeeds, otherwise <see langword="false"/></returns>
    public bool Undo();

    /// <summary>
    /// Does (or re-does) the operation that was undone
    /// </summary>
    /// <returns><see langword="true"/> when re-do succeeds, otherwise <see langword="false"/></returns>
    public bool Do();
}
