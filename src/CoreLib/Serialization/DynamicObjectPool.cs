using System.Collections.Generic;

namespace CoreLib.Serialization
{
	/// <summary>
	/// A pool that keeps returned objects for reuse, up to a bound so that returns nobody takes
	/// again do not pile up. Returns may come from any thread.
	/// </summary>
	public class DynamicObjectPool<T>
	{
		const int MaxPooled = 16;
		readonly Stack<T> pooled = new Stack<T>();

		public void ReturnObject(T obj)
		{
			lock (pooled)
			{
				if (obj != null && pooled.Count < MaxPooled)
				{
					pooled.Push(obj);
				}
			}
		}
	}
}
