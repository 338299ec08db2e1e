/*
 * Goodbye command built from the factory's bye text; it ignores errors, and the second constructor
 * also sets a wait before sending.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public class GoodbyeEld : DoSimpleEldCommand, IHasDescription
    {
        public GoodbyeEld()
            :base(SimpleEldCommandFactory.Bye())
        {
            Command = SimpleEldCommandFactory.Bye();

            IsLongRunning = false;

            IgnoreErrors = true;
        }

        public GoodbyeEld(int delay)
            :this()
        {
            Delay = delay;
        }
    }
}
