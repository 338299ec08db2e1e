/*
 * Simple ELD command whose constructor only forwards its command string.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class ConfigEld : DoSimpleEldCommand
    {
        public ConfigEld(string command)
            : base(command)
        {
            this.Command = command;
        }
    }
}
