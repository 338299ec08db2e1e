/*
 * Represents a tracking unit stored through DataStore, with the operations that create, update and
 * query units. Units are created either with a given PIN or with a generated one each. Both Save
 * methods look a unit up by serial number and create it only when the session role is a device
 * role. Which fields they copy depends on whether the user context role is quality assurance.
 * ProvisionModems reads a CSV export to fill modem MIN and MDN numbers, SetCrewMembers records a
 * crew and its members, and DeviceExtensions supplies the query filters and projections these
 * methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Utilities;

namespace Eclipse.Logbook.Entities
{
	public class Device : BaseEntity<Device>, IDataModel
	{
		/// <summary>
		/// Vehicles starts as an empty list, so GetInstalledVehicle works on a new instance and
		/// returns null instead of failing.
		/// </summary>
		public Device()
		{
			Vehicles = new List<TrackedVehicle>();
		}

		/// <summary>
		/// An unauthenticated context gets an empty query. An authenticated one gets the source
		/// unfiltered, whatever permissionType is.
		/// </summary>
		public override IQueryable<Device> ApplySecurity(IQueryable<Device> source, AccessTypes permissionType)
		{
			if (!UserContext.Current.IsAuthenticated)
			{
				return new List<Device>().AsQueryable();
			}

			return source;
		}

		public static Device Create(string hardwareVersion, string firmwareVersion, string pin)
		{
			return DataStore.Add(new Device { PIN = pin, HardwareVersion = hardwareVersion, FirmwareVersion = firmwareVersion });
		}

		/// <summary>
		/// A quantity of zero or less returns an empty list. Each unit gets its own six-character
		/// value from one Randomizer, upper-cased, and the values are not checked for uniqueness.
		/// </summary>
		public static List<Device> Create(string hardwareVersion, string firmwareVersion, int quantity)
		{
			var result = new List<Device>();
			var number = new Randomizer();

			for (int i = 0; i < quantity; i++)
			{
				result.Add(Create(hardwareVersion, firmwareVersion, number.String(6, true).ToUpper()));
			}

			return result;
		}

		public int DeviceId { get; set; }

		public string HardwareVersion { get; set; }

		public string FirmwareVersion { get; set; }

		public string PendingFirmware { get; set; }

		public string ModemEIN { get; set; }

		public string ModemMIN { get; set; }

		public string ModemMDN { get; set; }

		public bool ModemActivated { get; set; }

		[Secure(true)]
		public string PIN { get; set; }

		public string SerialNumber { get; set; }

		/// <summary>
		/// True for any non-empty ModemEIN, the same rule ToModel uses for its HasModem field.
		/// </summary>
		public bool HasModem { get { return !string.IsNullOrEmpty(ModemEIN); } }

		public DateTime? InstallDate { get; set; }

		public List<TrackedVehicle> Vehicles { get; set; }

		/// <summary>
		/// Saves the current device entity.
		/// </summary>
		public void Save()
		{
			// The match is on SerialNumber alone. The first matching record is updated and later
			// duplicates are left as they are.
			var target = Get().FirstOrDefault(each => each.SerialNumber == SerialNumber);

			if (target == null)
			{
				// Only a device session may create a missing record; any other role gets an
				// InvalidDevice exception.
				if (!LogbookSession.Current.Role.IsDevice())
				{
					throw new Exception(LogbookLocalization.InvalidDevice);
				}

				target = DataStore.Add(new Device());
			}

			// Only quality assurance may change hardware version, PIN and serial number. Other
			// roles update firmware and modem fields only, so a record newly added under another
			// role keeps an empty serial number.
			if (UserContext.Current.Role == RoleTypes.QualityAssurance)
			{
				target.HardwareVersion = HardwareVersion;
				target.PIN = PIN;
				target.SerialNumber = SerialNumber;
			}

			target.FirmwareVersion = FirmwareVersion;
			target.PendingFirmware = PendingFirmware;

			target.ModemEIN = ModemEIN;
			target.ModemMIN = ModemMIN;
			target.ModemMDN = ModemMDN;
			target.ModemActivated = ModemActivated;
		}

		/// <summary>
		/// Same flow as the instance Save, but it first rejects a model whose serial number or PIN
		/// fails IsNull, and it returns the updated record.
		/// </summary>
		public static Device Save(DeviceModel model)
		{
			if (model.SerialNumber.IsNull())
			{
				throw new Exception(LogbookLocalization.InvalidSerialNumber);
			}

			if (model.PIN.IsNull())
			{
				throw new Exception(LogbookLocalization.InvalidPIN);
			}

			var target = Get().FirstOrDefault(each => each.SerialNumber == model.SerialNumber);

			if (target == null)
			{
				if (!LogbookSession.Current.Role.IsDevice())
				{
					throw new Exception(LogbookLocalization.InvalidDevice);
				}

				target = DataStore.Add(new Device());
			}

			if (UserContext.Current.Role == RoleTypes.QualityAssurance)
			{
				target.HardwareVersion = model.HardwareVersion;
				target.PIN = model.PIN;
				target.SerialNumber = model.SerialNumber;
			}

			target.FirmwareVersion = model.FirmwareVersion;
			target.PendingFirmware = model.PendingFirmware;

			target.ModemEIN = model.ModemEIN;
			target.ModemMIN = model.ModemMIN;
			target.ModemMDN = model.ModemMDN;
			target.ModemActivated = model.ModemActivated;

			return target;
		}

		public static IQueryable<ModemModel> Modems()
		{
			return Get().ToModemModel();
		}

		public static void ProvisionModems(string csv)
		{
			var splitters = Environment.NewLine.ToCharArray();
			// Splitting on each newline character with RemoveEmptyEntries handles both "\n" and
			// "\r\n" endings without leaving blank rows.
			var rows = csv.Split(splitters, StringSplitOptions.RemoveEmptyEntries).Select(each => each.Split(',')).ToList();
			// Only modems missing one of EIN, MDN or MIN are candidates, so already provisioned
			// units are never overwritten.
			var devices = Modems().Where(each => !each.IsProvisioned).ToList();

			// The first row is a header. Every later row needs at least eleven comma-separated
			// fields or an IndexOutOfRangeException is thrown, and fields are taken as they are,
			// without trimming or unquoting.
			foreach (var row in rows.Skip(1))
			{
				var details = new ProvisionedModemDetails
				{
					DeviceId = row[0],
					IMSI = row[1],
					MIN = row[2],
					MDN = row[3],
					StaticIP = row[4],
					ProfileNAI = row[5],
					ProfileAAA = row[6],
					ProfileHA = row[7],
					MSL = row[8],
					ResultMessage = row[9],
					CompletionTime = row[10]
				};

				// The first column is matched against ModemEIN; a row with no matching candidate
				// is ignored.
				var device = devices.FirstOrDefault(each => each.ModemEIN == details.DeviceId);

				if (device != null)
				{
					device.ModemMIN = details.MIN;
					device.ModemMDN = details.MDN;
				}
			}

			// DataStore.Save runs once, after all rows have been applied.
			DataStore.Save();
		}

		/// <summary>
		/// Creates a new crew starting now and adds the pilot first. The pilot is added even when
		/// pilotPersonId keeps its default of 0. A person listed twice, or also given as pilot,
		/// becomes more than one member.
		/// </summary>
		public void SetCrewMembers(IEnumerable<int> crewMembers, int pilotPersonId = 0)
		{
			var crew = DataStore.Add(new DeviceCrew
			{
				Device = this,
				StartUtc = DateTime.UtcNow
			});

			DeviceCrewMember.Create(pilotPersonId, crew, isPilot: true);

			foreach (var x in crewMembers)
			{
				DeviceCrewMember.Create(x, crew);
			}
		}

		public TrackedVehicle GetInstalledVehicle(DateTime date)
		{
			// The start bound is strict and a null finish means still installed. For a vehicle
			// started at 08:00 with no finish, 08:00 gives null and 08:01 matches.
			return Vehicles.FirstOrDefault(each => each.StartUtc < date && (each.FinishUtc == null || each.FinishUtc > date));
		}
	}

	public static class DeviceExtensions
	{
		public static IQueryable<Device> ByPIN(this IQueryable<Device> query, string pin)
		{
			return query.Where(each => each.PIN == pin);
		}

		public static IQueryable<Device> BySerialNumber(this IQueryable<Device> query, string serialNumber)
		{
			return query.Where(each => each.SerialNumber == serialNumber);
		}

		/// <summary>
		/// Orders highest DeviceId first without taking one; the caller chooses how many to read.
		/// </summary>
		public static IQueryable<Device> ByLastCreated(this IQueryable<Device> query)
		{
			return query.OrderByDescending(each => each.DeviceId);
		}

		public static IQueryable<DeviceModel> ToModel(this IQueryable<Device> query)
		{
			return query.Select(each => new DeviceModel
			{
				Id = each.DeviceId.ToString(),
				SerialNumber = each.SerialNumber,
				HardwareVersion = each.HardwareVersion,
				FirmwareVersion = each.FirmwareVersion,
				PendingFirmware = each.PendingFirmware,
				PIN = each.PIN,
				ModemEIN = each.ModemEIN,
				ModemMIN = each.ModemMIN,
				ModemMDN = each.ModemMDN,
				HasModem = !String.IsNullOrEmpty(each.ModemEIN),
				ModemActivated = each.ModemActivated
			});
		}

		/// <summary>
		/// IsProvisioned needs EIN, MDN and MIN all non-empty. An EIN with an empty MIN counts as
		/// unprovisioned.
		/// </summary>
		public static IQueryable<ModemModel> ToModemModel(this IQueryable<Device> query)
		{
			return query.Select(device => new ModemModel
			{
				ModemEIN = device.ModemEIN,
				ModemMIN = device.ModemMIN,
				ModemMDN = device.ModemMDN,
				IsProvisioned = !string.IsNullOrEmpty(device.ModemEIN) && !string.IsNullOrEmpty(device.ModemMDN) && !string.IsNullOrEmpty(device.ModemMIN)
			});
		}
	}
}
