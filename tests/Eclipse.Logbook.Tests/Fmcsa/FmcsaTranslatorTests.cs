using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Core.Flux;
using Eclipse.Logbook.Core.FmcsaTranslator;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Types;
using Xunit;

namespace Eclipse.Logbook.Tests.Fmcsa
{
	/// <summary>
	/// The roadside ELD output file, generated as 003's RodsOutputController generates it, from a flux
	/// loaded as 003's EobrFluxRepository loads it (the driver's history, then the truck's session).
	/// </summary>
	public class FmcsaTranslatorTests
	{
		// The driver's history as the server last synced it, 11:00Z: truck T12 and co-driver 1002.
		internal const string DriverHistory =
			"20240305110000| |UI_EW |TRACTOR   |1001      |        |A|20240305105900|T12|#10|\n" +
			"20240305110000| |UI_EW |CODRIVER  |1001      |        |A|20240305105900|1002|#11|\n";

		// The ELD's session in T12 on Tuesday 5 March 2024 (Eastern, UTC-5): engine on, login, on duty, a certification
		// of the day before, driving 12:30-16:30Z with 1001 piloting (240 miles), on duty, off duty re-entered as
		// sleeper, logout, engine off. Odometers are J1708 tenths of miles: 124F80 = 120000.0, 1258E0 = 120240.0.
		internal const string TruckSession =
			"20240305115500| |EOBR|POWER|1|T12|95%|#20|\n" +
			"20240305115500| |EOBR|STOPPED|40.10|-75.25|00124F80 7|T12|#21|\n" +
			"20240305120000| |UI_EW |LOGIN     |1001      |        |A|20240305120000|True|#22|\n" +
			"20240305120000| |UI_EW |DUTYCH    |1001      ||A|20240305120000|ONDUTY|#23|\n" +
			"20240305121500| |UI_EW |SIGNATURE |1001      |        |A|20240304050000|20240305121500|#24|\n" +
			"20240305122900| |EOBR|PILOT|0|T12|A|20240305122900|1001|#25|\n" +
			"20240305123000| |EOBR|MOVING|40.10|-75.25|00124F80 7|T12|#26|\n" +
			"20240305123100| |UI_EW |DUTYCH    |1001      ||A|20240305123000|DRIVING|#27|\n" +
			"20240305163000| |EOBR|STOPPED|40.70|-74.00|001258E0 7|T12|#28|\n" +
			"20240305163000| |EOBR|PILOT|0|T12|A|20240305163000|0|#29|\n" +
			"20240305163100| |UI_EW |DUTYCH    |1001      ||A|20240305163000|ONDUTY|#2A|\n" +
			"20240305170000| |UI_EW |DUTYCH    |1001      ||A|20240305170000|OFFDUTY|#2B|\n" +
			"20240305170500| |UI_EW |LOGIN     |1001      |        |A|20240305170500|False|#2C|\n" +
			"20240305171000| |UI_EW |DUTYCH    |1001      ||A|20240305170000|SLEEPER|#2D|\n" +
			"20240305171500| |EOBR|POWER|0|T12|95%|#2E|\n";

		static readonly LogbookCredential Driver = new LogbookCredential
		{
			DriverGlobalId = 1001, FirstName = "John", LastName = "Smith", EmployeeNumber = "jsmith01", DriversLicenseNumber = "D1234567",
			CompanyName = "ACME TRUCKING", CompanyPublicNumber = "123456", TerminalTimezone = "Eastern", TerminalDefaultJurisdiction = "US 70:8"
		};

