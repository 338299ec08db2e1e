/*
 * Event argument types: one carries the timestamp for an audit, the other a requested navigation
 * area, a final destination and a timestamp.
 */
using Eclipse.Logbook.Types;
using System;

namespace Eclipse.Logbook.Application.Controller
{
    public class AuditAsOfArgs : EventArgs
    {
        public DateTime AsOf { get; set; }
    }

    public class EsNavigateArgs : EventArgs
    {
        /// <summary>
        /// The Navigation area this event is requesting.
        /// </summary>
        public EsNavAreas Area { get; set; }

        public EsNavAreas UltimateDestination { get; set; }

        public DateTime Timestamp { get; set; }
    }

}
