/*
 * Holds display data for one edit: when it was made, the edited time and its text, a description
 * and a reason.
 */
using System;

namespace Eclipse.Logbook.Core
{
    public class EditedMomentDisplay
	{
		public DateTime TimeOfEditUtc{ get; set; }
		public DateTime EditedTime{ get; set; }
		public string EditedTimeDisplay{ get; set; }
		public string Description{ get; set; }
		public string Reason{ get; set; }
	}
}
