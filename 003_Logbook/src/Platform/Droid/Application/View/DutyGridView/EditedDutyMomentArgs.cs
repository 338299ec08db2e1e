/*
 * Event data for an edited duty moment: its UTC time plus the new and old duty status codes, set
 * once by the constructor.
 */
using System;

namespace Eclipse.Logbook.Application.View.DutyGridView
{

	public class EditedDutyMomentArgs : EventArgs
	{
		public EditedDutyMomentArgs( DateTime utc, int newDutyStatus, int oldDutyStatus )
		{
			MomentTimeUtc = utc;
			NewDutyStatus = newDutyStatus;
			OldDutyStatus = oldDutyStatus;
		}


		public DateTime MomentTimeUtc { get; private set; }

		public int NewDutyStatus { get; private set; }
		public int OldDutyStatus { get; private set; }
	}
}
