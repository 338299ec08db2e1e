/*
 * A download command with a read-only source name and a settable destination name.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public interface IEldDownloadCommand
    {
        string SourceFilename { get; }
        string DestinationFilename { get; set; }
    }
}
