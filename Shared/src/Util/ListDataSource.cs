using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Source.Util
{
	/// <summary>
	/// SetData copies the given list, so later changes to that list do not reach the rows; a null
	/// list leaves the source empty.
	/// </summary>
	public class ListDataSource<T> : IListDataSource<T> where T : IListDataSourceItem
	{
		private List<T> _items = new List<T>();

		public void SetData(List<T>? data)
		{
			_items = data?.ToList() ?? new List<T>();
		}

		public T ItemAtIndex(int index)
		{
			return _items[index];
		}

		public int ItemCount(Func<T, bool> search)
		{
			return _items.Count(search);
		}

		public int ItemCount()
		{
			return _items.Count;
		}

		public int FindItemPosition(Func<T, bool> search)
		{
			return _items.FindIndex(item => search(item));
		}

		/// <summary>
		/// An item that is not a T throws InvalidCastException.
		/// </summary>
		public void Add(IListDataSourceItem item)
		{
			_items.Add((T)item);
		}

		public void AddRange(IEnumerable<IListDataSourceItem> items)
		{
			_items.AddRange(items.Cast<T>());
		}

		public void Clear()
		{
			_items.Clear();
		}
	}
}
