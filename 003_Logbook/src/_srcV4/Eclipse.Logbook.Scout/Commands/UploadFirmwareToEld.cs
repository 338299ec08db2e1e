namespace Eclipse.Logbook.Scout.Commands
{
    public class UploadFirmwareToEld : IHasDescription
    {
        public string Filename
        {
            get;
            set;
        }

        #region IHasDescription implementation

        public string Description
        {
            get
            {
                return "Uploading firmware to ELD..";
            }
        }

        #endregion
    }
}
