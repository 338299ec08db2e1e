using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    /// <summary>
    /// List rows by name, kept in the order they were added.
    /// </summary>
    public class ListItemCollection<T> : IEnumerable<T> where T : ListItemValue
    {
        private readonly List<T> items = new List<T>();

        public void Add(T item)
        {
            items.Add(item);
        }

        public T this[string name]
        {
            get { return items.First(i => i.Name == name); }
        }

        /// <summary>
        /// The rows by section, sections and rows in the order they were added.
        /// </summary>
        public Dictionary<string, List<T>> GetUnsortedDictionary()
        {
            var sections = new Dictionary<string, List<T>>();
            foreach (var item in items)
            {
                if (!sections.ContainsKey(item.Section))
                    sections.Add(item.Section, new List<T>());
                sections[item.Section].Add(item);
            }
            return sections;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
