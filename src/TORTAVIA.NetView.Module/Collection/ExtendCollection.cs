/*
 * Adds type-filtered reads over a list of references: a lazy sequence, a copied collection and a
 * first-match lookup, each keeping only items that are K, in list order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TORTAVIA.NetView.Module.Collection
{
    /// <summary>
    /// 扩展的集合
    /// </summary>
    public class ExtendCollection<T>:Collection<T> where T:class
    {
        /// <summary>
        /// Lazy, so each item is tested only as the caller iterates. Null entries fail the is test
        /// and are never yielded.
        /// </summary>
        public IEnumerable<K> GetEnumerator<K>() where K:class
        {
            foreach (T value in Items)
            {
                if (value is K)
                {
                    yield return value as K;
                }
            }
        }

       public ICollection<K> GetItems<K>() where K:class
        {
            ICollection<K> collection = new Collection<K>();

            foreach (T value in Items)
            {
                if (value is K)
                {
                    collection.Add(value as K);
                }
            }
            return collection;
        }

        public K First<K>() where K:class
        {
            foreach (T value in Items)
            {
                if (value is K)
                {
                    return value as K;
                }
            }
            // Returns null when nothing matches, including on an empty list.
            return null;
        }
    }
}
