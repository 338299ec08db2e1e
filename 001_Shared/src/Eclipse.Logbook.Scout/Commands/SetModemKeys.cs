/*
 * Simple ELD command whose constructor only forwards the given command string.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class SetModemKeys : DoSimpleEldCommand
    {
        public SetModemKeys(string command)
            : base (command)
        {
            this.Command = command;
        }
    }
}
