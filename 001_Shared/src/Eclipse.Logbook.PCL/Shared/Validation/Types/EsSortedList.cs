using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
    public class EsSortedList<K, V> : SortedList<K, V>
    {
        /// <summary>
        /// Index of the last key on or before the given key, -1 if there is none.
        /// </summary>
        public int IndexFirstOnOrBefore(K key)
        {
            int index = IndexFirstOnOrAfter(key);
            // Example: with keys 10, 20, 30, key 20 gives 1, key 25 gives 1 and key 5 gives -1.
            if (index < Count && Comparer.Compare(Keys[index], key) == 0) return index;
            return index - 1;
        }

        /// <summary>
        /// Index of the first key on or after the given key, Count if there is none.
        /// </summary>
        public int IndexFirstOnOrAfter(K key)
        {
            // Binary search for the lower bound over Keys, which SortedList keeps ordered by
            // Comparer. Example: with keys 10, 20, 30, key 25 gives 2 and key 35 gives 3.
            int low = 0;
            int high = Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (Comparer.Compare(Keys[middle], key) < 0) low = middle + 1;
                else high = middle;
            }
            return low;
        }
    }
}
