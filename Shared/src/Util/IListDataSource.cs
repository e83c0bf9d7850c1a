/*
 * An indexed list contract with counts and searches by predicate, plus add and clear. Because T is
 * covariant (out), Add and AddRange must take IListDataSourceItem instead of T.
 */
using System;
using System.Collections.Generic;

namespace Shared.Source.Util
{
    public interface IListDataSource<out T> where T : IListDataSourceItem
    {
        T ItemAtIndex(int index);
        int ItemCount(Func<T, bool> search);
        int ItemCount();
        int FindItemPosition(Func<T, bool> search);
        void Add(IListDataSourceItem item);
        void AddRange(IEnumerable<IListDataSourceItem> items);
        void Clear();
    }
}
