namespace Shared.Collision;

/// <summary>
/// Skeleton of a struct enumerator with no behavior; MoveNext always returns true.
/// </summary>
public struct TemplateStructEnumerator
{
	//current object type that this enumerator enumerates upon
	private object _current;
	public bool MoveNext()
	{
		return true;
	}
	public void Reset()
	{
		Dispose();
	}
	public object Current => _current;
	
	public void Dispose()
	{
	}
	public TemplateStructEnumerator GetEnumerator()
	{
		return this;
	}
}
