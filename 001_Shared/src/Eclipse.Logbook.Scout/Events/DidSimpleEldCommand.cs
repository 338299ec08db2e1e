/*
 * Event for a simple ELD command that has run; it keeps the command text read-only and, like the
 * command itself, looks up its description and ToString text from the factory.
 */
using Eclipse.Logbook.Scout.Commands;

namespace Eclipse.Logbook.Scout.Events
{
    public class DidSimpleEldCommand
    {
        public DidSimpleEldCommand(string command)
        {
            this.Command = command;
        }

        public string Command
        {
            get;
            private set;
        }

        public string Description
        {
            get
            {
                return SimpleEldCommandFactory.DescriptionForCommand(Command);
            }
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
