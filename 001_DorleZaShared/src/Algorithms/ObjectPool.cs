/*
 * Keeps spare instances in a ConcurrentBag. GetObject takes one out or creates a new one, and
 * Return drops the object once the bag holds MaxCapacity.
 */
using System.Collections.Concurrent;

namespace DorleZa.Shared.Algorithms
{
    public class ObjectPool<T> where T : class, new()
    {
        public ObjectPool(int maxCapacity)
        {
            MaxCapacity = maxCapacity;
        }

        public int MaxCapacity;

        public ConcurrentBag<T> Pool = new();

        public T GetObject()
        {
            if (Pool.TryTake(out T obj))
                return obj;

            return new T();
        }

        public void Return(T obj)
        {
            if (Pool.Count >= MaxCapacity)
                return;

            Pool.Add(obj);
        }
    }
}
