namespace Eclipse.Logbook.Scout.Commands
{
    public class WaitForEld : IHasDescription
    {
        public WaitForEld(int duration)
        {
            Duration = duration;
        }

        /// <summary>
        /// Milliseconds to wait for the ELD to restart.
        /// </summary>
        public int Duration
        {
            get;
            set;
        }

        #region IHasDescription implementation

        public string Description
        {
            get
            {
                return "Waiting for ELD to restart..";
            }
        }

        #endregion
    }
}
