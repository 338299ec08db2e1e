namespace Eclipse.Logbook.Scout.Commands
{
    /// <summary>
    /// Carries only the name of the firmware file to upload. Nothing else travels with it.
    /// </summary>
    public class UploadFirmwareToEld
    {
        public string Filename
        {
            get;
            set;
        }
    }
}
