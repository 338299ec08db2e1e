namespace Eclipse.Logbook.Scout.Commands
{
    /// <summary>
    /// Adds no behaviour of its own. The command text goes unchanged to DoSimpleEldCommand.
    /// </summary>
    public class VerifyEldFirmwareCommand : DoSimpleEldCommand
    {
        public VerifyEldFirmwareCommand(string command)
            : base(command)
        {
        }
    }
}
