/*
 * Download request for the ELD's server history file; it takes no arguments, its source name is
 * fixed and only the destination name is settable.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class DownloadServerFluxFromEld : IEldDownloadCommand, IHasDescription
    {
        public DownloadServerFluxFromEld()
        {
        }

        #region IHasDescription implementation

        public string Description
        {
            get
            {
                return "Pull history for server from ELD";
            }
        }

        #endregion

        #region IEldDownloadCommand implementation

        public string SourceFilename
        {
            get
            {
                // Source name that sets this request apart from the plain history download.
                return "server.flx";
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
