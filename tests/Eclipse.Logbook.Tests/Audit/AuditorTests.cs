using System;
using System.Collections.Generic;
using System.Linq;
using PrireTo.Audit;
using Xunit;

namespace Eclipse.Logbook.Tests.Audit
{
	/// <summary>The audit engine, called the way 003's AuditService calls it.</summary>
	public class AuditorTests
	{
		const int Off = 1, Sleeper = 2, Driving = 3, OnDuty = 4;
		static readonly DateTime Day = new DateTime(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Builds an auditor whose log opens off duty three days before Day, in US 70:8 from that
		/// same moment. Moment times are hours after midnight UTC on Day.
		/// </summary>
		static Auditor Log(params (double hours, int status)[] moments)
		{
			var auditor = new Auditor();
			auditor.DriverCode = "D1";
			auditor.LogStartTime = TimeSpan.Zero;
			auditor.AddDutyMoment(Day.AddDays(-3), Off);
			foreach (var (hours, status) in moments)
				auditor.AddDutyMoment(Day.AddHours(hours), status);
			auditor.AddJurisdictionMoment(Day.AddDays(-3), "US 70:8");
			return auditor;
		}

		static AuditSnapshot Rule(List<AuditSnapshot> snapshot, string rule)
		{
			return snapshot.Single(s => s.Rule == rule);
		}

		[Fact]
		public void HoursAvailableAfterADayOfDrivingWithABreak()
		{
			using (var auditor = Log((7, Driving), (12, Off), (12.5, Driving)))
			{
				var snapshot = auditor.GetCurrentStatus("US 70:8", Day.AddHours(15.5), 1, true);

				// Driving 7-12 and 12.5-15.5 is 8 hours, so 11 - 8 = 3 are left. The 30 minutes
				// off at 12 restart the break clock: 3 of 8 used, 5 left. The cycle has 70 - 8 =
				// 62 left.
				Assert.Equal(TimeSpan.FromHours(3), Rule(snapshot, "Driving").Available);
				Assert.Equal(TimeSpan.FromHours(11), Rule(snapshot, "Driving").Limit);
				Assert.Equal(TimeSpan.FromHours(5), Rule(snapshot, "RestBreak").Available);
				Assert.Equal(TimeSpan.FromHours(6), Rule(snapshot, "Shift").Available);
				Assert.Equal(TimeSpan.FromHours(62), Rule(snapshot, "Multiday").Available);
			}
		}

		[Fact]
		public void ThirtyFourHoursOffRestartTheCycle()
		{
			var days = new List<(double, int)>();
			// Five days of 6-17 driving is 55 hours, and the last one ends off at 4*24+17 = 113.
			for (int day = 0; day < 5; day++)
				days.AddRange(new[] { (day * 24 + 6.0, Driving), (day * 24 + 17.0, Off) });

			// Off for 34 hours restarts the cycle: an hour of driving leaves 70 - 1 = 69. With 33
			// hours off there is no restart: 70 - 55 - 1 = 14.
			using (var restarted = Log(days.Append((113 + 34, Driving)).ToArray()))
				Assert.Equal(TimeSpan.FromHours(69), Rule(restarted.GetCurrentStatus("US 70:8", Day.AddHours(113 + 35), 1, true), "Multiday").Available);
			using (var tooShort = Log(days.Append((113 + 33, Driving)).ToArray()))
				Assert.Equal(TimeSpan.FromHours(14), Rule(tooShort.GetCurrentStatus("US 70:8", Day.AddHours(113 + 34), 1, true), "Multiday").Available);
		}

		[Fact]
		public void SleeperSplitOfSevenAndThreeHoursCountsAsRest()
		{
			// Sleeper 11-18 (7 hours) pairs with 21-24 (3 hours), so only the 3 hours driven
			// between them count: 11 - 3 = 8. Ending the second rest at 22 leaves it too short to
			// pair: 11 - 5 - 3 = 3.
			using (var split = Log((6, Driving), (11, Sleeper), (18, Driving), (21, Sleeper), (24, Driving)))
				Assert.Equal(TimeSpan.FromHours(8), Rule(split.GetCurrentStatus("US 70:8", Day.AddHours(24), 1, true), "Driving").Available);
			using (var unpaired = Log((6, Driving), (11, Sleeper), (18, Driving), (21, Sleeper), (22, Driving)))
				Assert.Equal(TimeSpan.FromHours(3), Rule(unpaired.GetCurrentStatus("US 70:8", Day.AddHours(22), 1, true), "Driving").Available);
		}

		[Fact]
		public void AnUnknownJurisdictionIsRefused()
		{
			using (var auditor = Log((7, Driving)))
				Assert.Contains("\"Nowhere\" not found", Assert.ThrowsAny<Exception>(() => auditor.GetCurrentStatus("Nowhere", Day.AddHours(8), 1, true)).Message);
		}
	}
}
