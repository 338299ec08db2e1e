/*
 * Holds one day of a recap history: its date and its hours as preformatted text.
 */
using System;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Recaps
{
    public  class RecapDayHistoryModel
    {
        public DateTime Date { get; set; }
        public string Hours { get; set; }
    }
}
