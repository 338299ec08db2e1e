/*
 * Download request for the ELD's history file: the source name is fixed, the truck number comes
 * from the constructor, and the destination name is left for the caller to set.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class DownloadFluxFromEld : IEldDownloadCommand, IHasDescription
    {
        public DownloadFluxFromEld(string truckNumber)
        {
            this.TruckNumber = truckNumber;
        }

        #region IHasDescription implementation

        public string TruckNumber
        {
            get;
            set;
        }

        public string Description
        {
            get
            {
                return "Pull history from ELD.";
            }
        }

        #endregion

        #region IEldDownloadCommand implementation

        public string SourceFilename
        {
            get
            {
                // Fixed file name requested from the ELD for this download.
                return "history.flx";
            }
        }

        public string DestinationFilename
        {
            get;
            set;
        }

        #endregion
    }
}
