/*
 * Simple ELD command marked long-running, so Scout.Do posts it with the long-running client
 * settings.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class FlashFirmwareToEldCommand : DoSimpleEldCommand, IHasDescription
    {
        public FlashFirmwareToEldCommand(string command)
            : base(command)
        {
            this.Command = command;
            this.IsLongRunning = true;
        }
    }
}
