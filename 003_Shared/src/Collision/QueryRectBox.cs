/*
 * Wraps a single AABB tree query so it can be passed on as an IEnumerable of leaves. It is reused
 * by calling Reset with a fresh query before each walk.
 */
using System.Collections;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;

namespace Shared.Collision;

public class QueryRectBox : IEnumerable<CollisionSpecialGroupLeaf>, IEnumerator<CollisionSpecialGroupLeaf>
{
	private AabbTree<CollisionSpecialGroupLeaf>.QueryRect _enumerator;
	private CollisionSpecialGroupLeaf _current;
	
	public void Reset(AabbTree<CollisionSpecialGroupLeaf>.QueryRect enum1)
	{
		_enumerator = enum1;
	}
	
	public bool MoveNext()
	{
		if(_enumerator.MoveNext())
		{
			_current = _enumerator.Current;
			return true;
		}
		return false;
	}
	public void Reset()
	{
		Dispose();
	}
	public CollisionSpecialGroupLeaf Current => _current;
	object IEnumerator.Current => _current;
	
	public void Dispose()
	{
		_enumerator.Dispose();
	}
	/// <summary>
	/// Returns itself, so a foreach over it walks the wrapped query and, at its end, disposes it.
	/// </summary>
	public IEnumerator<CollisionSpecialGroupLeaf> GetEnumerator()
	{
		return this;
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}
}
