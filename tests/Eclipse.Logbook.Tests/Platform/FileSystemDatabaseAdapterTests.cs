using System;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Data.Adapters.FileSystem;
using Eclipse.Logbook.Data.Repositories;
using Eclipse.Logbook.Types;
using SQLite;
using Xunit;

namespace Eclipse.Logbook.Tests.Platform
{
	/// <summary>The device's file-system tables, which keep each entity type in its own store.</summary>
	public class FileSystemDatabaseAdapterTests
	{
		public class SupportNote
		{
			[PrimaryKey]
			public string Key { get; set; }
			public string Text { get; set; }
		}

		public FileSystemDatabaseAdapterTests()
		{
			FileSystemDatabaseAdapter.Configuration.DataDirectory = Path.Combine(Path.GetTempPath(), "fsdb-" + Environment.ProcessId, "data");
		}

		[Fact]
		public void AnEntityKeyedByTextIsUpdatedInPlaceAndKeptForTheNextAdapter()
		{
			var adapter = new FileSystemDatabaseAdapter();
			adapter.Save(new SupportNote { Key = "brakes", Text = "one" });
			adapter.Save(new SupportNote { Key = "brakes", Text = "two" });

			new FileSystemDatabaseAdapter();

			Assert.Equal("two", Assert.Single(adapter.Get<SupportNote>(), each => each.Key == "brakes").Text);
		}

		[Fact]
		public void TimelinesSavedAndDeletedAsTheBaseTypeAreTheOnesInTheirOwnStore()
		{
			var adapter = new FileSystemDatabaseAdapter();
			var timelines = new TimelinesRepository(adapter);
			adapter.Save(new TimelineTractor { Id = 7, DriverGlobalId = 4711, Value = "T12" });

			timelines.Save(new TimelineTractor { Id = 7, DriverGlobalId = 4711, Value = "T14" });
			var saved = Assert.Single(timelines.Query(null), each => each.DriverGlobalId == 4711);
			Assert.Equal("T14", saved.Value);

			timelines.Delete(saved);
			Assert.DoesNotContain(timelines.Query(null), each => each.DriverGlobalId == 4711);

			timelines.Save(new TimelineTractor { DriverGlobalId = 4711, Value = "T12" });
			timelines.DeleteAll();
			Assert.Empty(timelines.Query(null));
		}
	}
}
