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

				Assert.Equal(TimeSpan.FromHours(3), Rule(snapshot, "Driving").Available);
				Assert.Equal(TimeSpan.FromHours(11), Rule(snapshot, "Driving").Limit);
				Assert.Equal(TimeSpan.FromHours(5), Rule(snapshot, "RestBreak").Available);
				Assert.Equal(TimeSpan.FromHours(6), Rule(snapshot, "Shift").Available);
				Assert.Equal(TimeSpan.FromHours(62), Rule(snapshot, "Multiday").Available);
			}
		}
	}
}
