using System;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Pdf;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using UglyToad.PdfPig;
using Xunit;

namespace Eclipse.Logbook.Tests.Ui
{
	/// <summary>The daily log PDF that tapping the "available" heading writes (CurrentStatusFragment).</summary>
	public class DailyLogPdfTests
	{
		[Fact]
		public void TheDailyLogHoldsTheDriverAndADutyLineForEachStatusHeld()
		{
			var log = new DriversDailyLog { Day = new DateTime(2017, 5, 11), Timezone = "Central", DriverName = "Smith, Jim", DriverIdNumber = "1001" };
			// The first moment falls the evening before, so the day opens in that status.
			log.DutyMoments.Add(new DutyMoment(new DateTime(2017, 5, 10, 20, 0, 0), 1));
			log.DutyMoments.Add(new DutyMoment(new DateTime(2017, 5, 11, 11, 0, 0), 3));
			log.DutyMoments.Add(new DutyMoment(new DateTime(2017, 5, 11, 19, 0, 0), 4));
			log.DutyTotals.Add("Driving:8h");
			// The unique name keeps runs from overwriting each other's file.
			var path = Path.Combine(Path.GetTempPath(), "dailylog-" + Guid.NewGuid().ToString("N") + ".pdf");

			new PdfLogMaker().BuildPdfLog(log, path);

			using (var pdf = PdfDocument.Open(path))
			{
				var page = pdf.GetPage(1);
				Assert.Contains("Smith, Jim", page.Text);
				Assert.Contains("Driving:8h", page.Text);
				var thick = page.ExperimentalAccess.Paths.Where(p => p.LineWidth == 1.5).ToList();
				// Three statuses are held within the day, plus the two changes between them,
				// giving five 1.5-wide strokes.
				Assert.Equal(5, thick.Count);
			}
		}
	}
}
