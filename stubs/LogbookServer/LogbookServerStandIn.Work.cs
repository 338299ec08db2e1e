// Stand-in for the logbook web server (see LogbookServerStandIn.cs): the work of each request, done by the project's
// server classes (001 Eclipse.Logbook.Entities, Application.Models, DataStore, FluxImporter) where they have it; what
// the stand-in adds itself is marked "no server class".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Application.Models.Conversations;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Files;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Application.Models.Session;
using Eclipse.Logbook.Application.Models.SupportingDocument;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Platform.Plugin.Crypto;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Flux;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LogbookServer
{
	public partial class LogbookServerStandIn
	{
		/// <summary>GET data/{model}: the rows of the model the session may see, filtered.</summary>
		private object Query(string model, string filter)
		{
			var test = ODataFilter.Parse(filter);
			return Rows(model).Cast<object>().Where(test).ToList();
		}

		private IEnumerable Rows(string model)
		{
			switch (model)
			{
				case "DeviceModel":
					return Device.Get().WithSecurity(AccessTypes.Read).ToModel();
				case "VehicleModel":
					// no server class: a vehicle as the app's VehicleModel, with the device installed in it now ("" when none)
					return Vehicle.Get().WithSecurity(AccessTypes.Read).ToList().Select(each =>
					{
						var installed = each.Devices.FirstOrDefault(tracked => tracked.Device.GetInstalledVehicle(DateTime.UtcNow) == tracked);
						return new VehicleModel { Id = each.VehicleId, Number = each.Number, VIN = each.VIN, StartDate = each.StartDate, EndDate = each.EndDate, DistanceUnitType = each.DistanceUnitType, DeviceId = installed == null ? "" : installed.DeviceId.ToString() };
					});
				case "VehiclePersonModel":
					return VehiclePerson.Get().WithSecurity(AccessTypes.Read).ToModel();
				case "EmploymentModel":
					// no server class: an employment as the app's EmploymentModel
					return Employment.Get().WithSecurity(AccessTypes.Read).ToList().Select(each => new EmploymentModel
					{
						Id = each.EmploymentId.ToString(), EmploymentId = each.EmploymentId, PersonId = each.EmployeePersonId, EmployeeNumber = each.EmployeeNumber,
						CompanyId = each.Office.CompanyId, CompanyName = each.Office.Company.Name, Authority = each.Office.Company.GetAuthority(), PublicNumber = each.Office.Company.GetPublicNumber(),
						OfficeId = each.OfficeId, Start = each.Start, Finish = each.Finish, IsDriver = each.IsDriver, VisibilityType = each.VisibilityType
					});
				case "PersonModel":
					return new PersonModel().Get(Person.Get().WithSecurity(AccessTypes.Read));
				case "CompanyModel":
					return new CompanyModel().Get(Company.Get().WithSecurity(AccessTypes.Read));
				case "OfficeModel":
					return new OfficeModel().Get(Office.Get().WithSecurity(AccessTypes.Read));
				case "Firmware":
					return new Firmware().Get(SavedFile.Get());
				case "InstallationModel":
					return new InstallationModel().Get(TrackedVehicle.Get());
				case "LogbookCredential":
					return Credentials();
				case "SupportingDocumentModel":
					return SupportingDocument.Get().WithSecurity(AccessTypes.Read).ToModel();
				case "CommentModel":
					return CommentModel.Get();
			}
			throw new ArgumentException("No data " + model);
		}

		/// <summary>
		/// No server class: the signed-in driver's credentials, one an employment, as the app keeps them for signing in
		/// offline, with the jurisdictions the audit engine holds. CredentialExpires is the end of the driver's licence. The
		/// server signs them with its private key, which is not to be had here, so CredentialSignature stays empty.
		/// </summary>
		private IEnumerable<LogbookCredential> Credentials()
		{
			var personId = LogbookSession.Current.PersonId;
			var jurisdictions = new PrireTo.Audit.TJurisdictions();
			foreach (var employment in Employment.Get().ByPerson(personId).ToList())
			{
				var person = employment.Employee;
				var company = employment.Office.Company;
				var office = company.GetPrimaryOffice();
				var licence = DataStore.Get<License>().Where(each => each.EndUserPersonId == personId).OrderByDescending(each => each.Expires).FirstOrDefault();
				var credential = new LogbookCredential
				{
					EmploymentId = employment.EmploymentId, DriverGlobalId = person.PersonId, EmployeeNumber = employment.EmployeeNumber,
					FirstName = person.FirstName, MiddleName = person.MiddleName, LastName = person.LastName, Suffix = person.SuffixName,
					FullName = person.FullNameWithoutTitle, Email = person.Email, DriversLicenseNumber = person.DriversLicenseNumber,
					CompanyName = company.Name, CompanyPublicNumber = company.GetPublicNumber(), CompanyAuthority = company.GetAuthority(),
					CompanyAddress1 = office.Address.AddressLine1, CompanyAddress2 = office.Address.AddressLine2, CompanyCity = office.Address.City,
					CompanyStateProvince = office.Address.State, CompanyPostalCode = office.Address.PostalCode,
					TerminalTimezone = employment.Office.Address.Timezone, TerminalAddress1 = employment.Office.Address.AddressLine1,
					TerminalAddress2 = employment.Office.Address.AddressLine2, TerminalCity = employment.Office.Address.City,
					TerminalStateProvince = employment.Office.Address.State, TerminalPostalCode = employment.Office.Address.PostalCode,
					TerminalDefaultJurisdiction = company.DefaultJurisdiction,
					AvailableJurisdictions = Enumerable.Range(0, jurisdictions.Count).Select(i => jurisdictions[i].Name).ToList(),
					CredentialExpires = licence == null || licence.Expires == null ? DateTime.UtcNow : licence.Expires.Value,
					LastModified = DateTime.UtcNow,
					CredentialSignature = ""
				};
				credential.JsonRaw = JsonConvert.SerializeObject(credential);
				yield return credential;
			}
		}

		/// <summary>POST data/{model}: saves the model through its server class and answers the row as stored.</summary>
		private object Save(string model, JObject body)
		{
			switch (model)
			{
				case "DeviceModel":
					var device = Device.Save(body.ToObject<DeviceModel>());
					DataStore.Save();
					return Stored<DeviceModel>(model, each => each.Id == device.DeviceId.ToString());
				case "VehicleModel":
					var vehicle = Vehicle.Save(body.ToObject<VehicleModel>());
					DataStore.Save();
					return Stored<VehicleModel>(model, each => each.Id == vehicle.VehicleId);
				case "VehiclePersonModel":
					return SaveVehiclePerson(body.ToObject<VehiclePersonModel>());
				case "EmploymentModel":
					var employment = body.ToObject<EmploymentModel>().ApplyChanges();
					DataStore.Save();
					return Stored<EmploymentModel>(model, each => each.EmploymentId == employment.EmploymentId);
				case "PersonModel":
				case "CompanyModel":
				case "OfficeModel":
					var saved = (IDataModel)body.ToObject(typeof(CompanyModel).Assembly.GetTypes().Single(each => each.Name == model && each.Namespace.StartsWith("Eclipse.Logbook.Application.Models")));
					saved.Save();
					DataStore.Save();
					// the key the model's Save sets: PersonId, CompanyId, OfficeId
					var key = saved.GetType().GetProperty(model.Replace("Model", "Id"));
					return Stored<object>(model, each => Equals(key.GetValue(each), key.GetValue(saved)));
				case "SupportingDocumentModel":
					// no server class: the document's row (its image comes by api/files), as the entity's policy lets it be written
					var document = body.ToObject<SupportingDocumentModel>();
					var row = new[] { new SupportingDocument { Id = document.Id, EmploymentId = document.EmploymentId, DocumentType = document.DocumentType, TimestampUtc = document.TimestampUtc, TimestampLocal = document.TimestampLocal, Timezone = document.Timezone, HasTime = document.HasTime, Location = document.Location, SubmittedUtc = DateTime.UtcNow } }
						.AsQueryable().WithSecurity(AccessTypes.Write).FirstOrDefault();
					if (row == null)
					{
						throw new UnauthorizedAccessException(LogbookLocalization.InsufficientPermission);
					}
					DataStore.Add(row);
					DataStore.Save();
					return Stored<SupportingDocumentModel>(model, each => each.Id == row.Id);
			}
			throw new ArgumentException("Cannot save " + model);
		}

		/// <summary>A saved row as GET data/{model} answers it.</summary>
		private object Stored<T>(string model, Func<T, bool> saved)
		{
			return Rows(model).Cast<T>().FirstOrDefault(saved);
		}

		/// <summary>
		/// No server class: joining a truck adds the signed-in driver's vehicle-person row; releasing it (EndDate) ends the row.
		/// </summary>
		private VehiclePersonModel SaveVehiclePerson(VehiclePersonModel model)
		{
			if (model.PersonId != LogbookSession.Current.PersonId)
			{
				throw new UnauthorizedAccessException(LogbookLocalization.InsufficientPermission);
			}
			var row = VehiclePerson.Get(model.VehiclePersonId).WithSecurity(AccessTypes.Write).FirstOrDefault();
			if (row == null)
			{
				var vehicle = Vehicle.Get(model.VehicleId).FirstOrDefault();
				if (vehicle == null)
				{
					throw new Exception(LogbookLocalization.InvalidVehicle);
				}
				row = DataStore.Add(new VehiclePerson { PersonId = model.PersonId, Person = Person.Get(model.PersonId).FirstOrDefault(), Vehicle = vehicle, VehicleId = vehicle.VehicleId, StartUtc = model.StartDate });
			}
			else if (model.EndDate.HasValue)
			{
				row.Release(model.EndDate.Value);
			}
			DataStore.Save();
			return VehiclePerson.Get(row.VehiclePersonId).ToModel().First();
		}

		/// <summary>POST api/{call}: the session's calls.</summary>
		private object Call(string call, JObject body)
		{
			switch (call)
			{
				case "login":
					return Login(body.ToObject<SessionModel>());
				case "login/device":
					return LoginAsDevice();
				case "persons/history":
					if ((int)body["PersonId"] != LogbookSession.Current.PersonId || !LogbookSession.Current.IsAuthenticated)
					{
						throw new UnauthorizedAccessException(LogbookLocalization.InsufficientPermission);
					}
					return Person.GetHistory((int)body["PersonId"]);
				case "persons/byemail":
					return Person.Get().ByEmail((string)body["Email"]).ToModel().FirstOrDefault();
				case "devices/install":
					var installation = new InstallationModel { VehicleId = (int)body["VehicleId"], SerialNumber = (string)body["SerialNumber"], PIN = (string)body["PIN"], StartDate = DateTime.UtcNow };
					installation.Save();
					DataStore.Save();
					return installation;
				case "devices/uninstall":
					return Uninstall((string)body["SerialNumber"], (string)body["PIN"]);
				case "devices/installed":
					var context = Device.Get().BySerialNumber((string)body["SerialNumber"]).ToDeviceContext().FirstOrDefault();
					return context != null && context.TrackedVehicle != null;
				case "eld/verify":
					var verified = CertifiedDevice(body);
					return "verify|" + verified.SerialNumber + "|" + FirmwareFor(verified).Checksum;
				case "eld/config":
					CertifiedDevice(body);
					return "config|" + (string)body["Ssid"] + "|" + (string)body["BusType"];
				case "eld/flash":
					return "flash|" + CertifiedDevice(body).SerialNumber;
				case "eld/detach":
					return "detach|" + CertifiedDevice(body).SerialNumber;
				case "flux":
					return Submit((string)body["Flux"]);
				case "files":
					var path = Path.GetFullPath(Path.Combine(FilesFolder, (string)body["Path"]));
					if (!path.StartsWith(Path.GetFullPath(FilesFolder)))
					{
						throw new UnauthorizedAccessException(LogbookLocalization.InsufficientPermission);
					}
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					System.IO.File.WriteAllBytes(path, Convert.FromBase64String((string)body["Content"]));
					return (string)body["Path"];
			}
			throw new ArgumentException("No call " + call);
		}

		/// <summary>
		/// No server class for the check: an employee number (Identity) at a carrier (Domain, its public number), or an
		/// email, with the password of the employment (or of the login); the session is the person's (Person.ToSession).
		/// </summary>
		private AuthenticationResult Login(SessionModel model)
		{
			session = null;
			var security = new LogbookSecurityProvider();
			int personId;
			if (string.IsNullOrEmpty(model.Domain))
			{
				var login = Eclipse.Logbook.Entities.Login.Get().ByEmail(model.Identity).FirstOrDefault();
				if (login == null || !security.CheckPassword(login, model.Password))
				{
					throw new UnauthorizedAccessException("Invalid email or password.");
				}
				personId = login.PersonId;
			}
			else
			{
				var employment = Employment.Get().ByEmployeeNumber(model.Identity).ToList()
					.FirstOrDefault(each => each.Office.Company.Authorities.Any(authority => authority.PublicNumber == model.Domain));
				if (employment == null || !security.CheckPassword(employment, model.Password))
				{
					throw new UnauthorizedAccessException("Invalid employee number or password.");
				}
				personId = employment.EmployeePersonId;
			}
			session = Person.Get(personId).ToSession().First();
			return new AuthenticationResult { Token = Guid.NewGuid().ToString("N"), Session = session };
		}

		/// <summary>No server class: the devices' login (the seed's login with the Device role), for any serial number (the app sends 0 after a restart with a truck).</summary>
		private bool LoginAsDevice()
		{
			var login = Eclipse.Logbook.Entities.Login.Get().FirstOrDefault(each => each.Role == RoleTypes.Device);
			session = new LogbookSession { Login = login, LoginId = login.LoginId, Role = RoleTypes.Device };
			return true;
		}

		private static Device CertifiedDevice(JObject body)
		{
			var device = Device.Get().BySerialNumber((string)body["SerialNumber"]).ByPIN((string)body["PIN"]).FirstOrDefault();
			if (device == null)
			{
				throw new Exception(LogbookLocalization.InvalidDevice);
			}
			return device;
		}

		private static Firmware FirmwareFor(Device device)
		{
			var version = string.IsNullOrEmpty(device.PendingFirmware) ? device.FirmwareVersion : device.PendingFirmware;
			var firmware = new Firmware().Get(SavedFile.Get()).FirstOrDefault(each => each.Version == version);
			if (firmware == null)
			{
				throw new Exception("No firmware " + version);
			}
			return firmware;
		}

		/// <summary>Ends the device's installation in its truck now (Vehicle.InstallDevice with an end).</summary>
		private InstallationModel Uninstall(string serialNumber, string pin)
		{
			var context = Device.Get().BySerialNumber(serialNumber).ByPIN(pin).ToDeviceContext().FirstOrDefault();
			if (context == null)
			{
				throw new Exception(LogbookLocalization.InvalidDevice);
			}
			if (context.TrackedVehicle == null)
			{
				throw new Exception(LogbookLocalization.DeviceNotInstalled);
			}
			var installation = new InstallationModel { VehicleId = context.TrackedVehicle.VehicleId, SerialNumber = serialNumber, PIN = pin, StartDate = context.TrackedVehicle.StartUtc, EndDate = DateTime.UtcNow };
			installation.Save();
			DataStore.Save();
			return installation;
		}

		/// <summary>
		/// A submitted flux: parsed, imported into the rows (FluxImporter), kept as a flux file, answered with its receipt.
		/// </summary>
		private FluxSubmitReceipt Submit(string flux)
		{
			FluxDocument document;
			using (var parser = new FluxParser())
			{
				document = parser.Read(flux);
			}
			if (document.Device == null)
			{
				throw new Exception("Not a flux file: no device line.");
			}
			FluxImporter.Import(document);
			var storageId = "flux-" + Guid.NewGuid().ToString("N");
			System.IO.File.WriteAllText(Path.Combine(FilesFolder, storageId), flux);
			var file = DataStore.Add(new SavedFile { Name = storageId, StorageId = storageId, Type = SavedFileTypes.FluxFile, ContentType = "text/plain", UploadDate = DateTime.UtcNow });
			FluxFile.Create(file, document.GetDeviceSerialNumber().ToString(), flux);
			DataStore.Save();
			return document.GetReceipt();
		}
	}
}
