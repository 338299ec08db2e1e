/*
 * Mutable progress event data. NetworkManager fills only the title, description and flags, leaving
 * the range values at zero, and reads Cancel back after raising the event.
 */
using System;

namespace Eclipse.Logbook.Application.Managers
{
    public class ProgressEventArgs : EventArgs
    {
        public bool IsWorking { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsPercentage { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public int CurrentValue { get; set; }
        public bool Cancel { get; set; }
    }
}
