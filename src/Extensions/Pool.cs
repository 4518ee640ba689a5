using System.Collections.Generic;

namespace Extensions
{
	/// <summary>
	/// Objects to reuse: Get hands out one that is not active, or null when every one is.
	/// </summary>
	public class Pool<T> where T : PoolObject
	{
		private readonly List<T> items = new List<T>();

		public void Add(T item)
		{
			items.Add(item);
		}

		public T Get()
		{
			foreach (T item in items)
			{
				if (item != null && !item.IsAtive)
				{
					return item;
				}
			}
			return null;
		}
	}
}
