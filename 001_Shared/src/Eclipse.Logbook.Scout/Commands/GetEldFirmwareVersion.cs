/*
 * Holds a pending and an existing firmware version string, both left for callers to fill, with a
 * fixed progress description for the version check.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class GetEldFirmwareVersion : IHasDescription
    {
        public string PendingFirmwareVersion
        {
            get;
            set;
        }

        public string ExistingFirmwareVersion
        {
            get;
            set;
        }
        #region IHasDescription implementation

        public string Description
        {
            get
            {
                return "Checking existing version..";
            }
        }

        #endregion
    }
}
