/*
 * Holds one list row's data. Only Value can change after construction, and rows sort and display
 * by Name.
 */
using System;

namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    /// <summary>
    /// A row of a list: icon, name, value and an optional second icon, in a named section.
    /// </summary>
    public class ListItemValue : IHasLabel, IComparable<ListItemValue>
    {
        public ListItemValue(string name, string section, string value, int imageResId, bool hasSecondImage, int secondImageResId)
        {
            Name = name;
            Section = section;
            Value = value;
            ImageResId = imageResId;
            HasSecondImage = hasSecondImage;
            SecondImageResId = secondImageResId;
        }

        public string Name { get; private set; }
        public string Section { get; private set; }
        public string Value { get; set; }
        public int ImageResId { get; private set; }
        public bool HasSecondImage { get; private set; }
        public int SecondImageResId { get; private set; }

        /// <summary>
        /// Returns Name, so anything labelled through IHasLabel shows the same text as ToString.
        /// </summary>
        public string Label
        {
            get { return Name; }
        }

        public int CompareTo(ListItemValue other)
        {
            // Ordinal comparison orders by character code, so uppercase sorts before lowercase
            // ("B" before "a") and culture plays no part; other must not be null.
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
