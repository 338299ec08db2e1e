/*
 * Pairs a terminal ID with a description, which ToString returns for display.
 */
namespace Eclipse.Logbook.Application.Controller
{
    public class TerminalModel
    {
        public int TerminalId { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
