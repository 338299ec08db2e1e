using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Sort by time in a timeline implementation
	/// </summary>
	public class DutySettingReplayComparer : IComparer<DutyMoment>
	{
		public int Compare(DutyMoment x, DutyMoment y)
		{
			// Commit time decides first, and TimestampUtc breaks ties. x and y must not be null.
			if (x.CommittedUtc == y.CommittedUtc)
				return x.TimestampUtc.CompareTo(y.TimestampUtc);
			else
				return x.CommittedUtc.CompareTo(y.CommittedUtc);
		}
	}	
}
