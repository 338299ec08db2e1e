/*
 * Gives one object access to the six repositories, all sharing a single database adapter that the
 * static constructor resolves once from the root work item's services. Table creation and bulk
 * deletion pass straight through to that adapter. The static dates mark the valid date range and
 * the sentinel values for uncommitted records.
 */
using System;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Repositories;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Data
{
	/// <summary>
	/// In addition to being a shortcut for all repositories, certain one-time database operations are provided here. If a database operation is a repository function, the code should go in there.
	/// </summary>
	public class LogbookDatabaseContext
	{
		/// <summary>
		/// Set once by the static constructor, which runs before any instance constructor, so the
		/// adapter service must be registered before this type is first used.
		/// </summary>
		private static readonly IDatabaseAdapter Adapter;
		public static readonly DateTime EarliestValidDatabaseDate;
		public static readonly DateTime LatestValidDatabaseDate;
		public static readonly DateTime NotCommittedDate;
		public static readonly DateTime PersistedButNotCommited;

		public LogbookDatabaseContext()
		{
			Credentials = new CredentialsRepository(Adapter);
			DutyMoments = new DutyMomentsRepository(Adapter);
			Settings = new SettingsRepository(Adapter);
			SubmitReceipts = new SubmitReceiptsRepository(Adapter);
			Timelines = new TimelinesRepository(Adapter);
			VehicleDefects = new VehicleDefectsRepository(Adapter);
		}

		public void CreateTable<T>() where T : class
		{
			Adapter.CreateTable<T>();
		}

		public void DeleteAll<T>() where T : class, new()
		{
			Adapter.DeleteAll<T>();
		}

		public CredentialsRepository Credentials { get; set; }
		public DutyMomentsRepository DutyMoments { get; set; }

		public SettingsRepository Settings { get; set; }
		public SubmitReceiptsRepository SubmitReceipts { get; set; }
		public TimelinesRepository Timelines { get; set; }
		public VehicleDefectsRepository VehicleDefects { get; set; }

		static LogbookDatabaseContext()
		{
			Adapter = RootWorkItem.Instance.Services.Get<IDatabaseAdapter>();
			// Parsing these strings gives midnight on those days, so EarliestValidDatabaseDate
			// equals NotCommittedDate and LatestValidDatabaseDate equals PersistedButNotCommited.
			EarliestValidDatabaseDate = DateTime.Parse("1980-01-01");
			LatestValidDatabaseDate = DateTime.Parse("2899-12-12");
			PersistedButNotCommited = new DateTime(2899, 12, 12);
			NotCommittedDate = new DateTime(1980, 1, 1);
		}
	}
}
