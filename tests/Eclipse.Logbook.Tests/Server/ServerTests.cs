using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Application.Models.Conversations;
using Eclipse.Logbook.Application.Models.DutyChanges;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Application.Models.Recaps;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Tests.Shared;
using Eclipse.Logbook.Web;
using LogbookServer;
using Newtonsoft.Json;
using Xunit;

namespace Eclipse.Logbook.Tests.Server
{
    public class ServerTests
    {
        public ServerTests()
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "{}");
            var store = new JsonFileStore(path, path);
            DataStore.Instance = () => store;
            LogbookSession.Current = new LogbookSession { LoginId = 1, PersonId = 1001, Role = RoleTypes.User };
        }

        [Fact]
        public void EmploymentsNarrowedBySessionRoleAndVisibility()
        {
            var office1 = DataStore.Add(new Office { CompanyId = 1 });
            var office2 = DataStore.Add(new Office { CompanyId = 2 });
            DataStore.Add(new Employment { EmployeePersonId = 1001, Office = office1, EmployeeNumber = "A" });
            DataStore.Add(new Employment { EmployeePersonId = 1002, Office = office1, EmployeeNumber = "B" });
            DataStore.Add(new Employment { EmployeePersonId = 1003, Office = office2, EmployeeNumber = "C" });
            Func<string> visible = () => string.Concat(Employment.Get().WithSecurity(AccessTypes.Read).Select(each => each.EmployeeNumber));

            Assert.Equal("A", visible());
            LogbookSession.Current = new LogbookSession { LoginId = 1, PersonId = 1001, CompanyId = 1, VisibilityType = VisibilityTypes.Company };
            Assert.Equal("AB", visible());
            LogbookSession.Current = new LogbookSession { LoginId = 1, Role = RoleTypes.SiteAdmin };
            Assert.Equal("ABC", visible());
        }

        [Fact]
        public void FluxDocumentImportedIntoRowsOnce()
        {
            DataStore.Add(new Person { PersonId = 1001 });
            var vehicle = DataStore.Add(new Vehicle { Number = "T1" });
            var device = DataStore.Add(new Device { SerialNumber = "4321" });
            DataStore.Add(new TrackedVehicle { Device = device, Vehicle = vehicle, StartUtc = new DateTime(2024, 1, 1) });

            var document = FluxImporter.Import(new FluxParser().Read(FluxTests.Flux));
            FluxImporter.Import(new FluxParser().Read(FluxTests.Flux));

            Assert.Equal("T1", document.Device.TractorNumber);
            var dutyChanges = DataStore.Get<DutyChange>().OrderBy(each => each.TimestampUtc).ToList();
            Assert.Equal(new[] { DutyStatusTypes.OnDuty, DutyStatusTypes.Driving }, dutyChanges.Select(each => each.DutyStatus));
            Assert.All(dutyChanges, each => Assert.Equal(1001, each.PersonId));
            var trail = DataStore.Get<DeviceTrail>().OrderBy(each => each.EventUtc).ToList();
            Assert.Equal(new[] { true, false }, trail.Select(each => each.IsMoving));
            Assert.Equal(-75.3, trail[1].Longitude);
            Assert.Contains(DataStore.Get<Setting>(), each => each.Key == "TRACTOR" && each.PersonId == 1001 && each.Value == "T1");
            Assert.Contains(DataStore.Get<Setting>(), each => each.Key == "SUBMIT" && each.VehicleId == vehicle.VehicleId);
        }

        [Fact]
        public void HistoryHoldsTheTruckJoinsThatStartWithinItsDays()
        {
            var vehicle = DataStore.Add(new Vehicle { Number = "T1" });
            var start = DateTime.UtcNow.AddDays(-2);
            var joined = start.ToString("yyyyMMddHHmmss");
            // Joined two days ago and still joined (open till 1/1/2100); a join that starts tomorrow is not yet history
            DataStore.Add(new VehiclePerson { PersonId = 1001, Vehicle = vehicle, StartUtc = start, FinishUtc = new DateTime(2100, 1, 1) });
            DataStore.Add(new VehiclePerson { PersonId = 1001, Vehicle = vehicle, StartUtc = start.AddDays(3) });

            Assert.Equal(joined + "| |MASTER|TRACTOR|1001||A|" + joined + "|T1", Person.GetHistory(1001));
        }

        [Fact]
        public void ACompanySettingChangeIsSavedToTheCompany()
        {
            var company = DataStore.Add(new Company { Name = "Acme" });
            LogbookSession.Current = new LogbookSession { LoginId = 1, PersonId = 1001, CompanyId = company.CompanyId, Role = RoleTypes.User };

            new CompanySettingModel { CompanyId = company.CompanyId, DisableAddOffices = true }.ApplyChanges();

            Assert.True(DataStore.Get<Company>().Single().DisableAddOffices);
        }

        [Fact]
        public void AVisitorWhoIsNotSignedInSeesNoOtherVisitorsComments()
        {
            LogbookSession.Current = new LogbookSession();
            var conversation = DataStore.Add(new Conversation { RequesterPersonId = 0, Alias = "Visitor" });
            new CommentModel { ConversationId = conversation.ConversationId, Text = "My log is gone." }.Save();

            Assert.Empty(CommentModel.Get());
        }

        [Fact]
        public void ARecapShowsTheHoursUsedEachDayApartFromTheHoursAvailable()
        {
            var day = new DateTime(2024, 3, 4);
            var report = new RecapReportModel();
            foreach (var used in new[] { 8.0, 9.5 })
            {
                report.Days.Add(new RecapReportDay(new Recap { Date = day, UsedOnDay = TimeSpan.FromHours(used), MultidayCount = 1, MultidayHoursLimit = TimeSpan.FromHours(70), EndOfLastReset = day.AddDays(9) }));
                day = day.AddDays(1);
            }

            Assert.Equal(new[] { "8:00", "9:30" }, report.HoursUsed.Select(each => each.Hours));
            Assert.Equal(new[] { "70:00" }, report.HoursAvailable.Select(each => each.Hours));
        }

        [Fact]
        public void APersonWithNoEmploymentProjectsWithNoCompany()
        {
            var person = new Person { FirstName = "Jim", LastName = "Driver" };

            Assert.Contains("\"LastNameCommaFirstName\":\"Driver, Jim\"", JsonConvert.SerializeObject(person.ToAnonymous(true, true)));
            Assert.Contains("\"CompanyName\":null", JsonConvert.SerializeObject(person.ToAnonymous()));
        }

        [Fact]
        public void ODataQueryBecomesItsDataRequest()
        {
            var listener = new HttpListener();
            var port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string requested = null;
            var server = Task.Run(() =>
            {
                var context = listener.GetContext();
                requested = WebUtility.UrlDecode(context.Request.RawUrl);
                var body = System.Text.Encoding.UTF8.GetBytes("[{\"Id\":7,\"Number\":\"T12\"}]");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });

            var number = "T12";
            var trucks = new WebClientDataContext("http://127.0.0.1:" + port + "/", new LogbookWebClient())
                .Query<VehicleModel>().Where(each => each.Number == number && each.EndDate == null).ToList();
            server.Wait();
            listener.Stop();

            Assert.Equal("/data/VehicleModel?$filter=Number eq 'T12' and EndDate eq null", requested);
            Assert.Equal(7, trucks.Single().Id);
        }

        [Fact]
        public void DeviceInstalledOnlyWithItsPinAndTrailsOnlyFromInstalledDevices()
        {
            var vehicle = DataStore.Add(new Vehicle { Number = "T1" });
            var device = DataStore.Add(new Device { SerialNumber = "4321", PIN = "ABC123" });
            var start = new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc);
            var trail = new DeviceTrailModel { SerialNumber = "4321", Latitude = 40.1, Longitude = -75.2, Start = start.AddHours(1) };

            var notInstalled = Assert.Throws<Exception>(() => trail.Save());
            Assert.Equal(LogbookLocalization.DeviceNotInstalled, notInstalled.Message);
            var wrongPin = Assert.Throws<Exception>(() => new InstallationModel { SerialNumber = "4321", PIN = "XXXXXX", VehicleId = vehicle.VehicleId, StartDate = start }.Save());
            Assert.Equal(LogbookLocalization.InvalidDevice, wrongPin.Message);

            new InstallationModel { SerialNumber = "4321", PIN = "ABC123", VehicleId = vehicle.VehicleId, StartDate = start }.Save();
            trail.Save();

            Assert.Equal(vehicle.VehicleId, DataStore.Get<TrackedVehicle>().Single().VehicleId);
            Assert.Equal("4321", new DeviceTrailModel().Get(DataStore.Get<DeviceTrail>()).Single().SerialNumber);
        }
    }
}
