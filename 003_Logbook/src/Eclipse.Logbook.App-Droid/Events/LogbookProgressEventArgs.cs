/*
 * Event data for progress reports. The message and step counts are read-only after construction,
 * while Cancel stays settable so a handler can write back a request to stop.
 */
using System;

namespace Eclipse.Logbook.Application.Events
{
    public class LogbookProgressEventArgs : EventArgs
    {
        public LogbookProgressEventArgs(string progressMessage, int currentStep, int totalSteps, bool cancel)
        {
            ProgressMessage = progressMessage;
            CurrentStep = currentStep;
            TotalSteps = totalSteps;
            Cancel = cancel;
        }

        /// <summary>
        /// The message-only form sets both step counts to zero and Cancel to false.
        /// </summary>
        public LogbookProgressEventArgs(string progressMessage)
            : this(progressMessage, 0, 0, false)
        {
        }

        public string ProgressMessage { get; private set; }
        public int CurrentStep { get; private set; }
        public int TotalSteps { get; private set; }
        public bool Cancel { get; set; }
    }
}
