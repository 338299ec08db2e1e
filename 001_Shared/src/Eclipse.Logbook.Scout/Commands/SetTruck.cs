/*
 * Simple ELD command with the same three constructor forms as its base, each passing its arguments
 * through unchanged.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class SetTruck : DoSimpleEldCommand
    {
        public SetTruck(string command)
            :base(command)
        {
        }

        public SetTruck(string command, bool isLongRunning)
            : base(command, isLongRunning)
        {
        }

        public SetTruck(string command, bool isLongRunning, bool ignoreErrors)
            : base(command, isLongRunning, ignoreErrors)
        {
        }
    }
}
