// Stand-in for the outside library WDUtilities (also written DalreZo): an observable list kept sorted by its callers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WDUtilities
{
    /// <summary>
    /// An ObservableCollection that callers keep in order: BinarySearch gives the index of an
    /// item, or the bitwise complement of the index where it belongs, for Insert(~index, item).
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public int BinarySearch(T item)
        {
            return BinarySearch(item, Comparer<T>.Default);
        }

        public int BinarySearch(T item, IComparer<T> comparer)
        {
            int lo = 0;
            int hi = Count - 1;

            while (lo <= hi)
            {
                int mid = lo + ((hi - lo) >> 1);
                int order = comparer.Compare(this[mid], item);

                if (order == 0)
                    return mid;

                if (order < 0)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }

            return ~lo;
        }
    }
}
