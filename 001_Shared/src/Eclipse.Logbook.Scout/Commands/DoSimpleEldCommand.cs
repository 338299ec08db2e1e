/*
 * Describes one text command for the ELD, with flags that Scout.Do reads to pick long-running
 * client settings, to treat a thrown request as success, or to wait first; the description is
 * looked up from the command text.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class DoSimpleEldCommand : IHasDescription
    {
        public DoSimpleEldCommand(string command)
            :this(command, false , false)
        {
        }

        public DoSimpleEldCommand(string command, bool isLongRunning)
            : this(command, isLongRunning, false)
        {
        }

        /// <summary>
        /// Both shorter constructors end up here, so every instance starts with Delay zero;
        /// subclasses adjust flags after the base call.
        /// </summary>
        public DoSimpleEldCommand(string command, bool isLongRunning, bool ignoreErrors)
        {
            Command = command;

            IsLongRunning = isLongRunning;

            IgnoreErrors = ignoreErrors;

            Delay = 0;
        }

        public string Command
        {
            get;
            set;
        }

        public string Description
        {
            get
            {
                return SimpleEldCommandFactory.DescriptionForCommand(Command);
            }
        }

        public bool IsLongRunning
        {
            get;
            set;
        }

        public bool IgnoreErrors
        {
            get;
            set;
        }

        public int Delay
        {
            get;
            set;
        }

        public override string ToString()
        {
            return Command;
        }

    }
}
