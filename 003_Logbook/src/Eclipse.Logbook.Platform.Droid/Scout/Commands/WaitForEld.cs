namespace Eclipse.Logbook.Scout.Commands
{
    public class WaitForEld
    {
        /// <summary>
        /// No range check, so zero or negative durations are stored as given.
        /// </summary>
        public WaitForEld(int duration)
        {
            Duration = duration;
        }

        public int Duration
        {
            get;
            set;
        }
    }
}
