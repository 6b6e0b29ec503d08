namespace Calratec.CandideUI;

/// <summary>
/// Marks the elements that hold a list of children.
/// </summary>
public interface ICandideContainer
{
}
