namespace Eclipse.Logbook.Mvc.Model
{
    /// <summary>
    /// The external state of a button bar button
    /// </summary>
    public class ButtonState
    {
        /// <summary>
        /// A new button starts visible, unselected and not dimmed.
        /// </summary>
        public ButtonState()
        {
            IsVisible = true;
        }

        public bool IsSelected
        {
            get;
            set;
        }

        public bool IsVisible
        {
            get;
            set;
        }

        public bool IsDimmed
        {
            get;
            set;
        }
    }
}
