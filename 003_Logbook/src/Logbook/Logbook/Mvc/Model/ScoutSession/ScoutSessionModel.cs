using System.Collections.Generic;

namespace Eclipse.Logbook.Mvc.Model
{
    /// <summary>
    /// The commands of one session with the Scout ELD, run by CommunicateWithScoutController.
    /// </summary>
    public class ScoutSessionModel
    {
        public ScoutSessionModel()
        {
            Commands = new List<object>();
            MoreCommands = new List<object>();
            DestinationParameters = new Dictionary<string, object>();
        }

        public List<object> Commands { get; set; }

        /// <summary>The commands run after the ELD reboots (a session that waits for the ELD continues with these).</summary>
        public List<object> MoreCommands { get; set; }

        public Dictionary<string, object> DestinationParameters { get; set; }

        public string CancelButtonText { get; set; }

        public string SerialNumber { get; set; }
    }

    public class CommunicationResult
    {
        public bool Successful { get; set; }

        public bool Continue { get; set; }

        public string Error { get; set; }

        public string FluxSession { get; set; }
    }
}