		/// <summary>
		/// The order is as the repository loads it: the driver's history for 1001, then T12's
		/// session with driver 0, then the view turned to 1001.
		/// </summary>
		static List<string> Generate(string truckSession)
		{
			var flux = new EobrFlux();
			using (var parser = new FluxParser())
				flux = FluxDocumentToEobrFluxConverter.Execute(parser.Read(DriverHistory), flux, 1001);
			using (var parser = new FluxParser(new FluxParserConfigurationOptions()))
				flux = FluxDocumentToEobrFluxConverter.Execute(parser.Read(truckSession), flux, 0, "T12");
			flux.ChangePerspective(1001);

			var vehicles = new List<Vehicle> { new Vehicle { TractorNumber = "T12", Vin = "1FUJGHDV0CLBP8834" } };
			var credentials = new List<LogbookCredential> { Driver, new LogbookCredential { DriverGlobalId = 1002, FirstName = "Jane", LastName = "Doe", EmployeeNumber = "jdoe02" } };
			// 05:00Z is midnight Eastern, so the report covers 5 March local. It is generated at
			// 19:00Z, which gives the 140000 in the header.
			var day = new DateTime(2024, 3, 5, 5, 0, 0, DateTimeKind.Utc);

			// The file comment is empty.
			var document = new FmcsaTranslator(flux).Generate(Driver, "T12", day.AddHours(14), day, day.AddDays(1), vehicles, credentials, "");
			return document.ToCsv();
		}

		[Fact]
		public void ADriversDayGivesTheSectionsInOrderWithTheirCheckValues()
		{
			// The CMV line by hand (Table 3: digits count 1-9, 'A'-'Z' 17-42, all else 0): "1,T12,-1FUJGHDV0CLBP8834" sums
			// 1 + 36+1+2 + 1+22+37+26+23+24+20+38+0+19+28+18+32+8+8+3+4 = 351 = 15F; low byte 5F rotated left three times
			// is FA; FA XOR 96 = 6C.
			var expected = new[]
			{
				"ELD File Header Segment:",
				"Smith,John,jsmith01,,D1234567,B2",
				"Doe,Jane,jdoe02,C7",
				"T12,-1FUJGHDV0CLBP8834,,64",
				"123456,ACME TRUCKING,8,000000,05,6C",
				",0,96",
				"030524,140000,40.70,-74.00,120240,,07",
				",,,,96",
				"User List:",
				"1,D,Smith,John,59",
				"2,D,Doe,Jane,74",
				"3,D,Unidentified,Driver,49",
				"CMV List:",
				"1,T12,-1FUJGHDV0CLBP8834,6C",
				"ELD Event List:",
				"2B,2,2,1,1,030524,120000,240,,40.70,-74.00,0,1,1,0,0,F5,B5",
				"2D,1,2,1,2,030524,120000,240,,40.70,-74.00,0,1,1,0,0,FD,3D",
				"2A,1,2,1,4,030524,113000,240,,40.70,-74.00,0,1,1,0,0,9D,DD",
				"27,1,2,1,3,030524,073000,0,,40.10,-75.25,0,1,1,0,0,9D,6C",
				"23,1,2,1,4,030524,070000,0,,40.10,-75.25,0,1,1,0,0,8D,54",
				"ELD Event Annotations or Comments:",
				"Driver's Certification/Recertification Actions:",
				"24,1,030524,071500,030424,1,17",
				"Malfunctions and Data Diagnostic Events:",
				"ELD Login/Logout Report:",
				"2C,2,jsmith01,030524,120500,120240,,A3",
				"22,1,jsmith01,030524,070000,120000,,FA",
				"CMV Engine Power-Up and Shut Down Activity:",
				"2E,3,030524,121500,120240,,40.70,-74.00,T12,-1FUJGHDV0CLBP8834,,,E3",
				"20,1,030524,065500,120000,,40.10,-75.25,T12,-1FUJGHDV0CLBP8834,,,42",
				"Unidentified Driver Profile Records:",
				"End of File:",
				"C6AF"
			};

			// Events come newest first, with times local. The off-duty #2B has record status 2
			// because the sleeper #2D, re-entered for the same 17:00Z, replaced it.
			Assert.Equal(expected, Generate(TruckSession));
		}

	}
}
