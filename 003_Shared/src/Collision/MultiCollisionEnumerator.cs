/*
 * Enumerates the leaves of up to two AABB tree queries as one sequence, acting as its own
 * IEnumerable and IEnumerator so no new enumerator is allocated. A caller primes it with one of
 * the Reset overloads and then walks it once. The _state field tracks the phase: 1 for the first
 * query, 2 for the second, 3 once finished, and 0 after the parameterless Reset.
 */
using System.Collections;
using DorleZa.Shared.Algorithms;
using DorleZa.Shared.Helpers;

namespace Shared.Collision;

public class MultiCollisionEnumerator : IEnumerable<CollisionSpecialGroupLeaf>, IEnumerator<CollisionSpecialGroupLeaf>
{
	private AabbTree<CollisionSpecialGroupLeaf>.QueryRect _enum1;
	private AabbTree<CollisionSpecialGroupLeaf>.QueryRect _enum2;
	private int _state;
	private AabbTree<CollisionSpecialGroupLeaf>.QueryRect _enumerator;
	private CollisionSpecialGroupLeaf? _current;
	
	public void Reset(AabbTree<CollisionSpecialGroupLeaf>.QueryRect enum1, AabbTree<CollisionSpecialGroupLeaf>.QueryRect enum2)
	{
		_enum1 = enum1;
		_enum2 = enum2;

		_enumerator = _enum1;
		_state = 1;
	}
	public void Reset(AabbTree<CollisionSpecialGroupLeaf>.QueryRect enum2)
	{
		_enum2 = enum2;

		_enumerator = _enum2;
		_state = 2;
	}
	public bool MoveNext()
	{
		if (_state == 1)
		{
			if(_enumerator.MoveNext())
			{
				_current = _enumerator.Current;
				return true;
			}
			// The first query is disposed as soon as it runs dry, before the walk moves on to the
			// second.
			_enumerator.Dispose();
			_enumerator = _enum2;
			_state = 2;
		}
		if (_state == 2)
		{
			if(_enumerator.MoveNext())
			{
				_current = _enumerator.Current;
				return true;
			}
			Dispose();
			_state = 3;
		}
		return false;
	}
	public void Reset()
	{
		Dispose();
		_state = 0;
	}
	public CollisionSpecialGroupLeaf Current => _current!;
	object IEnumerator.Current => _current!;
	
	public void Dispose()
	{
		_enumerator.Dispose();
	}
	public IEnumerator<CollisionSpecialGroupLeaf> GetEnumerator()
	{
		return this;
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this;
	}
}
