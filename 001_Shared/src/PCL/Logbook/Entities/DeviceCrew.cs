/*
 * Holds a crew assigned to a unit over a time span, and its members, at most one of whom should
 * carry the pilot flag. DeviceCrewMember.Create registers a member in DataStore and in the crew's
 * list, and SetPilot uses it to move the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
	public class DeviceCrew
	{
		public DeviceCrew()
		{
			// An open crew's finish is set to a fixed far-future value, never left at the DateTime
			// default.
			FinishUtc = DateTime.Parse("1/1/2100");
			Crew = new List<DeviceCrewMember>();
		}

		public int DeviceCrewId { get; set; }

		public DateTime StartUtc { get; set; }

		public DateTime FinishUtc { get; set; }

		public Device Device { get; set; }

		public List<DeviceCrewMember> Crew { get; set; }

		public static IQueryable<DeviceCrew> Get(int deviceCrewId)
		{
			return DataStore.Get<DeviceCrew>().Where(each => each.DeviceCrewId == deviceCrewId);
		}

		/// <summary>
		/// Returns the crew's pilot.
		/// </summary>
		public Person GetPilot()
		{
			// Returns null when no member is flagged as pilot, and also when the flagged member
			// has no Person loaded.
			var pilot = Crew.FirstOrDefault(each => each.IsPilot);

			return pilot == null ? null : pilot.Person;
		}

		/// <summary>
		/// Sets the pilot of the crew.
		/// </summary>
		/// <param name="pilot">The pilot to set.</param>
		public void SetPilot(Person pilot)
		{
			// Both lookups run before any flag changes. When pilot is already the current pilot,
			// the flag is cleared and then set again on the same member. A null pilot throws.
			var currentPilot = Crew.FirstOrDefault(each => each.IsPilot);
			var newPilot = Crew.FirstOrDefault(each => each.PersonId == pilot.PersonId);

			if (currentPilot != null)
			{
				currentPilot.IsPilot = false;
			}

			if (newPilot == null)
			{
				// A person not yet in the crew is added as a new member, with Person attached
				// directly.
				DeviceCrewMember.Create(pilot.PersonId, this, isPilot: true).Person = pilot;
			}
			else
			{
				newPilot.IsPilot = true;
			}
		}
	}

	public class DeviceCrewMember
	{
		public int DeviceCrewMemberId { get; set; }

		public Device Device { get; set; }

		public Person Person { get; set; }

		public int PersonId { get; set; }

		public bool IsPilot { get; set; }

		public static DeviceCrewMember Create(int personId, DeviceCrew crew, bool isPilot = false)
		{
			// The member takes its Device from the crew and goes into both DataStore and
			// crew.Crew, so GetPilot sees it at once.
			var member = DataStore.Add(new DeviceCrewMember
			{
				Device = crew.Device,
				IsPilot = isPilot,
				PersonId = personId
			});
			crew.Crew.Add(member);
			return member;
		}
	}
}
